using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class SkillDataManager : Singleton<SkillDataManager> {

    public bool IsDataInited = false;
    private JSONObject jsonData;
    private List<SkillData> database = new List<SkillData>();

    public string filePath;

    SystemLanguage sl;

    void Awake() {
        ConstructItemDatabase();
    }

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Builds the tables from the bundled JSON. Rows that share a SKILL_ID are grouped into one
    /// SkillData.
    /// </summary>
    public void ConstructItemDatabase() {
        TextAsset json = Resources.Load(filePath) as TextAsset;
        if (json != null) {
            this.jsonData = JSONObject.Parse(json.text);

        }

        // The language is resolved here, but nothing in this class reads it.
        string lang = PlayerPrefs.GetString("LANGUAGE", string.Empty);
        switch (lang) {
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

        // Without a file, IsDataInited stays false and GetSkillData returns null for every id.
        if (jsonData == null) {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }
       
        foreach (KeyValuePair<string, JSONValue> item in jsonData) {
            var pair = item;
            var obj = pair.Value.Obj;
            // Read outside the try block, so a row with no SKILL_ID is not caught by the handler
            // below.
            int skillID = (int)obj.GetNumber("SKILL_ID");
            try {
                SkillData.CommonSkillData data = new SkillData.CommonSkillData((int)obj.GetNumber("LEVEL"), (int)obj.GetNumber("COOL_TIME_SECONDS"), (int)obj.GetNumber("UNLOCK_HP_LEVEL"), (int)obj.GetNumber("DIAMOND_COST"), new int[3] 
                    { (int)obj.GetNumber("PARAM_1"), (int)obj.GetNumber("PARAM_2"), (int)obj.GetNumber("PARAM_3") });
                int itemCount = -1;

                // Linear search is fine for the handful of skill types. The first match wins.
                for (int i = 0; i < database.Count; i++) {
                    if ((int)database[i].skillItemID == skillID) {
                        itemCount = i;
                        break;
                    }
                }

                if (itemCount >= 0) {
                    database[itemCount].AddData(data);
                }
                else {
                    SkillData _data = new SkillData();
                    _data.skillItemID = (UpgradeItemNames)skillID;
                    _data.AddData(data);
                    database.Add(_data);
                }

            }
            catch (System.Exception) {
                Debug.LogError("스킬데이터 JSON 파일을 불러오는 중 오류 발생!! 데이터 확인 바람");
            }
        }
        // Set even when some rows failed, so it only means the load pass has finished.
        IsDataInited = true;
    }

    /// <summary>
    /// Returns null for an unknown or not yet loaded id. Callers that index .data will then throw.
    /// </summary>
    public SkillData GetSkillData(UpgradeItemNames id) {
        for (int i = 0; i < database.Count; i++) {
            if (database[i].skillItemID == id) {
                return database[i];
            }
        }   

        return null;
    }


}
