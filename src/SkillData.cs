/*
 * Holds the per-level rows of one skill, identified by skillItemID. Rows are appended in load
 * order, and callers index data by level minus one, so the list order must match the level order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillData  {

    public UpgradeItemNames skillItemID;
    public List<CommonSkillData> data = new List<CommonSkillData>();

    public struct CommonSkillData {
        public int Level;
        public int CoolTime;
        public int UnlockLevel;
        public int DiamondCost;
        /// <summary>
        /// SkillDataManager fills three values here. SkillPrimeHeart and SkillSpecialHeart read
        /// index 1.
        /// </summary>
        public int[] Parameters;

        public CommonSkillData(int level, int coolTime, int unlocklevel, int diamondCost, int[] param) {
            this.Level = level;
            this.CoolTime = coolTime;
            this.UnlockLevel = unlocklevel;
            this.DiamondCost = diamondCost;
            this.Parameters = param;
        }

    }

    public void AddData(CommonSkillData _data) {
        this.data.Add(_data);
    }

    public void AddData(int level, int cooltime, int unlockLevel, int diamondCost, int[] param) {
        this.data.Add(new CommonSkillData(level, cooltime, unlockLevel, diamondCost, param));
    }
}
