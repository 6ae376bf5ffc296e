/*
 * Holds the player's currencies, created hearts, upgrade levels, settings and two mini-game
 * recharge timers, and maps each of them to PlayerPrefs keys. Awake first builds the upgrade-level
 * dictionary with defaults and then overlays saved values, because loading reads only keys that
 * are already present. The currency setters write straight to PlayerPrefs and raise
 * OnAssetValueChanged, while hearts and upgrade levels are written in this class only by the Save
 * methods. Upgrade costs, current effects and next-level increments come from the stored levels
 * through piecewise formulas, doubling sums or skill table rows. A realtime coroutine counts each
 * mini-game timer down by one second and mirrors it into PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class DataController : Singleton<DataController>
{
    #region 아이템 이름 및 기본 설정 데이터

    /// <summary>
    /// PlayerPrefs key read by GetIsFirstStart; a device with no stored value counts as a first
    /// start.
    /// </summary>
    public static string FirstStart = "IsFirstStart";
    public const string HealingPowerName = "HealingPower";
    public const string GemCountName = "GemCount";
    public const string HeartAvailableCountName = "HeartAvailableCount";
    /// <summary>
    /// Each heart is stored under this name plus "_" and its list index, e.g. CreatedHearts_0,
    /// CreatedHearts_1.
    /// </summary>
    public const string CreatedHeartListName = "CreatedHearts";
    public static string UseNarrationName = "UseNarration";
    public static string CurrentSkinIDName = "CurrentSkinID";
    public static string SkinBuyDataName = "SkinBuyData";

    public static int MiniGameCoolTimeSecond = 300; // 5분 마다 충전
    public static int MiniGameMaxPlayCount = 3; // 최대 3개까지 충전 한계치
    public static string Minigame_RemainTimeName = "MiniGame_RemainTime_"; // 잔여시간. 1 또는 2 를 붙여서 사용함
    public static string HeartMonVisibleSettingName = "HeartMonVisibleSetting"; // 하트몬 표시/비표시 설정
    public static string CreateHeartTimeLeftName = "CreateHeartTimeLeft";   // 최근 하트 생성 후 경과 시간

    #endregion

    #region 강화 항목 기본 수치

    /// <summary>
    /// Level sections, each with SectionStartLevel, SectionEndLevel and Amount;
    /// GetHPUpgradeReqValue takes the first section in array order that contains a level.
    /// </summary>
    public HPUpgradeRequireAmount[] hpUpgradeReqValues;

    public int MaxHeartCreateCount = 5;
    public float DefaultHeartMonCreateTime = 6f;
    public int DefaultMaxHeartMonCount = 10;
    public int DefaultMaxHeartStackCount = 5;
    public int DefaultMaxHeartSpaceCount = 5;
    public int DefaultFullHeartMonCount = 30;
    public int DefaultAutoHeartCreateSeconds = 180;
    public int DefaultHightSpeedCreateValue = 30;
    public int DefaultJumpEvolution2 = 30;
    public int DefaultJumpEvolution3 = 30;
    public float DefaultSpecialHeartMonChance = 0.01f;
    public int NeedHitCountToHeartCreate = 10;
    /// <summary>
    /// InitUpgradeItems creates this many HeartIslandLevel_n keys, for n from 0 to this value minus
    /// 1.
    /// </summary>
    public int MaxHeartIslandCount = 30;

    #endregion

    private double healingPower;
    private int gem;
    private int heartCount;

    public bool IsInit = false;

    // 자원 수치가 변경되면
    public event Action<double, int> OnAssetValueChanged;

    /// <summary>
    /// Levels of the hearts held, in order. They are saved by index and reloaded until the first
    /// missing index, with at most HeartTypeCount entries.
    /// </summary>
    public List<int> CreatedHeartList = new List<int>();
    /// <summary>
    /// Raised by both UpgradeLevel overloads with the enum item only, so listeners do not learn
    /// which sub-index changed.
    /// </summary>
    public System.Action<UpgradeItemNames> OnUpgradeEvent;

    /// <summary>
    /// Upper bound on how many CreatedHeartList entries LoadData reads back.
    /// </summary>
    public int HeartTypeCount = 30;

    /// <summary>
    /// Upgrade level per item name; sub-indexed items use keys of the form name_index. SaveAll and
    /// LoadData use the same strings as PlayerPrefs keys.
    /// </summary>
    Dictionary<string, int> UpgradeItemLevels = new Dictionary<string, int>();

    public double HealingPower
    {
        get
        {
            return healingPower;
        }
        set
        {
            healingPower = value;
            if (OnAssetValueChanged != null)
                OnAssetValueChanged.Invoke(this.HealingPower, this.gem);
            // PlayerPrefs has no double type, so the value is stored in its string form and
            // LoadData parses it back. PlayerPrefs.Save is not called here.
            PlayerPrefs.SetString(HealingPowerName, healingPower.ToString());
        }
    }

    public int Gem
    {
        get
        {
            return gem;
        }
        set
        {
            gem = value;
            if (OnAssetValueChanged != null)
                OnAssetValueChanged.Invoke(this.HealingPower, this.gem);
            // Not flushed here; SaveAll and SaveAssets call PlayerPrefs.Save.
            PlayerPrefs.SetInt(GemCountName, Gem);
        }
    }

    public int HeartAvailableCount
    {
        get
        {
            return heartCount;
        }
        set
        {
            heartCount = value;
            // Unlike the other two setters, this one raises no event and calls PlayerPrefs.Save at
            // once.
            PlayerPrefs.SetInt(HeartAvailableCountName, this.heartCount);
            PlayerPrefs.Save();
        }
    }

    public static bool GetIsFirstStart()
    {
        // The default of 1 makes a missing key report a first start.
        return PlayerPrefs.GetInt(FirstStart, 1) == 1 ? true : false;
    }

    // 시작되기 전에 먼저 호출
    void Awake()
    {
        // Order matters: LoadData only overwrites keys that already exist in UpgradeItemLevels, so
        // the defaults must be created first.
        InitUpgradeItems();
        LoadData();
    }

    // 개체들 Awake 단계 끝나고 호출
    protected override void Start()
    {
        base.Start();
        // Started after Awake has loaded both remaining times, so the countdown resumes from the
        // saved seconds.
        StartCoroutine(MiniGameRemainTimeCheck());
    }

    // 나머지 판수 체크
    public static int GetMiniGamePlayCount(int type)
    {
        // The remaining seconds are taken from the full 900-second pool and divided by 300 with
        // integer division. 0 left gives 3 plays, 1 to 300 give 2, 301 to 600 give 1, and more
        // than 600 give 0.
        return ( (MiniGameMaxPlayCount * MiniGameCoolTimeSecond) - PlayerPrefs.GetInt(Minigame_RemainTimeName + type, 0)) / MiniGameCoolTimeSecond;
    }

    // 잔여시간 조회
    public static int GetMinigameRemainTime(int type)
    {
        // Reads the stored value, which the coroutine refreshes each second, not the field.
        return PlayerPrefs.GetInt(Minigame_RemainTimeName + type, 0);
    }

    /// <summary>
    /// Each play adds one 300-second cool time to that game's timer, capped at 900, and stores it.
    /// Any type other than 1 means game 2. The play count is not tested here; only the cap bounds
    /// the value.
    /// </summary>
    public void MiniGamePlay(int type)
    {
        if (type == 1)
        {
            minigame1_remainTime += MiniGameCoolTimeSecond;

            // Example: with 800 seconds left, a play gives 1100, which is clamped to 900.
            if (minigame1_remainTime > MiniGameCoolTimeSecond * MiniGameMaxPlayCount)
            {
                minigame1_remainTime = MiniGameCoolTimeSecond * MiniGameMaxPlayCount;
            }

            PlayerPrefs.SetInt(Minigame_RemainTimeName + "1", minigame1_remainTime);
        }
        else
        {
            minigame2_remainTime += MiniGameCoolTimeSecond;

            if (minigame2_remainTime > MiniGameCoolTimeSecond * MiniGameMaxPlayCount)
            {
                minigame2_remainTime = MiniGameCoolTimeSecond * MiniGameMaxPlayCount;
            }

            PlayerPrefs.SetInt(Minigame_RemainTimeName + "2", minigame2_remainTime);
        }
    }

    /// <summary>
    /// Seconds until all plays of each game are recharged; 0 means full. LoadData restores them and
    /// the coroutine counts them down.
    /// </summary>
    int minigame1_remainTime = 0;
    int minigame2_remainTime = 0;

    // 잔여시간 체크
    IEnumerator MiniGameRemainTimeCheck()
    {
        // Loops until the coroutine stops. WaitForSecondsRealtime ignores Time.timeScale. Time
        // while the app is not running is not counted, because the field only drops inside this
        // loop.
        while (true)
        {
            yield return new WaitForSecondsRealtime(1f);

            if (minigame1_remainTime > 0)
            {
                minigame1_remainTime--;
                PlayerPrefs.SetInt(Minigame_RemainTimeName + "1", minigame1_remainTime);
            }
            else if(PlayerPrefs.GetInt(Minigame_RemainTimeName + "1", 0) != 0)
            {
                // Once the field has reached 0, this keeps the stored value in step with it.
                PlayerPrefs.SetInt(Minigame_RemainTimeName + "1", 0);
            }

            if (minigame2_remainTime > 0)
            {
                minigame2_remainTime--;
                PlayerPrefs.SetInt(Minigame_RemainTimeName + "2", minigame2_remainTime);
            }
            else if (PlayerPrefs.GetInt(Minigame_RemainTimeName + "2", 0) != 0)
            {
                PlayerPrefs.SetInt(Minigame_RemainTimeName + "2", 0);
            }
        }
    }

    /// <summary>
    /// Resets a game's timer to 0, which makes GetMiniGamePlayCount report the full 3 plays. Any
    /// type other than 1 means game 2.
    /// </summary>
    public void InitMiniGameRemainTime(int type)
    {
        if (type == 1)
        {
            minigame1_remainTime = 0;
            PlayerPrefs.SetInt(Minigame_RemainTimeName + "1", minigame1_remainTime);
        }
        else
        {
            minigame2_remainTime = 0;
            PlayerPrefs.SetInt(Minigame_RemainTimeName + "2", minigame2_remainTime);
        }
    }

    /// <summary>
    /// Builds the default level of every UpgradeItemNames value below Max, plus the per-island and
    /// per-pet keys. Dictionary.Add throws on a repeated key, so the IsInit guard keeps a second
    /// call from failing.
    /// </summary>
    public void InitUpgradeItems()
    {
        if (this.IsInit)
            return;

        // 항목별 레벨 초기화
        for (int i = 0; i < (int)UpgradeItemNames.Max; ++i)
        {
            string itemName = ((UpgradeItemNames)i).ToString();

            // These five heart upgrades start at level 0; every other item without the Skill_
            // prefix starts at 1.
            if (i == (int)UpgradeItemNames.Heart_MaxCreateCount)
            {
                UpgradeItemLevels.Add(itemName, 0);
            }
            else if (i == (int)UpgradeItemNames.Heart_MaxEvolutionCount)
            {
                UpgradeItemLevels.Add(itemName, 0);
            }
            else if (i == (int)UpgradeItemNames.Heart_AutoCreate)
            {
                UpgradeItemLevels.Add(itemName, 0);
            }
            else if (i == (int)UpgradeItemNames.Heart_RapidCreation)
            {
                UpgradeItemLevels.Add(itemName, 0);
            }
            else if (i == (int)UpgradeItemNames.Heart_JumpEvolution_2)
            {
                UpgradeItemLevels.Add(itemName, 0);
            }
            else if (itemName.StartsWith("Skill_"))
            {
                if (i == (int)UpgradeItemNames.Skill_SpecialHeart)
                    UpgradeItemLevels.Add(itemName, 1);  // 하트몬 젬 레벨은 1레벨로 시작
                else
                    UpgradeItemLevels.Add(itemName, 0);  // 나머지는 0레벨로 시작
            }
            else
                UpgradeItemLevels.Add(itemName, 1);
        }

        // 하트섬을 개별적으로 레벨업 하기 위해 각 섬별 개별 레벨 서정
        for(int i=0; i<this.MaxHeartIslandCount; i++)
        {
            // With the default island count, the keys run from HeartIslandLevel_0 to
            // HeartIslandLevel_29.
            string itemName = UpgradeItemNames.HeartIslandLevel.ToString() + "_" + i;
            UpgradeItemLevels.Add(itemName, 1);
        }

        // 하트몬을 개별적으로 레벨업 하기 위해 각 하트몬 별 개별 레벨 서정
        for (int i = 0; i <= HeartPetDataManager.Instance.dataCount; i++)
        {
            // The bound is inclusive, so dataCount + 1 keys are made. HeartPetDataManager.Instance
            // must already exist when Awake runs.
            string itemName = UpgradeItemNames.HeartPetLevel.ToString() + "_" + i;
            UpgradeItemLevels.Add(itemName, 1);
        }

        this.IsInit = true;
    }

    // 강화 항목 개별 레벨 세팅
    public void UpgradeLevel(UpgradeItemNames item, int level)
    {
        // A missing key is added, so a level can be set for an item that InitUpgradeItems did not
        // create. Nothing is written to PlayerPrefs here; SaveAll persists it.
        string itemName = item.ToString();
        if (UpgradeItemLevels.ContainsKey(itemName))
            UpgradeItemLevels[itemName] = level;
        else
            UpgradeItemLevels.Add(itemName, level);

        if(OnUpgradeEvent != null)
        {
            OnUpgradeEvent.Invoke(item);
        }
    }

    // 강화 항목 개별 레벨 세팅 (서브 인덱스 포함)
    public void UpgradeLevel(UpgradeItemNames item, int level, int objectIndex)
    {
        // Forms keys such as HeartPetLevel_4, matching those that InitUpgradeItems creates.
        string itemName = item.ToString() + "_" + objectIndex;
        if (UpgradeItemLevels.ContainsKey(itemName))
            UpgradeItemLevels[itemName] = level;
        else
            UpgradeItemLevels.Add(itemName, level);

        if (OnUpgradeEvent != null)
        {
            OnUpgradeEvent.Invoke(item);
        }
    }

    // 강화 항목 개별 레벨 가져옴
    public int GetUpgradeLevel(UpgradeItemNames item)
    {
        // Throws KeyNotFoundException when the item was never created or set; the sub-index
        // overload returns 0 instead.
        return UpgradeItemLevels[item.ToString()];
    }

    // 강화 항목 개별 레벨 가져옴 (서브 인덱스 포함)
    public int GetUpgradeLevel(UpgradeItemNames item, int objectIndex)
    {
        string itemName = item.ToString() + "_" + objectIndex;
        if(UpgradeItemLevels.ContainsKey(itemName))
            return UpgradeItemLevels[item.ToString() + "_" + objectIndex];
        else
            return 0;
    }

    //  GetHPUpgradeReqValue에서 level에 해당 하는 강화에 필요한 HP을 가져옴
    public int GetHPUpgradeReqValue(int level)
    {
        // Yields 10 when hpUpgradeReqValues is empty. Example with sections 1–10 → 10 and 11–20 →
        // 30: level 15 returns 30, and level 25 matches no section, so the last section's 30 is
        // reused.
        int needAmt = 10;
        bool reachedEnd = true;

        int lastReqValue = needAmt;
        for(int i=0; i<hpUpgradeReqValues.Length; i++)
        {
            lastReqValue = hpUpgradeReqValues[i].Amount;

            if(hpUpgradeReqValues[i].SectionStartLevel <= level && hpUpgradeReqValues[i].SectionEndLevel >= level)
            {
                needAmt = hpUpgradeReqValues[i].Amount;
                reachedEnd = false;
                break;
            }
        }

        if(reachedEnd)
        {
            needAmt = lastReqValue;
        }

        return needAmt;
    }

    // 강화에 필요한 HP 계산
    public double GetUpgradeCost(UpgradeItemNames item, int objectIndex = -1, int defValue = -1)
    {
        // Items without a case here, such as Skill_Refill, return 0; skill levels beyond the skill
        // table return -1.
        double cost = 0;
        string itemName = string.Empty;

        // Object index 0 is not treated as a sub-index here, so index 0 reads the bare enum key.
        // GetUpgradeItemPower, by contrast, does treat objectIndex = 0 as a sub-index.
        if (objectIndex > 0)
            itemName = item.ToString() + "_" + objectIndex;
        else
            itemName = item.ToString();

        // Asking the cost of an unknown key inserts it at level 1, and SaveAll will then persist
        // it.
        if (!UpgradeItemLevels.ContainsKey(itemName))
            UpgradeItemLevels.Add(itemName, 1);
        int curLevel = UpgradeItemLevels[itemName];

        switch (item)
        {
            case UpgradeItemNames.HugPowerLevel:
                // Example: level 3 has power 3, so with a required value of 10 the cost is 30.
                cost = this.GetUpgradeItemPower(item) * GetHPUpgradeReqValue(curLevel); // 구간별로 설정된 HP 수치가 필요
                break;
            case UpgradeItemNames.HeartPetLevel:
                // defValue is passed as the base level and objectIndex selects the pet's own
                // level. With the default defValue of -1, the hug-power base adds nothing, because
                // a level of -1 runs no loop.
                cost = this.GetUpgradeItemPower(UpgradeItemNames.HeartPetLevel, 0, defValue, objectIndex) * GetHPUpgradeReqValue(curLevel) * 2;   // 구간별로 설정된 HP 수치가 필요 (종족별 비용 2배 적용)
                break;
            case UpgradeItemNames.HeartIslandLevel:
                cost = this.GetUpgradeItemPower(UpgradeItemNames.HeartIslandLevel, 0, defValue, objectIndex) * GetHPUpgradeReqValue(curLevel) * 2;   // 구간별로 설정된 HP 수치가 필요 (종족별 비용 2배 적용)
                break;
            case UpgradeItemNames.Skill_TabHug:
                // Level 0 costs nothing, level n costs the DiamondCost of table row n − 1, and a
                // level past the table costs -1. Without a SkillDataManager the cost stays 0. The
                // other skill cases follow the same rule.
                if (curLevel == 0)
                {
                    cost = 0;
                }
                else if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (curLevel <= skillInfo.data.Count)
                        cost = skillInfo.data[curLevel - 1].DiamondCost;
                    else
                        cost = -1;
                }
                break;
            case UpgradeItemNames.Skill_FreeHug:
                if(curLevel == 0)
                {
                    cost = 0;
                }
                else if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (curLevel <= skillInfo.data.Count)
                        cost = skillInfo.data[curLevel - 1].DiamondCost;
                    else
                        cost = -1;
                }
                break;
            // No cost is defined, so 0 is returned.
            case UpgradeItemNames.Skill_Refill:
                break;
            case UpgradeItemNames.Skill_PrimeHeart:
                if (curLevel == 0)
                {
                    cost = 0;
                }
                else if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (curLevel <= skillInfo.data.Count)
                        cost = skillInfo.data[curLevel - 1].DiamondCost;
                    else
                        cost = -1;
                }
                break;
            // This skill starts at level 1 in InitUpgradeItems, so its first cost is row 0's
            // DiamondCost rather than 0.
            case UpgradeItemNames.Skill_SpecialHeart:
                if(curLevel == 0)
                {
                    cost = 0;
                }
                else if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (curLevel <= skillInfo.data.Count)
                        cost = skillInfo.data[curLevel - 1].DiamondCost;
                    else
                        cost = -1;
                }
                break;

            case UpgradeItemNames.HeartMon_CreateTime:
                // Linear: level 4 costs 20.
                cost = curLevel * 5;
                break;
            case UpgradeItemNames.HeartMon_MaxCount:

                // Four slopes joined end to end: level 4 costs 40, 5 costs 60, 7 costs 100, 8
                // costs 150, 13 costs 400 and 14 costs 500.
                if (curLevel < 5)
                    cost = curLevel * 10;
                else if (curLevel < 8)
                    cost = ((curLevel - 4) * 20) + 40;
                else if(curLevel < 14)
                    cost = ((curLevel - 7) * 50) + 100;
                else
                    cost = ((curLevel - 13) * 100) + 400;

                break;
            case UpgradeItemNames.HeartMon_FullHeart:
                cost = curLevel * 10;
                break;

            case UpgradeItemNames.Heart_MaxCreateCount:
                // Levels 0 and 1 have a fixed cost of 5. Levels 2 through 10 cost 10 × level − 10, so
                // level 2 costs 10. Level 11 starts at 100 and level 21 starts at 300.
                if (curLevel <= 1)
                {
                    cost = 5;
                    break;
                }

                if (curLevel < 11)
                    cost = curLevel * 10 - 10;
                else if (curLevel < 21)
                    cost = ((curLevel - 11) * 20) + 100;
                else
                    cost = ((curLevel - 21) * 50) + 300;
                break;
            case UpgradeItemNames.Heart_MaxEvolutionCount:
                // Same schedule as Heart_MaxCreateCount: level 10 costs 90, 11 costs 100 and 21
                // costs 300.
                if(curLevel <= 1)
                {
                    cost = 5;
                    break;
                }

                if (curLevel < 11)
                    cost = curLevel * 10 - 10;
                else if (curLevel < 21)
                    cost = ((curLevel - 11) * 20) + 100;
                else
                    cost = ((curLevel - 21) * 50) + 300;
                    break;

            case UpgradeItemNames.Heart_AutoCreate:
                // Level 0 costs 5, and levels 1 to 3 cost 10, 20 and 30. Levels 4 to 8 use fixed
                // values. From level 9 on, (level − 6) × 100 applies, so level 9 costs 300 and
                // level 10 costs 400.
                if (curLevel < 1)
                    cost = 5;
                else if (curLevel < 4)
                    cost = curLevel * 10;
                else if (curLevel == 4)
                    cost = 50;
                else if (curLevel == 5)
                    cost = 70;
                else if (curLevel == 6)
                    cost = 100;
                else if (curLevel == 7)
                    cost = 150;
                else if (curLevel == 8)
                    cost = 300;
                else
                    cost = ((curLevel - 6) * 100);
                break;
            case UpgradeItemNames.Heart_RapidCreation:
                // Level 0 costs 5, 10 costs 100, 11 costs 120, 20 costs 300 and 21 costs 350. The
                // two jump-evolution cases use the same schedule.
                if (curLevel < 1)
                    cost = 5;
                else if (curLevel <= 10)
                    cost = curLevel * 10;
                else if (curLevel <= 20)
                    cost = ((curLevel - 10) * 20) + 100;
                else
                    cost = ((curLevel - 20) * 50) + 300;

                break;
            case UpgradeItemNames.Heart_JumpEvolution_2:
                if (curLevel < 1)
                    cost = 5;
                else if (curLevel <= 10)
                    cost = curLevel * 10;
                else if (curLevel <= 20)
                    cost = ((curLevel - 10) * 20) + 100;
                else
                    cost = ((curLevel - 20) * 50) + 300;

                break;
            case UpgradeItemNames.Heart_JumpEvolution_3:
                if (curLevel < 1)
                    cost = 5;
                else if (curLevel <= 10)
                    cost = curLevel * 10;
                else if (curLevel <= 20)
                    cost = ((curLevel - 10) * 20) + 100;
                else
                    cost = ((curLevel - 20) * 50) + 300;
                break;
            case UpgradeItemNames.IncreaseSpecialHeartMonChance:
                // Level 0 costs 100 and level 2 costs 300.
                cost = (curLevel + 1) * 100;
                break;
        }

        return cost;
    }

    // 강화에 따른 보너스 수치 계산
    public double GetUpgradeItemPower(UpgradeItemNames item, int level = 0, int baseLevel = 0, int objectIndex = -1)
    {
        double power = 0;

        // A nonzero level argument is used as given. Level 0 with objectIndex -1 reads the bare
        // key and throws if it is missing. Level 0 with objectIndex 0 or more reads name_index and
        // stays 0 when that key is absent.
        if(level == 0 && objectIndex == -1)
            level = UpgradeItemLevels[item.ToString()];
        else if(level == 0 && objectIndex >= 0)
        {
            if (UpgradeItemLevels.ContainsKey(item.ToString() + "_" + objectIndex))
                level = UpgradeItemLevels[item.ToString() + "_" + objectIndex];
        }

        switch (item)
        {
            case UpgradeItemNames.HugPowerLevel:
                // Integer division makes (i − 1) / 10 equal 0 for i from 0 to 10, so the first 11
                // levels add 1 each and the next 10 add 2 each. Level 3 gives 3, and level 12
                // gives 11 + 2 = 13.
                for (int i = 0; i < level; i++)
                {
                    power += Math.Pow(2, Mathf.Floor( ( i - 1) / 10 ) );
                }
                break;
            case UpgradeItemNames.HeartPetLevel:
                // The per-level gain is multiplied by 2 raised to ⌊(baseLevel − 1) / 10⌋. The hug
                // power at level baseLevel is then added as the base value.
                double baseMultiplier = Math.Pow(2, Mathf.Floor((baseLevel - 1) / 10));
                // Example with baseLevel 1 and level 3: the multiplier is 1, the loop adds 1 + 1,
                // and hug power at level 1 adds 1, giving 3. A baseLevel of 0 makes the recursive
                // call read the stored HugPowerLevel instead.
                for (int i = 0; i < level - 1; i++)
                {
                    power += Math.Pow(2, Mathf.Floor(i / 10)) * baseMultiplier;
                }
                power += this.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel, baseLevel);
                break;
            case UpgradeItemNames.HeartIslandLevel:
                // Same formula as HeartPetLevel.
                baseMultiplier = Math.Pow(2, Mathf.Floor((baseLevel - 1) / 10));
                for (int i = 0; i < level - 1; i++)
                {
                    power += Math.Pow(2, Mathf.Floor(i / 10)) * baseMultiplier;
                }
                power += this.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel, baseLevel);
                break;
            case UpgradeItemNames.HeartMon_CreateTime:
                // Each level above 1 takes 0.1 off the 6-second default, so level 11 gives 5.
                power = this.DefaultHeartMonCreateTime - ((level - 1) * 0.1f);
                break;
            case UpgradeItemNames.HeartMon_MaxCount:
                power = this.DefaultMaxHeartMonCount + level - 1;
                break;
            case UpgradeItemNames.Heart_MaxCreateCount:
                power = this.DefaultMaxHeartStackCount + level - 1;
                break;
            case UpgradeItemNames.Heart_MaxEvolutionCount:
                power = this.DefaultMaxHeartSpaceCount + level - 1;
                break;
            case UpgradeItemNames.HeartMon_FullHeart:
                // One less per level: level 1 gives 30 and level 5 gives 26.
                power = this.DefaultFullHeartMonCount - level + 1;
                break;
            case UpgradeItemNames.Heart_AutoCreate:
                // Level 4 gives 150 seconds; level 0, where this item starts, gives 190.
                power = this.DefaultAutoHeartCreateSeconds - ((level - 1) * 10);
                break;
            case UpgradeItemNames.Heart_RapidCreation:
                power = this.DefaultHightSpeedCreateValue - level + 1;
                break;
            case UpgradeItemNames.Heart_JumpEvolution_2:
                power = this.DefaultJumpEvolution2 - level + 1;
                break;
            case UpgradeItemNames.Heart_JumpEvolution_3:
                power = this.DefaultJumpEvolution3 - level + 1;
                break;
            case UpgradeItemNames.IncreaseSpecialHeartMonChance:
                // Level 2 gives 0.01 + 0.01 = 0.02.
                power = this.DefaultSpecialHeartMonChance + level * 0.005f;
                break;
            case UpgradeItemNames.Skill_TabHug:
                // Returns Parameters[0] of row level − 1. Level 0, a level past the table, or a
                // missing SkillDataManager give 0. The other skill cases repeat this.
                if (SkillDataManager.Instance != null && level > 0)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if(level <= skillInfo.data.Count)
                        power = skillInfo.data[level - 1].Parameters[0];
                    else
                        power = 0;
                }
                else
                    power = 0;
                break;
            case UpgradeItemNames.Skill_FreeHug:
                if (SkillDataManager.Instance != null && level > 0)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (level <= skillInfo.data.Count)
                        power = skillInfo.data[level - 1].Parameters[0];
                    else
                        power = 0;
                }
                else
                    power = 0;
                break;
            // No effect is defined, so 0 is returned.
            case UpgradeItemNames.Skill_Refill:
                break;
            case UpgradeItemNames.Skill_PrimeHeart:
                if (SkillDataManager.Instance != null && level > 0)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (level <= skillInfo.data.Count)
                        power = skillInfo.data[level - 1].Parameters[0];
                    else
                        power = 0;
                }
                else
                    power = 0;
                break;
            case UpgradeItemNames.Skill_SpecialHeart:
                if (SkillDataManager.Instance != null && level > 0)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (level <= skillInfo.data.Count)
                        power = skillInfo.data[level - 1].Parameters[0];
                    else
                        power = 0;
                }
                else
                    power = 0;

                break;
        }        

        return power;
    }

    // 다음에 강화 되었을 때 증가량 (현재 ->다음 레벨 까지의 증강량)
    public double GetNextIncreaseAmount(UpgradeItemNames item, int objectIndex = -1, int defValue = -1)
    {
        double inc = 0;
        string itemName = string.Empty;

        if (objectIndex > 0)
            itemName = item.ToString() + "_" + objectIndex;
        else
            itemName = item.ToString();

        // Unlike GetUpgradeCost, an unknown key is not added here; -1 is returned instead.
        if (!UpgradeItemLevels.ContainsKey(itemName))
            return -1;
        int curLevel = UpgradeItemLevels[itemName];

        switch (item)
        {
            case UpgradeItemNames.HugPowerLevel:
                // Matches the term that GetUpgradeItemPower adds going from curLevel to curLevel +
                // 1: level 11 gives 2 and level 21 gives 4.
                if (curLevel > 1)
                    inc = Math.Pow(2, Mathf.Floor((curLevel - 1) / 10f));
                else
                    inc = 1;
                break;
            case UpgradeItemNames.HeartPetLevel:
                // This is the next loop term of GetUpgradeItemPower, with defValue as the base
                // level. For example, defValue 11 and level 5 give 2 × 1 = 2.
                double baseMultiplier = Math.Pow(2, Mathf.Floor((defValue - 1) / 10f));
                inc = Math.Pow(2, Mathf.Floor((curLevel - 1) / 10f)) * baseMultiplier;
                break;
            case UpgradeItemNames.HeartIslandLevel:
                baseMultiplier = Math.Pow(2, Mathf.Floor((defValue - 1) / 10f));
                inc = Math.Pow(2, Mathf.Floor((curLevel - 1) / 10f)) * baseMultiplier;
                break;
            // Max is not an upgrade item, so it yields 0.
            case UpgradeItemNames.Max:
                break;
            case UpgradeItemNames.Skill_TabHug:
                if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(UpgradeItemNames.Skill_TabHug);
                    // When there is a next level, this is the difference in Parameters[0] between
                    // level curLevel + 1 (row curLevel) and level curLevel (row curLevel - 1, none at 0).
                    if (skillInfo.data.Count >= curLevel + 1)
                    {
                        inc = skillInfo.data[curLevel].Parameters[0] - (curLevel > 0 ? skillInfo.data[curLevel - 1].Parameters[0] : 0);
                    }
                    else
                        inc = 0;
                }
                break;
            case UpgradeItemNames.Skill_FreeHug:
                if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (skillInfo.data.Count >= curLevel + 1)
                    {
                        inc = skillInfo.data[curLevel].Parameters[0] - (curLevel > 0 ? skillInfo.data[curLevel - 1].Parameters[0] : 0);
                    }
                    else
                        inc = 0;
                }
                break;
            case UpgradeItemNames.Skill_Refill:
                break;
            case UpgradeItemNames.Skill_PrimeHeart:
                if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (skillInfo.data.Count >= curLevel + 1)
                    {
                        inc = skillInfo.data[curLevel].Parameters[0] - (curLevel > 0 ? skillInfo.data[curLevel - 1].Parameters[0] : 0);
                    }
                    else
                        inc = 0;
                }
                break;
            case UpgradeItemNames.Skill_SpecialHeart:
                if (SkillDataManager.Instance != null)
                {
                    SkillData skillInfo = SkillDataManager.Instance.GetSkillData(item);
                    if (skillInfo.data.Count >= curLevel + 1)
                    {
                        inc = skillInfo.data[curLevel].Parameters[0] - (curLevel > 0 ? skillInfo.data[curLevel - 1].Parameters[0] : 0);
                    }
                    else
                        inc = 0;
                }
                break;

            case UpgradeItemNames.HeartMon_CreateTime:
                // Constant per-level steps that match the linear formulas in GetUpgradeItemPower;
                // a negative value means the effect shrinks by that much.
                inc = -0.1f;
                break;
            case UpgradeItemNames.HeartMon_MaxCount:
                inc = 1;
                break;
            case UpgradeItemNames.HeartMon_FullHeart:
                inc = -1;
                break;
            case UpgradeItemNames.Heart_MaxCreateCount:
                inc = 1;
                break;
            case UpgradeItemNames.Heart_MaxEvolutionCount:
                inc = 1;
                break;
            case UpgradeItemNames.Heart_AutoCreate:
                inc = -10;
                break;
            case UpgradeItemNames.Heart_RapidCreation:
                inc = -1;
                break;
            case UpgradeItemNames.Heart_JumpEvolution_2:
                inc = -1;
                break;
            case UpgradeItemNames.Heart_JumpEvolution_3:
                inc = -1;
                break;
            case UpgradeItemNames.IncreaseSpecialHeartMonChance:
                inc = 0.005f;
                break;
            default:
                break;
        }
        return inc;
    }

    public void SaveConfig()
    {
        // Only the narration flag is written, and PlayerPrefs.Save is not called.
        PlayerPrefs.SetInt(UseNarrationName, this.UseNarration ? 1 : 0);
    }

    // 현재 게임 데이터를 모두 저장
    public void SaveAll()
    {
        // Healing power is stored in its string form, matching the HealingPower setter and
        // LoadData.
        PlayerPrefs.SetString(HealingPowerName, healingPower.ToString());
        PlayerPrefs.SetInt(GemCountName, Gem);
        PlayerPrefs.SetInt(HeartAvailableCountName, HeartAvailableCount);

        // Indices up to Count − 1 are written and the one after is removed, so LoadData, which
        // stops at the first missing entry, reads back no stale heart of a longer list.
        for (int i = 0; i < CreatedHeartList.Count; i++)
        {
            PlayerPrefs.SetInt(CreatedHeartListName + "_" + i, CreatedHeartList[i]);
        }
        PlayerPrefs.DeleteKey(CreatedHeartListName + "_" + CreatedHeartList.Count);

        // Every level, defaults included, is written under its dictionary key, and LoadData reads
        // it back by the same name.
        foreach (KeyValuePair<string, int> pair in UpgradeItemLevels)
            PlayerPrefs.SetInt(pair.Key, pair.Value);

        PlayerPrefs.Save();
    }

    // 현재 레벨업한 하트 저장
    public void SaveHeartList()
    {
        // Same heart-list write as SaveAll, but without PlayerPrefs.Save.
        for (int i = 0; i < CreatedHeartList.Count; i++)
        {
            PlayerPrefs.SetInt(CreatedHeartListName + "_" + i, CreatedHeartList[i]);
        }
        PlayerPrefs.DeleteKey(CreatedHeartListName + "_" + CreatedHeartList.Count);
    }

    // 현재 게임 데이터를 저장 (자원)
    public void SaveAssets()
    {
        PlayerPrefs.SetString(HealingPowerName, healingPower.ToString());
        PlayerPrefs.SetInt(GemCountName, Gem);
        PlayerPrefs.Save();
    }

    // PlayerPrefs로부터 게임 데이터 로드
    public void LoadData()
    {
        double savedHealingPower = 0;
        // When parsing fails, TryParse outputs 0, so an unreadable value loads as zero.
        double.TryParse(PlayerPrefs.GetString(HealingPowerName, "0"), out savedHealingPower);
        // The field is set directly, so no event fires and nothing is written back. Gem below goes
        // through its setter, which raises OnAssetValueChanged and stores the value again.
        healingPower = savedHealingPower;
        Gem = PlayerPrefs.GetInt(GemCountName, 0);
        heartCount = PlayerPrefs.GetInt(HeartAvailableCountName, 0);

        // 현재 소지하고 있는 하트를 불러옴
        CreatedHeartList = null;
        CreatedHeartList = new List<int>();
        for (int i = 0; i < this.HeartTypeCount; i++)
        {
            // A missing index reads -1 and ends the loop, so the list holds the saved hearts up to
            // the first gap, at most HeartTypeCount of them.
            int value = PlayerPrefs.GetInt(CreatedHeartListName + "_" + i, -1);
            if (value > -1)
                CreatedHeartList.Add(value);
            else
                break;
        }

        // 항목별 강화 레벨 읽어옴
        string[] keys = new string[UpgradeItemLevels.Count];
        // The keys are copied first, so values can be overwritten without changing the dictionary
        // while it is being enumerated.
        int count = 0;
        foreach (KeyValuePair<string, int> pair in UpgradeItemLevels)
        {
            keys[count] = pair.Key;
            count++;
        }

        foreach(string key in keys)
        {
            int value = PlayerPrefs.GetInt(key, -1);
            // Missing keys read -1 and keep the default level from InitUpgradeItems.
            if (value > -1)
            {
                UpgradeItemLevels[key] = value;
            }
        }

        // 설정 읽어옴
        this.UseNarration = PlayerPrefs.GetInt(UseNarrationName, 1) == 1;
        // When nothing is stored, narration is on, the skin is 0 and SkinBuyData is 1.
        this.CurrentSkinID = PlayerPrefs.GetInt(CurrentSkinIDName, 0);
        this.SkinBuyData = PlayerPrefs.GetInt(SkinBuyDataName, 1);

        // Restores both timers, so the coroutine started in Start resumes the countdown from these
        // values.
        minigame1_remainTime = PlayerPrefs.GetInt(Minigame_RemainTimeName + "1", 0);
        minigame2_remainTime = PlayerPrefs.GetInt(Minigame_RemainTimeName + "2", 0);
    }

    public int CurrentSkinID;
    public bool GameStarted = false;
    public int SkinBuyData = 1; // 기본으로 하나는 살수 있게 설정

    public int HeartIslandCount; // 섬에 몇 개의 종족이 활성화 되어 있는가?

    public bool IsTestMode = false;

    /// <summary>
    /// LoadData reads this with narration on by default; SaveConfig writes it.
    /// </summary>
    public bool UseNarration = true;
}
