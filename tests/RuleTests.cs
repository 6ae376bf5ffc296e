/*
 * Checks the numeric and save rules that the jobs rest on: upgrade cost and power tables, save
 * round trips, mini-game play refills, big-number formatting, text lookup, weighted random picks,
 * the prime heart's halves and cap, merging at the last level, late list building, following in
 * world space, and quest rewards and attendance. Table checks start Title on a fresh folder and
 * call DataController directly; behaviour checks start Game on a returning save. Cost and
 * next-increase getters read the stored level, so each check sets the level first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using U = UpgradeItemNames;

/// <summary>The rules the jobs rest on, through the real classes as the scene builders make them.</summary>
[Collection("Engine")]
public class RuleTests
{
    /// <summary>
    /// A tenth of a second of frames runs the scene's startup before the instance is read.
    /// </summary>
    static DataController Fresh(string folder = null)
    {
        HostGame.Start(folder ?? TestSave.NewFolder(), "Title");
        HostGame.Wait(0.1f);
        return DataController.Instance;
    }

    /// <summary>
    /// GetUpgradeCost takes no level and reads the stored one, so it is set first; the item stays
    /// at that level for later calls.
    /// </summary>
    static double CostAt(DataController dc, U item, int level)
    {
        dc.UpgradeLevel(item, level);
        return dc.GetUpgradeCost(item);
    }

    [Fact]
    public void UpgradeCostsStepAtTheirBandEdges()
    {
        var dc = Fresh();
        // The HP a level needs, by the builder's sections; past the last one its amount holds.
        Assert.Equal(new[] { 10, 10, 20, 20, 50, 50, 100, 100 }, new[] { 1, 10, 11, 50, 51, 100, 101, 10000 }.Select(dc.GetHPUpgradeReqValue));
        // Hug power: power x the section's HP.
        Assert.Equal(new[] { 10.0, 100, 220, 260 }, new[] { 1, 10, 11, 12 }.Select(l => CostAt(dc, U.HugPowerLevel, l)));
        // Each pair straddles a band edge, so a jump between neighbours, such as 100 at level 7
        // and 150 at level 8, marks where a band starts.
        Assert.Equal(new[] { 40.0, 60, 100, 150, 400, 500 }, new[] { 4, 5, 7, 8, 13, 14 }.Select(l => CostAt(dc, U.HeartMon_MaxCount, l)));
        Assert.Equal(new[] { 5.0, 10, 90, 100, 280, 300 }, new[] { 1, 2, 10, 11, 20, 21 }.Select(l => CostAt(dc, U.Heart_MaxCreateCount, l)));
        // Auto-create costs 300 at both 8 and 9, a flat stretch before 400 at level 10.
        Assert.Equal(new[] { 5.0, 30, 50, 300, 300, 400 }, new[] { 0, 3, 4, 8, 9, 10 }.Select(l => CostAt(dc, U.Heart_AutoCreate, l)));
        Assert.Equal(new[] { 5.0, 100, 120, 300, 350 }, new[] { 0, 10, 11, 20, 21 }.Select(l => CostAt(dc, U.Heart_RapidCreation, l)));
        // Skills: nothing at level 0, the row's gems, -1 past the table.
        Assert.Equal(new[] { 0.0, 10, 30, -1 }, new[] { 0, 1, 3, 4 }.Select(l => CostAt(dc, U.Skill_TabHug, l)));
        // A pet's level costs twice its power x the section's HP.
        dc.UpgradeLevel(U.HeartPetLevel, 11, 1);
        // Pet 1 at level 11 has power 11 and band HP 20 (levels 11 to 50): 11 x 20 x 2 = 440.
        Assert.Equal(11 * 20 * 2.0, dc.GetUpgradeCost(U.HeartPetLevel, 1, 1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PowerStepsAndTheNextIncreaseIsTheNextStep()
    {
        var dc = Fresh();
        // The step from level L to L+1 is 1 for L up to 10, 2 for 11 to 20 and 4 from 21, giving
        // 10, 11, 13 and then 31, 35.
        Assert.Equal(new[] { 1.0, 10, 11, 13, 31, 35 }, new[] { 1, 10, 11, 12, 21, 22 }.Select(l => dc.GetUpgradeItemPower(U.HugPowerLevel, l)));
        foreach (int level in new[] { 1, 10, 11, 20, 21 })
        {
            dc.UpgradeLevel(U.HugPowerLevel, level);
            // At each band edge the next increase must equal the power difference to the next
            // level.
            Assert.Equal(dc.GetUpgradeItemPower(U.HugPowerLevel, level + 1) - dc.GetUpgradeItemPower(U.HugPowerLevel, level), dc.GetNextIncreaseAmount(U.HugPowerLevel));
        }
        // Pets and islands: per-level gains doubling every 10 levels, scaled by the required hug level's band, on top of that hug level's power.
        Assert.Equal(new[] { 1.0, 11, 13 }, new[] { 1, 11, 12 }.Select(l => dc.GetUpgradeItemPower(U.HeartPetLevel, l, 1)));
        // Written as 2 + 11: the island's own part at level 2, plus hug level 11's power of 11
        // from the table above.
        Assert.Equal(2 + 11.0, dc.GetUpgradeItemPower(U.HeartIslandLevel, 2, 11));
        foreach (int level in new[] { 1, 10, 11 })
            foreach (int required in new[] { 1, 11 })
            {
                // The level is stored under 3 and the next increase is read back under the same 3.
                dc.UpgradeLevel(U.HeartIslandLevel, level, 3);
                Assert.Equal(dc.GetUpgradeItemPower(U.HeartIslandLevel, level + 1, required) - dc.GetUpgradeItemPower(U.HeartIslandLevel, level, required),
                    dc.GetNextIncreaseAmount(U.HeartIslandLevel, 3, required));
            }
        // Level 99 has no next step, so the next increase is -1 rather than 0.
        Assert.Equal(-1, dc.GetNextIncreaseAmount(U.HeartPetLevel, 99, 1));
        // Plain items: one step a level from their defaults.
        Assert.Equal(5.0, dc.GetUpgradeItemPower(U.HeartMon_CreateTime, 11), 4);
        // Compared to four decimal places because these powers are fractional.
        Assert.Equal(0.015, dc.GetUpgradeItemPower(U.IncreaseSpecialHeartMonChance, 1), 4);
        // Full-heart time falls by one a level from 30.
        Assert.Equal(new[] { 30.0, 29 }, new[] { 1, 2 }.Select(l => dc.GetUpgradeItemPower(U.HeartMon_FullHeart, l)));
        // Skills: the row's PARAM_1, none at level 0 or past the table.
        Assert.Equal(new[] { 0.0, 10, 20, 0 }, new[] { 0, 1, 3, 4 }.Select(l => { dc.UpgradeLevel(U.Skill_PrimeHeart, l); return dc.GetUpgradeItemPower(U.Skill_PrimeHeart); }));
        // and their next increase is the next level's PARAM_1 less this one's, none at the table's last level.
        foreach (var skill in new[] { U.Skill_TabHug, U.Skill_FreeHug, U.Skill_PrimeHeart })
            Assert.Equal(new[] { 10.0, 5, 5, 0 }, new[] { 0, 1, 2, 3 }.Select(l => { dc.UpgradeLevel(skill, l); return dc.GetNextIncreaseAmount(skill); }));
        // The special heart's next increase is 5 only from level 0; its later levels add nothing.
        Assert.Equal(new[] { 5.0, 0, 0, 0 }, new[] { 0, 1, 2, 3 }.Select(l => { dc.UpgradeLevel(U.Skill_SpecialHeart, l); return dc.GetNextIncreaseAmount(U.Skill_SpecialHeart); }));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SaveAllIsReadBackAndAGapEndsTheHeartList()
    {
        var folder = TestSave.NewFolder();
        var dc = Fresh(folder);
        dc.HealingPower = 1234.5;
        dc.Gem = 42;
        dc.HeartAvailableCount = 3;
        dc.CreatedHeartList = new List<int> { 4, 2, 1 };
        dc.UpgradeLevel(U.HugPowerLevel, 7);
        dc.UpgradeLevel(U.HeartPetLevel, 5, 2);
        dc.SaveAll();
        PlayerPrefs.SetInt(DataController.CreatedHeartListName + "_4", 9); // after a gap at _3
        PlayerPrefs.Save();

        dc = Fresh(folder);
        // The heart list is read only up to its first missing index, so the 9 at _4 is never
        // loaded.
        Assert.Equal((1234.5, 42, 3), (dc.HealingPower, dc.Gem, dc.HeartAvailableCount));
        Assert.Equal(new[] { 4, 2, 1 }, dc.CreatedHeartList);
        // Island 2 was never upgraded and reads back as level 1.
        Assert.Equal((7, 5, 1), (dc.GetUpgradeLevel(U.HugPowerLevel), dc.GetUpgradeLevel(U.HeartPetLevel, 2), dc.GetUpgradeLevel(U.HeartIslandLevel, 2)));

        // A shorter list saved over a longer one reads back as it is.
        dc.CreatedHeartList = new List<int> { 4 };
        // Reading back one entry shows the _1 and _2 keys left by the longer list don't carry
        // over.
        dc.SaveAll();
        Assert.Equal(new[] { 4 }, Fresh(folder).CreatedHeartList);
    }

    [Fact]
    public void MiniGamePlaysComeBackWholeAndAreCapped()
    {
        var dc = Fresh();
        // A fresh save starts with 3 plays for game 1.
        Assert.Equal(3, DataController.GetMiniGamePlayCount(1));
        dc.MiniGamePlay(1);
        dc.MiniGamePlay(1);
        Assert.Equal(1, DataController.GetMiniGamePlayCount(1));
        HostGame.Wait(2f);
        // Two used plays at 300 s each make 600 s to wait; after 2 s, 597 to 599 remain.
        Assert.InRange(DataController.GetMinigameRemainTime(1), 597, 599);
        Assert.Equal(1, DataController.GetMiniGamePlayCount(1)); // a play comes back only when its 300 s are whole
        // With one play left, five more spend it; the count stays at 0 and the wait reads exactly
        // 900, three plays' worth, though 2 s had already passed.
        for (int i = 0; i < 5; i++) dc.MiniGamePlay(1);
        Assert.Equal((900, 0), (DataController.GetMinigameRemainTime(1), DataController.GetMiniGamePlayCount(1)));
        // Each game keeps its own count, so game 2 is still full.
        Assert.Equal(3, DataController.GetMiniGamePlayCount(2));
    }

    [Fact]
    public void BigNumbersTakeAUnitLetterEachThousandAndDoubleItPastZ()
    {
        Assert.Equal("999", BigNumber.NumberFormat(999));
        Assert.Equal("999.5", BigNumber.NumberFormat(999.5, 1));
        // Each factor of 1000 takes the next letter: 1e3 is A, 1e6 B, 1e9 C, so Z is 1e78, then
        // 1e81 doubles to AA and 1e84 to BB.
        Assert.Equal(new[] { "1.0A", "1.5A", "2.5B", "1.0C", "2.5Z", "2.5AA", "2.5BB" },
            new[] { 1000, 1500, 2.5e6, 1e9, 2.5e78, 2.5e81, 2.5e84 }.Select(n => BigNumber.NumberFormat(n, 3)));
    }

    [Fact]
    public void TextsReplaceEachParamAndFallBackToTheIdAndTheDeviceLanguage()
    {
        // Each placeholder takes the argument of its number, repeats included; one with no
        // argument stays as it is.
        Assert.Equal("3 of 5, 3", TranslateTextData.ReplaceParam("|%PARAM_1%| of |%PARAM_2%|, |%PARAM_1%|", "3", "5"));
        Assert.Equal("x |%PARAM_2%|", TranslateTextData.ReplaceParam("|%PARAM_1%| |%PARAM_2%|", "x"));
        // The device language is used when no LANGUAGE pref is saved; it is set back to English in
        // finally so later tests read English texts.
        Application.Internal_SystemLanguage = SystemLanguage.Korean;
        try
        {
            Fresh(); // no LANGUAGE saved: the device's language
            var texts = TextDataManager.Instance;
            // The lowercase id finds the same text that UI_TEXT_LAST_HEART names elsewhere, so ids
            // are matched without regard to case.
            Assert.Equal("마지막 단계의 하트예요.", texts.GetText("ui_text_last_heart"));
            // An unknown id comes back as the id itself, lowercased.
            Assert.Equal("missing_id", texts.GetText(new TranslateTextData("Missing_ID", "1")));
            Assert.Equal("", texts.GetText(new TranslateTextData("", new string[0])));
        }
        finally { Application.Internal_SystemLanguage = SystemLanguage.English; }
    }

    [Fact]
    public void ChooseStaysWithinTheLimit()
    {
        // A fixed seed makes the 300 draws repeatable.
        Random.InitState(12);
        // The second argument bounds the index: with weight 100 on index 2 and a limit of 2, only
        // 0 and 1 come out.
        var picks = Enumerable.Range(0, 300).Select(_ => GameUtility.RandomChance.Choose(new float[] { 1, 1, 100 }, 2)).ToList();
        Assert.Equal(new[] { 0, 1 }, picks.Distinct().OrderBy(i => i));
        // Zero weights are never chosen.
        Assert.Equal(2, GameUtility.RandomChance.Choose(new float[] { 0, 0, 1 }));
        // A limit of 9 over two weights still picks the only weighted index.
        Assert.Equal(1, GameUtility.RandomChance.Choose(new float[] { 0, 1 }, 9));
    }

    /// <summary>A returning player's save with these prefs, then the Game scene's first frames.</summary>
    static string Game(Action write = null, string folder = null)
    {
        folder = folder ?? TestSave.Returning(write);
        HostGame.Start(folder, "Game");
        // Only 0.2 s of waiting, so checks see the scene's first frames rather than the end of the
        // intro.
        HostGame.Wait(0.2f);
        return folder;
    }

    [Fact]
    public void PrimeHeartKeepsItsHalvesAndTakesHeartsOnlyUnderTheCap()
    {
        // Saved state 1 loads as the left half filled.
        var folder = Game(() => PlayerPrefs.SetInt(PrimeHeart.HugMonHeartStateName, 1));
        var prime = Object.FindObjectOfType<PrimeHeart>();
        var dc = DataController.Instance;
        Assert.Equal((true, false), (prime.HeartLeftFilled, prime.HeartRightFilled));
        // With only the left half filled, a right half, a full heart or a gem fits.
        Assert.Equal(new[] { false, false, true, true, true }, new[] { HeartState.Empty, HeartState.HalfLeft, HeartState.HalfRight, HeartState.Full, HeartState.Gem }.Select(prime.CanGetHeart));
        prime.AddHeart(HeartState.HalfRight);
        // The right half completes a heart: both halves clear and the available count rises to 1.
        Assert.Equal((false, false, 1), (prime.HeartLeftFilled, prime.HeartRightFilled, dc.HeartAvailableCount));
        prime.AddHeart(HeartState.HalfRight);
        prime.SaveHugMonHeartState();
        // A lone right half saves as 2; with 1 for the left alone and 3 for both, as after the
        // restart below.
        Assert.Equal(2, prime.LoadHugMonHeartState());

        // A count that does not fit under the cap adds nothing; once full only gems are taken.
        int cap = (int)dc.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxCreateCount);
        // With 1 heart and cap c, adding c would pass the cap and adds nothing; c - 1 reaches it
        // exactly.
        prime.AddHeart(cap);
        Assert.Equal(1, dc.HeartAvailableCount);
        prime.AddHeart(cap - 1);
        Assert.Equal((cap, true), (dc.HeartAvailableCount, prime.IsFull));
        Assert.Equal(new[] { false, false, false, true }, new[] { HeartState.HalfLeft, HeartState.HalfRight, HeartState.Full, HeartState.Gem }.Select(prime.CanGetHeart));
        // At the cap a full heart is refused and the count stays.
        prime.AddHeart(HeartState.Full);
        Assert.Equal(cap, dc.HeartAvailableCount);
        prime.SaveHugMonHeartState();
        PlayerPrefs.Save();

        Game(folder: folder);
        prime = Object.FindObjectOfType<PrimeHeart>();
        Assert.Equal(3, prime.LoadHugMonHeartState());
        Assert.Equal((true, true, true), (prime.HeartLeftFilled, prime.HeartRightFilled, prime.IsFull));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MergingAtTheLastLevelShowsTheToastAndKeepsBothHearts()
    {
        // Every index up to MaxHeartLevel is written so the list has no gap; only index 29 holds
        // hearts, two of them.
        Game(() => { for (int i = 0; i < HeartObject.MaxHeartLevel; i++) PlayerPrefs.SetInt(DataController.CreatedHeartListName + "_" + i, i == 29 ? 2 : 0); });
        // 3.3 s carries the scene past its intro before entering the prime heart.
        HostGame.Wait(3.3f);
        LobbyJobsTests.IntoPrimeHeart();
        var hearts = Object.FindObjectsOfType<HeartObject>();
        Assert.Equal(new[] { 29, 29 }, hearts.Select(h => h.HeartLevel));
        var a = Camera.main.WorldToScreenPoint(hearts[0].transform.position);
        var b = Camera.main.WorldToScreenPoint(hearts[1].transform.position);
        Input.SetMouse(a, true); Engine.Step();
        // Drags from the first heart to the second over six frames with the button held, then
        // releases on the second.
        for (int i = 1; i <= 6; i++) { Input.SetMouse(Vector3.Lerp(a, b, i / 6f), true); Engine.Step(); }
        Input.SetMouse(b, false); Engine.Step();

        // Both hearts are at the last level, so the merge is refused with the last-heart toast and
        // the saved count of 2 stays.
        Assert.Contains(TextDataManager.Instance.GetText("UI_TEXT_LAST_HEART"), HostGame.Screenshot());
        Assert.Equal(new[] { 29, 29 }, Object.FindObjectsOfType<HeartObject>().Select(h => h.HeartLevel));
        Assert.Equal(2, DataController.Instance.CreatedHeartList[29]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AListViewStartedBeforeItsDataBuildsOnALaterCall()
    {
        Game();
        var pets = HeartPetDataManager.Instance;
        var builtView = GameUI.Instance.PanelArea.GetComponentInChildren<HeartPetListView>(true);
        // The data is marked as not loaded, so the new view's Start finds nothing to build.
        pets.IsDataInited = false;
        var view = B.Add<HeartPetListView>("LatePetList");
        view.grid = B.Add<UnityEngine.UI.VerticalLayoutGroup>("LatePetGrid", view.transform);
        // The view is made by hand, taking its prefab and manager from the scene's own pet list.
        view.ListItemPrefab = builtView.ListItemPrefab;
        view.petManager = builtView.petManager;
        HostGame.Wait(0.1f); // its Start finds no data
        Assert.Equal(0, view.grid.transform.childCount);
        pets.IsDataInited = true;
        // Called again once the data is marked ready, it builds one item for each data row.
        view.InitializeList();
        Assert.Equal(pets.dataCount, view.grid.transform.childCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ScreenToWorldFollowsItsTargetOnACanvasInTheWorld()
    {
        Game();
        var target = B.Obj("Target").At(3f, 2f);
        var follower = B.Add<ScreenToWorld>("Follower");
        follower.canvas = B.Add<Canvas>("WorldCanvas");
        follower.canvas.renderMode = RenderMode.WorldSpace;
        follower.TargetCamera = Camera.main;
        follower.worldObject = target;
        follower.Always = true;
        // The target moves after setup; with Always set, the follower lands on its new world
        // position.
        target.At(-4f, 1f);
        HostGame.Wait(0.1f);
        Assert.Equal(new Vector3(-4f, 1f, 0), follower.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void QuestIslandRewardsStepAndAttendanceCountsDays()
    {
        Game();
        var q = QuestManager.Instance;
        // The new-island reward reads 5 at 0 claimed and then rises by 5 with each claim from 5 to
        // 7.
        Assert.Equal(new[] { 5, 10, 15, 20 }, new[] { 0, 5, 6, 7 }.Select(claimed =>
        {
            q.QuestItemProgressValues[(int)QuestItems.NewHeartIslandName] = claimed;
            q.CheckNewHeartIsland();
            return q.QuestRewardGemValues[(int)QuestItems.NewHeartIslandName];
        }));

        // Consecutive days and days attended, after a run on the same day, the next day and after a gap.
        (float, float) Days() => (q.QuestItemProgressValues[(int)QuestItems.AttendThreeConsecutiveDays], q.QuestItemProgressValues[(int)QuestItems.FiveDaysAttendance]);
        // A first run counts day 1 for both.
        Assert.Equal((1f, 1f), Days());
        q.CheckLastGameRunDay();
        // A second run on the same day changes nothing.
        Assert.Equal((1f, 1f), Days());
        PlayerPrefs.SetString(QuestManager.LastGameRunDay, DateTime.Today.AddDays(-1).ToString());
        q.CheckLastGameRunDay();
        // Yesterday's run raises both counts.
        Assert.Equal((2f, 2f), Days());
        PlayerPrefs.SetString(QuestManager.LastGameRunDay, DateTime.Today.AddDays(-3).ToString());
        q.CheckLastGameRunDay();
        // After a three-day gap the consecutive count resets to 1 while days attended still rise.
        Assert.Equal((1f, 3f), Days());
        // The daily reward counts as taken only on the day it was taken.
        Assert.False(q.CheckAttendance());
        // The daily reward counts as taken only when the saved day is today.
        PlayerPrefs.SetString(QuestItems.DailyAttendance.ToString(), DateTime.Today.ToString());
        Assert.True(q.CheckAttendance());
        // A day saved under one language and region still reads under another.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // With the saved day deleted, the run under Korean formats raises both counts and saves
        // today; under German formats the next run must read that as today and add nothing, ending
        // at (2, 4).
        try
        {
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
            PlayerPrefs.DeleteKey(QuestManager.LastGameRunDay);
            q.CheckLastGameRunDay();
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            q.CheckLastGameRunDay();
            Assert.Equal((2f, 4f), Days());
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Empty(Engine.Exceptions);
    }
}
