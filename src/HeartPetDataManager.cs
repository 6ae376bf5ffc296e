using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Loads pet rows from a Resources JSON file whose keys map to objects with an ID field.
/// </summary>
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

    SystemLanguage sl;

    void Awake()
    {
        ConstructItemDatabase();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void ChangeLanguage(SystemLanguage lang)
    {
        sl = lang;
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

        // jsonData stays null if the file is missing or fails to parse. The database is then empty
        // and IsDataInited stays false.
        if (jsonData == null)
        {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }

        var enumerator = jsonData.GetEnumerator();

        // init language string.
        string lang = "KR";

        // A saved "KR" or "EN" wins over the device language. Anything other than Korean falls
        // back to English text.
        switch (PlayerPrefs.GetString("LANGUAGE", string.Empty))
        {
            case "KR":
                sl = SystemLanguage.Korean;
                break;
            case "EN":
                sl = SystemLanguage.English;
                break;
            default:
                sl = Application.systemLanguage;
                break;
        }


        if (sl == SystemLanguage.Korean)
        {
            lang = "KR";
        }
        else
        {
            lang = "EN";
        }


        while (enumerator.MoveNext())
        {
            var pair = (KeyValuePair<string, JSONValue>)enumerator.Current;
            var obj = pair.Value.Obj;
            // A duplicate ID makes Dictionary.Add throw and stops the load partway through.
            database.Add((int)(obj.GetNumber("ID")),
                new HeartPetData((int)(obj.GetNumber("ID")), (int)(obj.GetNumber("LEVEL")), (int)(obj.GetNumber("REQUIRE_LEVEL")),
                PlayerPrefs.GetInt(HeartPetData.UnlockLevelName + obj.GetNumber("LEVEL"),0),
                obj.GetString("TITLE_KR"), obj.GetString("TITLE_EN"),
                obj.GetString("SPRITE_NAME"), obj.GetString("EXPLAIN_" + lang),
                obj.GetString("ICON_NAME")));

        }

        IsDataInited = true;

    }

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
