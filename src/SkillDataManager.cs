/*
 * Loads the skill table during Awake from a JSON TextAsset found at filePath under Resources. It
 * groups the entries by SKILL_ID into one SkillData per skill, and GetSkillData serves lookups.
 * Because loading happens in Awake, skills that call GetSkillData in their Start find the data
 * ready.
 */
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class SkillDataManager : Singleton<SkillDataManager> {

    public bool IsDataInited = false;
    private JSONObject jsonData;
    private List<SkillData> database = new List<SkillData>();

    public string filePath;

    SystemLanguage language;

    void Awake() {
        ConstructItemDatabase();
    }

    protected override void Start() {
        base.Start();
    }

    public void ConstructItemDatabase() {
        TextAsset json = Resources.Load(filePath) as TextAsset;
        if (json != null) {
            this.jsonData = JSONObject.Parse(json.text);

        }

        string lang = PlayerPrefs.GetString("LANGUAGE", string.Empty);
        switch (lang) {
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

        // If no asset was loaded, this returns with an empty database and IsDataInited still
        // false, so every lookup returns null.
        if (jsonData == null) {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }
       
        // Each top-level value is one row, meaning one level of one skill.
        foreach (KeyValuePair<string, JSONValue> item in jsonData) {
            var entry = item.Value.Obj;
            int skillID = (int)entry.GetNumber("SKILL_ID");
            // If building a row throws, only that row is logged and skipped, and the remaining
            // rows still load.
            try {
                SkillData.CommonSkillData data = new SkillData.CommonSkillData((int)entry.GetNumber("LEVEL"), (int)entry.GetNumber("COOL_TIME_SECONDS"), (int)entry.GetNumber("UNLOCK_HP_LEVEL"), (int)entry.GetNumber("DIAMOND_COST"), new int[3] 
                    { (int)entry.GetNumber("PARAM_1"), (int)entry.GetNumber("PARAM_2"), (int)entry.GetNumber("PARAM_3") });
                // The search is linear. For example, rows for skill 3 at level 1 and then level 2
                // both land in the same SkillData, and the second becomes data[1].
                int skillIndex = -1;

                for (int i = 0; i < database.Count; i++) {
                    if ((int)database[i].skillItemID == skillID) {
                        skillIndex = i;
                        break;
                    }
                }

                if (skillIndex >= 0) {
                    database[skillIndex].AddData(data);
                }
                else {
                    SkillData skillData = new SkillData();
                    skillData.skillItemID = (UpgradeItemNames)skillID;
                    skillData.AddData(data);
                    database.Add(skillData);
                }

            }
            catch (System.Exception) {
                Debug.LogError("스킬데이터 JSON 파일을 불러오는 중 오류 발생!! 데이터 확인 바람");
            }
        }
        // This is set even when some rows failed.
        IsDataInited = true;
    }

    /// <summary>
    /// Returns null when no loaded row had this id.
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
