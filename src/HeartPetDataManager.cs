/*
 * Loads pet definitions from a JSON text asset in Resources once, at Awake, into a dictionary
 * keyed by pet ID. Each entry's explanation is chosen by language and its unlock level is read
 * from PlayerPrefs. GetData then serves lookups, and IsDataInited turns true only after a
 * successful load.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class HeartPetDataManager : Singleton<HeartPetDataManager>
{
    JSONObject jsonData;
    Dictionary<int, HeartPetData> database = new Dictionary<int, HeartPetData>();
    public bool IsDataInited = false;
    public string filePath;

    public int dataCount
    {
        get { return database.Count; }
    }

    SystemLanguage language;

    void Awake()
    {
        ConstructItemDatabase();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Only sets the field. ConstructItemDatabase reassigns it from PlayerPrefs, and explanations
    /// already loaded stay as they are.
    /// </summary>
    public void ChangeLanguage(SystemLanguage lang)
    {
        language = lang;
    }

    // Use this for initialization
    public void ConstructItemDatabase()
    {
        // load json file.
        TextAsset file = Resources.Load<TextAsset>(filePath);
        if (file != null)
        {
            jsonData = JSONObject.Parse(file.text);
        }

        // A missing asset or unparsable text leaves the database empty and IsDataInited false.
        if (jsonData == null)
        {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }

        var enumerator = jsonData.GetEnumerator();

        // init language string.
        string lang = "KR";

        // A saved KR or EN choice wins. Otherwise the device language decides, and every language
        // except Korean gets the English explanation.
        switch (PlayerPrefs.GetString("LANGUAGE", string.Empty))
        {
            case "KR":
                language = SystemLanguage.Korean;
                break;
            case "EN":
                language = SystemLanguage.English;
                break;
            default:
                language = Application.systemLanguage;
                break;
        }


        if (language == SystemLanguage.Korean)
        {
            lang = "KR";
        }
        else
        {
            lang = "EN";
        }


        while (enumerator.MoveNext())
        {
            var entry = enumerator.Current.Value.Obj;
            // Dictionary.Add throws on a repeated ID. The unlock key joins the prefix with the
            // LEVEL number, so LEVEL 3 reads HeartPetUnlockHugLevel_3, defaulting to 0, which
            // HeartPetManager treats as locked.
            database.Add((int)(entry.GetNumber("ID")),
                new HeartPetData((int)(entry.GetNumber("ID")), (int)(entry.GetNumber("LEVEL")), (int)(entry.GetNumber("REQUIRE_LEVEL")),
                PlayerPrefs.GetInt(HeartPetData.UnlockLevelName + entry.GetNumber("LEVEL"),0),
                entry.GetString("TITLE_KR"), entry.GetString("TITLE_EN"),
                entry.GetString("SPRITE_NAME"), entry.GetString("EXPLAIN_" + lang),
                entry.GetString("ICON_NAME")));

        }

        IsDataInited = true;

    }

    /// <summary>
    /// Returns null for an unknown ID.
    /// </summary>
    public HeartPetData GetData(int id)
    {
        HeartPetData val = null;
        if (database.TryGetValue(id, out val))
        {
            return val;
        }
        return null;
    }


}
