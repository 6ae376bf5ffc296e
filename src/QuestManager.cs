/*
 * Builds the quest list UI and tracks progress for the quests indexed by QuestItems into parallel
 * arrays of rewards, progress and goals. Awake loads saved progress floats from PlayerPrefs before
 * creating the list items, which read them. Progress then changes through AddQuestProgress, the
 * attendance checks and the hug-level and heart-island checks, and is saved again after changes.
 * Each list item raises OnGetReward, which resets or advances its quest. CheckUncheckedItem
 * recomputes the alarm icon after most changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class QuestManager : Singleton<QuestManager>
{
    public QuestListItem listItemPrefab;
    public LayoutGroup grid;
    public Image AlarmImage;

    public int listItemCount = 10;
    /// <summary>
    /// Parallel arrays indexed by the QuestItems value; each needs at least listItemCount entries.
    /// </summary>
    public int[] QuestRewardGemValues = { 5, 10, 10, 10, 20, 5, 5, 10, 20, 10 };
    public float[] QuestItemProgressValues = new float[10];
    public int[] QuestItemMaxValues = { 200, 500, 100, 10, 200, 5, 1, 3, 5, 10 };

    public TranslateTextData[] QuestItemTitleTextDatas;

    List<QuestListItem> Items = new List<QuestListItem>();

    public static string Hug200CountName = "QuestHug200Count";
    public static string Hug500CountName = "QuestHug500Count";
    public static string HeartCreateCountName = "QuestHeartCreateCount";
    public static string HugLevelReachName = "QuestHugLevelReach";
    public static string HeartEvolutionCountName = "QuestHeartEvolutionCount";
    public static string NewHeartIslandName = "NewHeartIslandName";
    public static string DailyAttendanceName = "QuestDailyAttendance";

    public static string AttendThreeConsecutiveDaysName = "QuestAttendThreeConsecutiveDays";
    public static string FiveDaysAttendanceName = "QuestFiveDaysAttendance";
    public static string AdWatchCountName = "QuestAdWatchCount";

    public static string LastGameRunDay = "LastGameRunDay";

    /// <summary>
    /// Daily attendance is tracked by this flag and a saved date, not by the progress array.
    /// </summary>
    private bool IsDailyAttendanceRewardReceived = false;
    private bool Is3DaysRewardReceived = false;
    private bool Is5DaysRewardReceived = false;


    void Awake()
    {
        // Must come before the items are built, because the progress bars below read the loaded
        // values.
        LoadQuestProcessData();

        for (int i = 0; i < listItemCount; i++)
        {
            QuestListItem li = Instantiate(listItemPrefab);
            li.transform.SetParent(grid.transform, false);

            li.TitleString = QuestItemTitleTextDatas[i];


            li.QuestType = (QuestItems)i;
            li.OnGetReward += OnGetReward;

            // These three quests draw their bars elsewhere: attendance just below, hug level in
            // CheckLevelReach and heart island in CheckNewHeartIsland.
            if (i != (int)QuestItems.DailyAttendance && i != (int)QuestItems.HugLevelReach && i != (int)QuestItems.NewHeartIslandName)
            {
                li.SetProgressBarValue(QuestItemProgressValues[i], QuestItemMaxValues[i]);
            }
            li.RewardGemAmount = QuestRewardGemValues[i];
            Items.Add(li);

        }

        // Both branches set progress to 1. A date saved today marks the reward as received;
        // otherwise the bar is full and the reward can be claimed.
        if (CheckAttendance())
        {
            QuestItemProgressValues[(int)QuestItems.DailyAttendance] = 1f;
            Items[(int)QuestItems.DailyAttendance].SetProgressReceived();
            IsDailyAttendanceRewardReceived = true;
        }
        else
        {
            QuestItemProgressValues[(int)QuestItems.DailyAttendance] = 1f;
            Items[(int)QuestItems.DailyAttendance].SetProgressBarValue(1f, 1f);
            IsDailyAttendanceRewardReceived = false;
        }




        CheckLastGameRunDay();
        CheckLevelReach();
        CheckNewHeartIsland();



        DataController.Instance.OnUpgradeEvent += OnUpgradeEvent;

       CheckUncheckedItem();
    }

    


    protected override void Start()
    {
        base.Start();
        CheckNewHeartIsland();
    }

    void OnDestroy()
    {
        if (DataController.Instance != null)
        {
            DataController.Instance.OnUpgradeEvent -= OnUpgradeEvent;
        }
    }


    //Quest
    public void CheckLevelReach()
    {
        // Progress holds the number of claimed tiers of 10 levels each. Example: with 2 claimed
        // and level 27, reachValue is 20 and restLevel is 7, so the title shows 30 and the bar
        // shows 7/10. At level 35 restLevel is 15, and the bar is capped at 10/10.
        int level = DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel);
        int reachValue = (int)QuestItemProgressValues[(int)QuestItems.HugLevelReach] * 10;


        QuestListItem targetItem = Items[(int)QuestItems.HugLevelReach];

        int restLevel = level - reachValue;
        targetItem.TitleString.UpdateParam((((int)QuestItemProgressValues[(int)QuestItems.HugLevelReach] + 1) * 10).ToString());
        targetItem.TitleText.text = TextDataManager.Instance.GetText(targetItem.TitleString);


        if (restLevel <= 10)
        {
            targetItem.SetProgressBarValue(restLevel, 10);
        }
        else
        {//full
            targetItem.SetProgressBarValue(10, 10);
        }


        CheckUncheckedItem();
    }

    /// <summary>
    /// Compares the number of islands with the number of claims; the bar is full while any island
    /// is unclaimed. The reward is 5 plus claims up to 5 claims (5 to 10), then 10 plus 5 per extra
    /// claim, so 7 claims give 20.
    /// </summary>
    public void CheckNewHeartIsland()
    {
        int count = HPGenerator.Instance.hiGenerators.Count;
        int claimCount = (int)QuestItemProgressValues[(int)QuestItems.NewHeartIslandName];


        QuestListItem targetItem = Items[(int)QuestItems.NewHeartIslandName];

        int unclaimedCount = count - claimCount;


        if (unclaimedCount > 0 && count > 0)
        {
            targetItem.SetProgressBarValue(1, 1);
        }
        else
        {
            targetItem.SetProgressBarValue(0, 1);
        }


        int rewardGem;
        if (claimCount <= 5)
        {
            rewardGem = 5 + claimCount;
        }
        else
        {
            rewardGem = 10 + (claimCount - 5) * 5;
        }
        QuestRewardGemValues[(int)QuestItems.NewHeartIslandName] = rewardGem;
        targetItem.RewardGemAmount = rewardGem;
        targetItem.RewardAmountText.text = rewardGem.ToString();

        CheckUncheckedItem();
    }

    void OnUpgradeEvent(UpgradeItemNames eventType)
    {
        switch (eventType)
        {
            case UpgradeItemNames.HugPowerLevel:
                CheckLevelReach();
                break;
        }
    }

    /// <summary>
    /// On the first run the default is yesterday, which counts as consecutive. A gap of exactly one
    /// day advances the three-day streak, and any other gap, including a negative one, restarts it
    /// at 1. The five-day quest counts each new day whatever the gap. Today is then stored, so
    /// later runs on the same day change nothing.
    /// </summary>
    public void CheckLastGameRunDay()
    {
        string lastLoginDayText = PlayerPrefs.GetString(LastGameRunDay, System.DateTime.Today.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        System.DateTime lastLoginDay = System.DateTime.Parse(lastLoginDayText, CultureInfo.InvariantCulture);

        long binary = System.DateTime.Today.ToBinary();
        if (System.DateTime.FromBinary(binary).Date != lastLoginDay.Date)//과거가 아닐떼
        {

            int daysSinceLastRun = (System.DateTime.Today - lastLoginDay).Days;
            if (daysSinceLastRun == 1)
            {
                AddQuestProgress(QuestItems.AttendThreeConsecutiveDays);
            }
            else
            {
                QuestItemProgressValues[(int)QuestItems.AttendThreeConsecutiveDays] = 1f;
                Items[(int)QuestItems.AttendThreeConsecutiveDays].SetProgressBarValue(QuestItemProgressValues[(int)QuestItems.AttendThreeConsecutiveDays], QuestItemMaxValues[(int)QuestItems.AttendThreeConsecutiveDays]);
            }

            AddQuestProgress(QuestItems.FiveDaysAttendance);
            // Dates are stored with DateTime.ToString and read with Parse, both in the invariant
            // culture, so a change of the device's language or region still reads them.
            PlayerPrefs.SetString(LastGameRunDay, System.DateTime.Today.ToString(CultureInfo.InvariantCulture));
        }
        SaveQuestProgress();
    }

    /// <summary>
    /// True only when the daily reward date saved in OnGetReward is today; the default of yesterday
    /// makes it unclaimed on the first run.
    /// </summary>
    public bool CheckAttendance()
    {
        string lastLoginDayText = PlayerPrefs.GetString(QuestItems.DailyAttendance.ToString(), System.DateTime.Today.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        System.DateTime lastLoginDay = System.DateTime.Parse(lastLoginDayText, CultureInfo.InvariantCulture);

        long binary = System.DateTime.Today.ToBinary();
        if (System.DateTime.FromBinary(binary).Date != lastLoginDay.Date)//과거가 아닐떼
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Attendance saves today's date, tiered quests count one more claim and redraw, and every
    /// other quest goes back to 0 so it starts counting again.
    /// </summary>
    void OnGetReward(QuestItems questType)
    {
        if (questType == QuestItems.DailyAttendance)
        {
            PlayerPrefs.SetString(QuestItems.DailyAttendance.ToString(), System.DateTime.Today.ToString(CultureInfo.InvariantCulture));


            QuestItemProgressValues[(int)QuestItems.DailyAttendance] = 1f;
            Items[(int)QuestItems.DailyAttendance].SetProgressReceived();
            IsDailyAttendanceRewardReceived = true;


        }
        else if (questType == QuestItems.HugLevelReach)
        {

            QuestItemProgressValues[(int)questType]++;



            CheckLevelReach();
        }
        else if (questType == QuestItems.NewHeartIslandName)
        {

            QuestItemProgressValues[(int)questType]++;


            CheckNewHeartIsland();
        }
        else
        {
            QuestItemProgressValues[(int)questType] = 0;
            Items[(int)questType].SetProgressBarValue(QuestItemProgressValues[(int)questType], QuestItemMaxValues[(int)questType]);
        }

        CheckUncheckedItem();
        SaveQuestProgress();
    }

    /// <summary>
    /// Turns the alarm on if any quest has reached its goal and is not yet claimed. Attendance uses
    /// its flag, while hug level and heart island rely on a full bar whose item has not ended. The
    /// loop checks a fixed ten entries.
    /// </summary>
    public bool CheckUncheckedItem()
    {
        bool hasUncheckedItem = false;
        for (int i = 0; i < 10; i++)
        {
            if (QuestItemProgressValues[i] >= QuestItemMaxValues[i] && i != (int)QuestItems.NewHeartIslandName)
            {
                if (i == (int)QuestItems.DailyAttendance)
                {
                    if (!IsDailyAttendanceRewardReceived)
                        hasUncheckedItem = true;
                }
                else if (i != (int)QuestItems.HugLevelReach)
                {
                    hasUncheckedItem = true;

                }
                if (hasUncheckedItem) break;
            }
            if (Items[i].ProgressBarImage.value == 1f && Items[i].ProgressEnded == false)
            {
                hasUncheckedItem = true;
                break;
            }
        }

        AlarmImage.gameObject.SetActive(hasUncheckedItem);


        return hasUncheckedItem;
    }

    /// <summary>
    /// Keys are the QuestItems names; attendance is skipped because it is kept as a saved date
    /// instead of a float.
    /// </summary>
    public void LoadQuestProcessData()
    {
        for (int i = 0; i < listItemCount; i++)
        {

            if (i != (int)QuestItems.DailyAttendance)
            {
                QuestItemProgressValues[i] = PlayerPrefs.GetFloat(((QuestItems)i).ToString(), 0f);
            }
        }
    }

    public void SaveQuestProgress()
    {
        for (int i = 0; i < listItemCount; i++)
        {
            if (i != (int)QuestItems.DailyAttendance)
            {
                PlayerPrefs.SetFloat(((QuestItems)i).ToString(), QuestItemProgressValues[i]);
            }
        }
    }

    /// <summary>
    /// Progress stops at the goal; for example, with a goal of 10 a quest at 10 stays at 10. The
    /// heart-island bar is not redrawn here because CheckNewHeartIsland draws it. This method turns
    /// the alarm on but never off.
    /// </summary>
    public void AddQuestProgress(QuestItems questType)
    {
        float nextValue = 0;
        float nextMaxValue = QuestItemMaxValues[(int)questType];

        if (QuestItemProgressValues[(int)questType] < QuestItemMaxValues[(int)questType])
            QuestItemProgressValues[(int)questType]++;

        nextValue = QuestItemProgressValues[(int)questType];

        if (questType != QuestItems.NewHeartIslandName)
        {
            Items[(int)questType].SetProgressBarValue(nextValue, nextMaxValue);
            if (nextValue >= nextMaxValue)
            {
                AlarmImage.gameObject.SetActive(true);
            }
        }


        SaveQuestProgress();
    }
}
