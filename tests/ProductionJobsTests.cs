/*
 * Drives the Game scene end to end for four production jobs: hug-power upgrades, island HP, pets
 * and auto-created hearts. Each test writes a returning player's save with a few prefs through
 * TestSave, starts Game on it through HostGame and waits past the intro. It then opens lobby
 * panels by their button index and clicks, taps or waits in game time. Results are read from
 * DataController, HPGenerator and screenshot text, and every test ends by requiring
 * Engine.Exceptions to be empty, so any logged exception fails it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ProductionJobsTests
{
    /// <summary>A returning player's save (tutorial seen) with these prefs, then the Game scene past its intro.</summary>
    static string StartGame(Action seed = null, string folder = null)
    {
        // A given folder reuses an earlier save, as a restart does; otherwise a fresh returning
        // save is written with seed's prefs.
        folder = folder ?? TestSave.Returning(seed);
        HostGame.Start(folder, "Game");
        // Five seconds of game time carry the scene past its intro before the test acts.
        HostGame.Wait(5f);
        return folder;
    }

    /// <summary>Opens a panel of GameUI.PanelArea with the lobby's menu button of its place.</summary>
    static void Open(string panel)
    {
        var area = GameUI.Instance.PanelArea.transform;
        // The button index is the panel's position among PanelArea's children, so the PanelButtonN
        // names must follow that order; First throws if no child has the name.
        int index = Enumerable.Range(0, area.childCount).First(i => area.GetChild(i).name == panel);
        // A panel that is already active is left alone, so Open can be called again for a panel
        // that is open.
        if (!area.GetChild(index).gameObject.activeSelf) HostGame.Run("click PanelButton" + index);
    }

    /// <summary>
    /// GameObject.Find finds only active objects, so an absent or hidden path gives null and this
    /// call throws.
    /// </summary>
    static Button ButtonOf(string path) { return GameObject.Find(path).GetComponentInChildren<Button>(); }

    [Fact]
    public void Job6_HugPowerUpgradeTakesItsCostAndRaisesThePowerElseAToast()
    {
        // HealingPower is saved as a string; 15 HP pays the 5 for max create count and then
        // exactly the 10 for hug level, as the steps below trace.
        StartGame(() => PlayerPrefs.SetString(DataController.HealingPowerName, "15"));
        var data = DataController.Instance;
        Open("SkillUpgradePanel");
        // Free Hug starts locked while the hug level is below 2.
        Assert.False(ButtonOf("Upgrade_Skill_FreeHug").interactable);
        Open("UpgradePanel");
        var screen = HostGame.Screenshot();
        Assert.Contains("Upgrade_HugPowerLevel/UpgradeCostText: 10", screen);
        Assert.Contains("Upgrade_Heart_MaxEvolutionCount/UpgradeCostText: 5", screen); // level 0 costs what level 1 does

        // Max create count at level 0 costs 5, so HP falls from 15 to 10, exactly the hug
        // upgrade's cost.
        HostGame.Run("click Upgrade_Heart_MaxCreateCount");
        Assert.Equal(1, data.GetUpgradeLevel(UpgradeItemNames.Heart_MaxCreateCount));
        Assert.Equal(10, data.HealingPower);

        HostGame.Run("click Upgrade_HugPowerLevel");
        // The shown cost is the current power times the band's HP: level 1 was 1 x 10 = 10, level
        // 2 is 2 x 10 = 20.
        Assert.Equal(2, data.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel));
        Assert.Equal(2, data.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel));
        Assert.Equal(0, data.HealingPower);
        Assert.Contains("Upgrade_HugPowerLevel/UpgradeCostText: 20", HostGame.Screenshot());

        // With 0 HP against a cost of 20 the click changes neither level nor HP and shows the
        // not-enough-HP toast instead.
        HostGame.Run("click Upgrade_HugPowerLevel");
        Assert.Equal(2, data.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel));
        Assert.Equal(0, data.HealingPower);
        Assert.Contains(TextDataManager.Instance.GetText("UI_TEXT_NOT_ENOUGH_HP"), HostGame.Screenshot());

        // The hug-level lock of Free Hug (hug level 2) is now open.
        Open("SkillUpgradePanel");
        Assert.True(ButtonOf("Upgrade_Skill_FreeHug").interactable);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job7_AnIslandIsBoughtProducesItsHPAndATapCollectsIt()
    {
        // Seeds the first two entries of the created-heart list, which is read back from
        // consecutive indexed keys.
        StartGame(() => { PlayerPrefs.SetInt(DataController.CreatedHeartListName + "_0", 0); PlayerPrefs.SetInt(DataController.CreatedHeartListName + "_1", 1); });
        var data = DataController.Instance;
        Open("HeartIslandPanel");
        var grid = GameObject.Find("HeartIslandGrid").transform;
        // The grid holds one item for each island data row, and the second island starts locked.
        Assert.Equal(HeartIslandDataManager.Instance.dataCount, grid.childCount);
        Assert.False(grid.GetChild(1).GetComponentInChildren<Button>().interactable);

        // The buy asks through the yes/no dialog, and no island exists until it is confirmed.
        HostGame.Run("click HeartIslandGrid");
        Assert.True(GameUI.Instance.yesnoDialog.gameObject.activeInHierarchy);
        Assert.Null(GameObject.Find("HeartIsland(Clone)"));
        HostGame.Run("click YesNoDialog/YesButton");
        Assert.NotNull(GameObject.Find("HeartIsland(Clone)"));
        // Confirming spawns the island and saves unlock level 1 under the name plus index 1.
        Assert.Equal(1, PlayerPrefs.GetInt(HeartIslandData.UnlockLevelName + 1));

        var generator = HPGenerator.Instance.GetHIGenerator(1);
        // The island's HP is ready at 30 seconds: not after 29, but by 30.5, holding 30 HP.
        HostGame.Wait(29f);
        Assert.False(generator.HPGenerated);
        HostGame.Wait(1.5f);
        Assert.True(generator.HPGenerated);
        Assert.Equal(30, generator.GeneratedHPAmount);

        double before = data.HealingPower;
        // A tap moves the whole held amount into HealingPower and clears the ready flag for the
        // next cycle.
        HostGame.Tap("HeartIsland(Clone)");
        Assert.Equal(before + 30, data.HealingPower);
        Assert.False(generator.HPGenerated);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job8_APetBoughtAtItsHugLevelWandersAndAddsHPEachSecond()
    {
        // Hug level 3 is saved directly under its key, so the pet below is bought at hug level 3.
        var folder = StartGame(() => PlayerPrefs.SetInt("HugPowerLevel", 3));
        var data = DataController.Instance;
        Open("HeartPetPanel");
        var grid = GameObject.Find("HeartPetGrid").transform;
        Assert.False(grid.GetChild(1).GetComponentInChildren<Button>().interactable);
        Assert.Contains("LockPanel/UnlockLevelText", HostGame.Screenshot());
        // No HP comes in each second before a pet is owned.
        Assert.Equal(0, HPGenerator.Instance.HPPerSecond);

        // Buying the first pet spawns it under HeartPets and adds 1 HP per second, which the HUD
        // text shows.
        HostGame.Run("click HeartPetGrid");
        var pet = GameObject.Find("HeartPets").GetComponentInChildren<HeartPet>();
        Assert.NotNull(pet);
        Assert.Equal(1, HPGenerator.Instance.HPPerSecond);
        Assert.Equal("1", GameUI.Instance.HpPerSecText.text);
        Assert.False(grid.GetChild(0).GetComponent<HeartPetListItem>().UnlockLevelText.gameObject.activeInHierarchy);
        var levelUpCost = grid.GetChild(0).GetComponentInChildren<UpgradeButton>().UpgradeCost; // as after a restart, bought at hug level 3

        double before = data.HealingPower;
        HostGame.Wait(3f);
        // Three seconds at 1 HP a second; the range allows for a tick landing on either side of
        // the window.
        Assert.InRange(data.HealingPower - before, 2, 4);

        var animator = pet.GetComponent<Animator>();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        float x = pet.transform.position.x;
        // Steps frame by frame, at most 400 frames, until the animator leaves Idle for Move.
        for (int i = 0; i < 400 && !animator.GetCurrentAnimatorStateInfo(0).IsName("Move"); i++) Engine.Step();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Move"));
        HostGame.Wait(1f);
        Assert.NotEqual(x, pet.transform.position.x);
        Assert.Empty(Engine.Exceptions);

        // Prefs are saved before the restart on the same folder, which must show 1 HP a second
        // again and the same level-up cost as before.
        PlayerPrefs.Save();
        StartGame(folder: folder);
        Assert.Contains("HugPowerBar/HpPerSecText: 1", HostGame.Screenshot());
        Open("HeartPetPanel");
        Assert.Equal(levelUpCost, GameObject.Find("HeartPetGrid").transform.GetChild(0).GetComponentInChildren<UpgradeButton>().UpgradeCost);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job9_AutoCreateBringsAFullHeartToThePrimeHeartWhenItsTimeRunsOut()
    {
        // 5 HP pays exactly for the first auto-create level, leaving 0.
        StartGame(() => PlayerPrefs.SetString(DataController.HealingPowerName, "5"));
        var data = DataController.Instance;
        Open("UpgradePanel");
        HostGame.Run("click Upgrade_Heart_AutoCreate");
        Assert.Equal(1, data.GetUpgradeLevel(UpgradeItemNames.Heart_AutoCreate));
        Assert.Equal(0, data.HealingPower);
        // Buying it turns heart generation on in HPGenerator.
        Assert.True(HPGenerator.Instance.UseGenerateHeart);

        int hearts = data.HeartAvailableCount;
        var bar = GameObject.Find("Upgrade_Heart_AutoCreate").GetComponent<ListItemProgressBar>();
        // After 10 s of a 180 s countdown the bar reads 170/180, about 0.94, and its text starts
        // with 17.
        HostGame.Wait(10f);
        Assert.InRange(bar.ProgressBarImage.value, 0.9f, 0.96f);
        Assert.StartsWith("17", bar.ProgressBarText.text);
        HPGenerator.Instance.PauseGenerateHeart = true; // paused, the countdown holds
        HostGame.Wait(5f);
        Assert.InRange(bar.ProgressBarImage.value, 0.9f, 0.96f);
        HPGenerator.Instance.PauseGenerateHeart = false;
        // 169 s more makes 179 counted, the paused 5 not among them, so no heart yet; 2 s more
        // passes 180 and one heart is added.
        HostGame.Wait(169f);
        Assert.Equal(hearts, data.HeartAvailableCount);
        HostGame.Wait(2f);
        Assert.Equal(hearts + 1, data.HeartAvailableCount);
        Assert.Empty(Engine.Exceptions);
    }
}
