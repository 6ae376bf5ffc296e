/*
 * Drives the Game scene's menus end to end on a hosted engine. Each test builds a save with chosen
 * prefs through Enter, starts a scene, and then uses HostGame clicks, taps and waits. It checks
 * the results in DataController values, PlayerPrefs and the screen text. Open works out a panel's
 * position among the PanelArea children and clicks the PanelButton with that number, so button
 * numbers must follow the child order. The tests belong to the "Engine" collection, so xUnit never
 * runs them in parallel with each other. Every test ends by asserting that Engine.Exceptions
 * stayed empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class MenuJobsTests
{
    /// <summary>
    /// This re-reads the singleton on every access, so after HostGame.Start restarts a scene it
    /// gives whichever instance is current then.
    /// </summary>
    static DataController Data { get { return DataController.Instance; } }
    /// <summary>
    /// Unity returns null when no live object of that type exists, so callers pick types that have
    /// one instance in the scene.
    /// </summary>
    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    /// <summary>
    /// GameObject.Find skips inactive objects and reads a slash as a hierarchy path, so a hidden or
    /// missing button throws NullReferenceException here.
    /// </summary>
    static Button ButtonAt(string path) { return GameObject.Find(path).GetComponent<Button>(); }

    /// <summary>A save past its first start with these prefs, opened in Game (or Title) and played past the intro.</summary>
    static string Enter(System.Action write = null, string scene = "Game")
    {
        // The folder is returned so that a test can restart the same save later, as Job10 does.
        var folder = TestSave.Returning(write);
        HostGame.Start(folder, scene);
        // Seeding after the scene starts makes later spawns and random rolls repeat from run to
        // run.
        Random.InitState(11);
        // Game gets four seconds to pass its intro, while Title gets only a tick because Job24
        // carries on from the title's own dialog.
        HostGame.Wait(scene == "Game" ? 4f : 0.1f);
        return folder;
    }

    /// <summary>Opens a menu panel through the lobby's panel button that toggles it.</summary>
    static void Open(string panel)
    {
        var area = GameUI.Instance.PanelArea.transform;
        // First throws InvalidOperationException when no child has this name, so a misspelt panel
        // fails here rather than clicking the wrong button.
        var index = Enumerable.Range(0, area.childCount).First(i => area.GetChild(i).name == panel);
        // For example, a panel that is the third child (index 2) is opened with "click
        // PanelButton2".
        HostGame.Run("click PanelButton" + index);
        // Unity's implicit bool on GameObject is true only for a live object, so this fails when
        // the panel stayed inactive.
        Assert.True(GameObject.Find(panel));
    }

    [Fact]
    public void Job10_EachSkillDoesItsWorkThenCoolsDownUntilRefill()
    {
        // TabHug is not in this list, so it can only be opened by the free upgrade below.
        var folder = Enter(() => { foreach (var s in new[] { "Skill_FreeHug", "Skill_Refill", "Skill_PrimeHeart" }) PlayerPrefs.SetInt(s, 1); });
        var tapHug = Find<SkillTabHug>();
        HostGame.Run("click SkillTabHug");
        Assert.False(tapHug.IsSkillActivated); // locked
        Open("SkillUpgradePanel");
        HostGame.Run("click Upgrade_Skill_TabHug"); // level 0 to 1 costs nothing
        HostGame.Run("click SkillTabHug");
        Assert.True(tapHug.IsSkillActivated);
        Assert.True(GameObject.Find("TapHugScreenLocker"));
        var hp = Data.HealingPower;
        HostGame.Tap("TapHealingTextPosition");
        // Precision 6 compares after rounding to six decimals, which absorbs floating error from
        // adding 0.1.
        Assert.Equal(hp + 0.1, Data.HealingPower, 6);

        hp = Data.HealingPower;
        HostGame.Run("click SkillSpecialHeart");
        HostGame.Wait(5.5f);
        Assert.False(Find<SkillSpecialHeart>().IsSkillActivated);
        Assert.Equal(hp + 10, Data.HealingPower, 6); // hug power 1 x 10, paid at the end

        hp = Data.HealingPower;
        HostGame.Run("click SkillPrimeHeart");
        HostGame.Wait(3.1f);
        // At 2 a second, 3.1 s gives about 6.2, and the bounds of 4 and 8 leave room for frame
        // timing.
        Assert.InRange(Data.HealingPower - hp, 4, 8); // 2 a second
        // By now about 16 s (5.5 + 3.1 + 7.5) have passed since TabHug started, so it must have
        // ended and begun its cooldown.
        HostGame.Wait(7.5f);
        Assert.False(tapHug.IsSkillActivated);
        Assert.False(GameObject.Find("TapHugScreenLocker"));
        Assert.True(tapHug.IsInCoolTime());
        HostGame.Run("click SkillTabHug");
        Assert.False(tapHug.IsSkillActivated);
        // The remaining cooldown is kept in PlayerPrefs under the prefix plus the skill's name.
        var coolTime = PlayerPrefs.GetFloat(SkillButton.SkillCoolTimeName + "Skill_TabHug");
        Assert.True(coolTime > 250f);
        LobbyJobsTests.IntoPrimeHeart(); // the cooldown counts on inside and after
        LobbyJobsTests.OutOfPrimeHeart();
        HostGame.Wait(2f);
        // Entering, leaving and the 2 s wait are expected to take about 8 s, so a read of 280 must
        // now be between 271 and 273.
        Assert.InRange(PlayerPrefs.GetFloat(SkillButton.SkillCoolTimeName + "Skill_TabHug"), coolTime - 9f, coolTime - 7f);

        hp = Data.HealingPower;
        HostGame.Run("click SkillFreeHug");
        HostGame.Wait(9f);
        Assert.True(Find<SkillFeeHug>().IsSkillActivated);
        Assert.True(Data.HealingPower > hp); // the character flew to monsters and hugged them
        Assert.True(ButtonAt("SkillRefill").interactable);
        HostGame.Run("click SkillRefill");
        // Refill clears the cooldown of every target skill at once and also stops the running
        // FreeHug.
        Assert.All(Find<SkillRefill>().TargetSkills, s => Assert.False(s.IsInCoolTime()));
        Assert.False(Find<SkillFeeHug>().IsSkillActivated);
        HostGame.Wait(0.5f);
        Assert.True(Find<SkillRefill>().IsInCoolTime()); // its own cooldown now
        HostGame.Run("click SkillTabHug");
        Assert.True(tapHug.IsSkillActivated);
        Assert.Empty(Engine.Exceptions);

        // PlayerPrefs.Save writes the prefs out before the restart, so the new session reads the
        // active skill and the cooldowns.
        PlayerPrefs.Save(); // the running skill and the cooldown come back after a restart
        HostGame.Start(folder, "Game");
        HostGame.Wait(4f);
        Assert.True(Find<SkillTabHug>().IsSkillActivated);
        Assert.True(Find<SkillRefill>().IsInCoolTime());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job11_HugsAdvanceQuestsAndRewardsPayAndReset()
    {
        // Starting one short of 200 lets a single hug complete the quest.
        Enter(() => PlayerPrefs.SetFloat("Hug200Count", 199f));
        var quests = Find<QuestManager>();
        var mons = GameObject.Find("HeartMons").transform;
        // This polls for up to 20 s (40 × 0.5) until a monster appears under HeartMons.
        for (int i = 0; i < 40 && mons.GetComponentsInChildren<HeartMonster>().Length == 0; i++) HostGame.Wait(0.5f);
        var mon = mons.GetComponentInChildren<HeartMonster>();
        var from = Camera.main.WorldToScreenPoint(GameObject.Find("Player").transform.position);
        Input.SetMouse(from, true); Engine.Step();
        // The drag goes from the player to the monster in six steps, one frame each; i = 3 puts
        // the pointer halfway.
        for (int i = 1; i <= 6; i++) { Input.SetMouse(Vector3.Lerp(from, Camera.main.WorldToScreenPoint(mon.transform.position), i / 6f), true); Engine.Step(); }
        Input.SetMouse(Camera.main.WorldToScreenPoint(mon.transform.position), false); Engine.Step();
        HostGame.Wait(1.2f);
        Assert.Equal(200f, quests.QuestItemProgressValues[(int)QuestItems.Hug200Count]);
        Assert.Equal(1f, quests.QuestItemProgressValues[(int)QuestItems.Hug500Count]);
        Assert.True(quests.AlarmImage.gameObject.activeSelf);

        Open("QuestPanel");
        var gem = Data.Gem;
        // Claiming pays 5 gems and resets that quest's counter to zero, which the panel shows as
        // "0 / 200".
        HostGame.Run("click QuestPanel 1"); // the first quest's reward
        Assert.Equal(gem + 5, Data.Gem);
        Assert.Equal(0f, quests.QuestItemProgressValues[(int)QuestItems.Hug200Count]);
        Assert.Contains("0 / 200", HostGame.Screenshot());

        gem = Data.Gem;
        HostGame.Run("click QuestPanel 7"); // daily attendance
        // The second click pays nothing, because attendance is recorded as today's date string and
        // pays once a day.
        HostGame.Run("click QuestPanel 7");
        Assert.Equal(gem + 5, Data.Gem);
        Assert.Equal(System.DateTime.Today.ToString(), PlayerPrefs.GetString("DailyAttendance"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job12_GiftsPayThenCoolDown()
    {
        // Healing power is stored as a string pref.
        Enter(() => PlayerPrefs.SetString(DataController.HealingPowerName, "10"));
        Open("ShopPanel");
        // Screenshot text lists each element as "path: text", so a missing line means the element
        // is hidden.
        Assert.Contains("AdGift/LockedText: Hug level 2+", HostGame.Screenshot());
        Assert.False(ButtonAt("AdGift/RewardButton").interactable);
        Open("UpgradePanel");
        HostGame.Run("click Upgrade_HugPowerLevel"); // hug level 2 unlocks the ad gift
        Open("ShopPanel");
        Assert.DoesNotContain("AdGift/LockedText", HostGame.Screenshot());
        HostGame.Run("click FreeGift");
        Assert.Equal(10, Data.Gem);
        Assert.False(ButtonAt("FreeGift/RewardButton").interactable);
        HostGame.Wait(1.1f);
        // One second into a 3600 s cooldown the label shows 59:59 and the pref holds 3599.
        Assert.Equal("59:59", GameObject.Find("FreeGift/RewardButton/RewardGetText").GetComponent<Text>().text);
        Assert.Equal(3599, PlayerPrefs.GetInt(GiftListItem.coolTimeName + "FreeGift"));

        // A skipped ad, or no ads service, pays nothing and leaves the gift to claim.
        try
        {
            // These test hooks force the ad outcome; the finally block restores a finished result
            // and an initialized service so that later steps and tests see normal ads.
            UnityEngine.Advertisements.Advertisement.TestResult = UnityEngine.Advertisements.ShowResult.Skipped;
            HostGame.Run("click AdGift");
            HostGame.Wait(0.3f);
            // Comparing tuples checks all three values at once: a skipped ad adds no gems, keeps
            // the button usable and leaves AdWatchCount at 0.
            Assert.Equal((10, true, 0f), (Data.Gem, ButtonAt("AdGift/RewardButton").interactable, QuestManager.Instance.QuestItemProgressValues[(int)QuestItems.AdWatchCount]));
            UnityEngine.Advertisements.Advertisement.TestInitialized = false;
            HostGame.Run("click AdGift");
            Assert.Equal((10, true), (Data.Gem, ButtonAt("AdGift/RewardButton").interactable));
        }
        finally
        {
            UnityEngine.Advertisements.Advertisement.TestResult = UnityEngine.Advertisements.ShowResult.Finished;
            UnityEngine.Advertisements.Advertisement.TestInitialized = true;
        }
        HostGame.Run("click AdGift");
        Assert.Equal(10, Data.Gem);
        HostGame.Wait(0.3f);
        // The ad pays 20 gems after a short delay, not at the click, taking 10 to 30, and then
        // starts a 30-minute cooldown.
        Assert.Equal(30, Data.Gem);
        Assert.Contains("AdGift/RewardButton/RewardGetText: 30:00", HostGame.Screenshot());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job13_ShopPacksAdItemAndMoneyItem()
    {
        Enter();
        // The testing tool appears only in test mode, as Job24 shows.
        Assert.False(GameObject.Find("TestingTool")); // not in test mode
        Open("ShopPanel");
        HostGame.Run("click ItemTab");
        var hp = Data.HealingPower;
        HostGame.Run("click HPPack");
        // The pack pays ten times the current hug power upgrade cost; here that is 100, so the
        // cost is 10.
        Assert.Equal(hp + Data.GetUpgradeCost(UpgradeItemNames.HugPowerLevel) * 10, Data.HealingPower);
        Assert.Equal(100d, Data.HealingPower - hp);

        HostGame.Run("click AdItem");
        HostGame.Wait(0.3f);
        Assert.Equal(5, Data.Gem);
        Assert.False(ButtonAt("AdItem/PurchaseButton").interactable);
        // "29:5" matches any seconds value from 29:50 to 29:59, because the exact second depends
        // on frame timing.
        Assert.Contains("AdItem/PurchaseButton/CostText: 29:5", HostGame.Screenshot());

        HostGame.Run("click MoneyItem");
        HostGame.Wait(0.3f);
        // The money item leaves the gem count where the ad item put it.
        Assert.Equal(5, Data.Gem);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job14_SkinsBuyWithGemsAndApply()
    {
        Enter(() => PlayerPrefs.SetInt(DataController.GemCountName, 150));
        Open("SkinPanel");
        HostGame.Run("click Skin2");
        // Skin2 cannot be afforded with 150 gems, so only the toast appears and no gems are taken.
        Assert.Equal(TextDataManager.Instance.GetText("UI_TEXT_NOT_ENOUGH_GEM"), GameUI.Instance.toastDialog.message.text);
        Assert.Equal(150, Data.Gem);

        var hp = Data.HealingPower;
        HostGame.Run("click Skin1");
        HostGame.Run("click YesNoDialog/YesButton");
        // Confirming Skin1 takes 100 gems (150 to 50) and adds its healing bonus.
        Assert.Equal(50, Data.Gem);
        Assert.Equal(hp + 10, Data.HealingPower); // hug power 1 x bonus 10
        Assert.Equal(3, PlayerPrefs.GetInt(DataController.SkinBuyDataName));

        // Clicking a skin that is already owned applies it and saves its id as current.
        HostGame.Run("click Skin1");
        Assert.Equal(1, Data.CurrentSkinID);
        Assert.Equal(1, PlayerPrefs.GetInt(DataController.CurrentSkinIDName));
        var controller = GameObject.Find("Player").GetComponent<Animator>().runtimeAnimatorController;
        Assert.NotNull(controller);
        // Assert.Same compares references, so the player's animator must use the exact controller
        // asset loaded from Resources.
        Assert.Same(Resources.Load("HugMonAni/HugMonType1"), controller);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job15_SettingsMuteHideMonstersAndSwitchLanguage()
    {
        Enter(() => PlayerPrefs.SetString("LANGUAGE", "KR"));
        HostGame.Run("click ConfigButton");
        // -80 is the mixer level for silence, and it is also saved to prefs.
        HostGame.Run("click SwitchBGM 1");
        Assert.Equal(-80f, AudioManager.Instance.mixer.GetBGMLevel());
        Assert.Equal(-80f, PlayerPrefs.GetFloat(AudioManager.BGMVolumeName));

        // Clicking all five filters turns off every kind of monster production.
        for (int i = 0; i < 5; i++) HostGame.Run("click HeartMonFilter" + i);
        Assert.True(GameObject.Find("ConfigPanel/NoHeartMonProductionIcon"));
        var mons = GameObject.Find("HeartMons").transform;
        var born = mons.GetComponentsInChildren<HeartMonster>().Length;
        HostGame.Wait(13f);
        // Over 13 s no new monster is born, so the count stays the same.
        Assert.Equal(born, mons.GetComponentsInChildren<HeartMonster>().Length);

        Open("QuestPanel");
        Assert.Contains("허그 200번 하기", HostGame.Screenshot());
        HostGame.Run("click ENButton");
        HostGame.Run("click ConfirmDialog/YesButton");
        // Confirming the language reloads the scene, which is why the test waits and then checks
        // for Game again.
        HostGame.Wait(2f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("EN", PlayerPrefs.GetString("LANGUAGE"));
        Open("QuestPanel");
        Assert.Contains("Hug 200 times", HostGame.Screenshot());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job19_TrainingPanelPlaysAndChargesByAd()
    {
        // With 900 s still to wait, game 1 starts with no plays left.
        Enter(() => PlayerPrefs.SetInt(DataController.Minigame_RemainTimeName + "1", 900));
        Open("TrainingPanel");
        Assert.Equal(0, DataController.GetMiniGamePlayCount(1));
        Assert.False(ButtonAt("HitHugTraining/PlayButton").interactable);
        HostGame.Run("click HitHugTraining/ChargeByAdButton");
        HostGame.Wait(0.3f);
        // One ad fills all three plays, hides the charge button and fills the three hearts.
        Assert.Equal(3, DataController.GetMiniGamePlayCount(1));
        Assert.True(ButtonAt("HitHugTraining/PlayButton").interactable);
        Assert.False(GameObject.Find("HitHugTraining/ChargeByAdButton"));
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(1f, GameObject.Find("HitHugTraining/MiniGameLife/Heart" + i + "/Fill").GetComponent<Image>().fillAmount));

        HostGame.Run("click HitHugTraining/PlayButton");
        HostGame.Wait(1f);
        Assert.Equal("HitHug", SceneManager.GetActiveScene().name);
        Assert.Equal(2, DataController.GetMiniGamePlayCount(1));
        // Starting a play spends one (3 to 2) and restarts the timer near 300 s.
        Assert.InRange(DataController.GetMinigameRemainTime(1), 295, 300);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job24_TestModeShowsTheTestToolsThatAddHealingPowerAndGems()
    {
        Enter(null, "Title");
        HostGame.Run("click TestDialog/YesButton");
        Assert.True(Data.IsTestMode);
        HostGame.Wait(4f);
        HostGame.Tap();
        // This polls for up to 10 s for the tap on the title to load Game.
        for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != "Game"; i++) HostGame.Wait(0.5f);
        HostGame.Wait(4f);
        Assert.True(GameObject.Find("TestModeUI/TestingTool"));
        HostGame.Run("click AddHPButton");
        HostGame.Run("click AddGemButton");
        // Each button was clicked once, giving 1000 healing power and 100 gems.
        Assert.Equal(1000d, Data.HealingPower);
        Assert.Equal(100, Data.Gem);
        LobbyJobsTests.IntoPrimeHeart();
        HostGame.Run("click NextHeartButton");
        // Inside the prime heart, the next-heart button makes heart 1 and exactly one HeartObject.
        Assert.Equal(new[] { 1 }, Data.CreatedHeartList);
        Assert.Single(Object.FindObjectsOfType<HeartObject>());
        Assert.Empty(Engine.Exceptions);
    }
}
