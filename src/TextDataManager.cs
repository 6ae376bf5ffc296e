/*
 * During Awake, loads localized text from JSON at filePath into a dictionary keyed by lowercased
 * ID. It picks the language from the saved "LANGUAGE" pref: "KR" selects Korean, "EN" selects
 * English, and anything else selects the system language. Lookups return the Korean content when
 * the language is Korean and the English content for any other language. The TranslateTextData
 * overload also fills in parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class TextDataManager : Singleton<TextDataManager> {

    public bool IsDataInited = false;
    private JSONObject jsonData;
    private Dictionary<string, TextData> database = new Dictionary<string, TextData>();

    public string filePath;

    SystemLanguage language;

    void Awake() {
        ConstructItemDatabase();
       
    }

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Only changes the lookup language and does not save it. A later ConstructItemDatabase resets
    /// it from the pref.
    /// </summary>
    public void ChangeLanguage(SystemLanguage lang) {
        language = lang;
    }
    public void ConstructItemDatabase() {
        TextAsset json = Resources.Load(filePath) as TextAsset;
        if (json != null) {
            this.jsonData = JSONObject.Parse(json.text);
   
        }

        string lang = PlayerPrefs.GetString("LANGUAGE", string.Empty);
        switch(lang) {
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

        if (jsonData == null) {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }


        foreach (KeyValuePair<string, JSONValue> item in jsonData) {
            var entry = item.Value.Obj;
            // A repeated ID, compared after lowercasing, makes Add throw and stops the rest of the
            // load with IsDataInited still false. A literal backslash-n in the data becomes a real
            // newline.
            database.Add(
                entry.GetString("ID").ToLower(),
                new TextData(
                    entry.GetString("ID").ToLower(),
                    entry.GetString("KR").Replace("\\n","\n"),
                    entry.GetString("EN").Replace("\\n", "\n")
                )
            );
        }
        IsDataInited = true;
    }

    public string GetText(string id) {
        // Lowercasing makes lookups case-insensitive. A missing key returns the lowered id itself,
        // so "Title_Start" shows as "title_start".
        id = id.ToLower();
        if (database.ContainsKey(id)) {
            if (language == SystemLanguage.Korean) {
                return database[id].ContentKR;
            }
            else {
                return database[id].ContentEN;
            }
        }

        return id;
    }
    public string GetText(TranslateTextData _data) {
        string id = _data.StringID.ToLower();
        if (database.ContainsKey(id)) {
            if (language == SystemLanguage.Korean) {
                return TranslateTextData.ReplaceParam(database[id].ContentKR, _data.Params);
            }
            else {
                return TranslateTextData.ReplaceParam(database[id].ContentEN, _data.Params);
            }
        }
        else {
            // An empty ID is not warned about, but it still falls through and returns the empty
            // lowered id.
            if (_data.StringID != string.Empty) {
                Debug.LogWarning("TextDataManager : Key " + _data.StringID + "는 존재하지 않습니다.");
            }
        }

        return id;
    }
}
