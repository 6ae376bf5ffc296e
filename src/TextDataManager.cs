using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class TextDataManager : Singleton<TextDataManager> {

    public bool IsDataInited = false;
    private JSONObject jsonData;
    private Dictionary<string, TextData> database = new Dictionary<string, TextData>();

    public string filePath;

    SystemLanguage sl;

    void Awake() {
        ConstructItemDatabase();
       
    }

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Changes only the lookup language; the loaded text is not reloaded.
    /// </summary>
    public void ChangeLanguage(SystemLanguage lang) {
        sl = lang;
    }
    public void ConstructItemDatabase() {
        TextAsset json = Resources.Load(filePath) as TextAsset;
        if (json != null) {
            this.jsonData = JSONObject.Parse(json.text);
   
        }

        string lang = PlayerPrefs.GetString("LANGUAGE", string.Empty);
        switch(lang) {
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

        if (jsonData == null) {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }


        foreach (KeyValuePair<string, JSONValue> item in jsonData) {
            var pair = item;
            var obj = pair.Value.Obj;
            // Ids are stored in lower case, so lookups ignore case. A duplicate id throws and
            // stops the rest of the load.
            database.Add(
                obj.GetString("ID").ToLower(),
                new TextData(
                    obj.GetString("ID").ToLower(),
                    obj.GetString("KR").Replace("\\n","\n"),
                    obj.GetString("EN").Replace("\\n", "\n")
                )
            );
        }
        IsDataInited = true;
    }

    public string GetText(string id) {
        id = id.ToLower();
        if (database.ContainsKey(id)) {
            // Any language other than Korean falls back to English.
            if (sl == SystemLanguage.Korean) {
                return database[id].ContentKR;
            }
            else {
                return database[id].ContentEN;
            }
        }

        // A missing key returns the lowercased id itself, so it shows up visibly in the UI.
        return id;
    }
    public string GetText(TranslateTextData _data) {
        string id = _data.StringID.ToLower();
        if (database.ContainsKey(id)) {
            if (sl == SystemLanguage.Korean) {
                return TranslateTextData.ReplaceParam(database[id].ContentKR, _data.Params);
            }
            else {
                return TranslateTextData.ReplaceParam(database[id].ContentEN, _data.Params);
            }
        }
        else {
            // An empty id gives an empty result with no warning.
            if (_data.StringID != string.Empty) {
                Debug.LogWarning("TextDataManager : Key " + _data.StringID + "는 존재하지 않습니다.");
            }
        }

        return id;
    }
}
