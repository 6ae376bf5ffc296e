/*
 * Loads every heart island record once, in Awake, from a JSON text asset under Resources and
 * serves the records by ID. Each top-level JSON entry becomes a HeartIslandData keyed by its ID
 * field. The description is chosen by language, and the unlock level comes from PlayerPrefs.
 * IsDataInited turns true only after a full load, and HeartIslandListView checks it before
 * building items.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using Boomlagoon.JSON;

public class HeartIslandDataManager : Singleton<HeartIslandDataManager>
{
    private JSONObject jsonData;

    public int dataCount { get { return database.Count; } }
    public bool IsDataInited = false;

    private Dictionary<int, HeartIslandData> database = new Dictionary<int, HeartIslandData>();
    public string filePath;

    private SystemLanguage language;

    void Awake()
    {
        ConstructItemDatabase();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void ConstructItemDatabase()
    {
        TextAsset textAsset = Resources.Load<TextAsset>(filePath);
        if (textAsset != null)
        {
            jsonData = JSONObject.Parse(textAsset.text);
        }
        // A missing asset leaves jsonData null, so the method stops with a warning and
        // IsDataInited stays false.
        if (jsonData == null)
        {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }
        var enumerator = jsonData.GetEnumerator();

        string LANGUAGE_TYPE = "KR";
        // A saved LANGUAGE choice of KR or EN wins; otherwise the system language decides, and any
        // language other than Korean reads the EN description.
        switch(PlayerPrefs.GetString("LANGUAGE", string.Empty))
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

        if(language == SystemLanguage.Korean)
        {
            LANGUAGE_TYPE = "KR";
        }
        else
        {
            LANGUAGE_TYPE = "EN";
        }
        while (enumerator.MoveNext())
        {
            JSONObject jsonObject = enumerator.Current.Value.Obj;

            // Dictionary.Add throws on a repeated ID, so IDs must be unique and the load must run
            // only once per instance.
            database.Add(
                (int)jsonObject.GetNumber("ID"),
                new HeartIslandData
                (
                (int)jsonObject.GetNumber("ID"),
                (int)jsonObject.GetNumber("LEVEL"),
                PlayerPrefs.GetInt(HeartIslandData.UnlockLevelName + jsonObject.GetNumber("LEVEL"), 0),
                jsonObject.GetString("TITLE_KR"),
                jsonObject.GetString("TITLE_EN"),
                jsonObject.GetString("SPRITE_NAME"),
                jsonObject.GetString("EXPLAIN_" + LANGUAGE_TYPE),
                jsonObject.GetString("ICON_NAME")
                )
                );
        }
        IsDataInited = true;
    }

    public HeartIslandData GetHeartIslandData(int id)
    {
        HeartIslandData result = null;
        if (database.TryGetValue(id, out result))
        {
            return result;
        }
        return null;
    }
}
