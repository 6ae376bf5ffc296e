/*
 * Plays the Game scene through HostGame the way a player would, with drags, taps, button clicks
 * and key presses, and checks the effects on DataController, the saved prefs, the scene objects
 * and the lines the screenshot lists. Each test opens a save with Enter, which starts the scene,
 * seeds Random with 7 and lets it settle, then closes the first-start tutorial and gift notice
 * unless told not to. Hug drags the player onto the next wandering monster, Charges hugs until
 * enough charges exist, and IntoPrimeHeart and OutOfPrimeHeart move between the lobby and the
 * heart combine menu; the job tests are built from these steps. The restart checks call
 * PlayerPrefs.Save and reopen the same folder, so the next Enter reads what was written.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LobbyJobsTests
{
    static DataController Data { get { return DataController.Instance; } }
    /// <summary>
    /// This is looked up fresh on each use, because each Enter loads a new scene with new objects.
    /// </summary>
    static Transform Mons { get { return GameObject.Find("HeartMons").transform; } }
    static bool Active(string path) { return GameObject.Find(path) != null; }
    static int HeartsMade { get { return Data.CreatedHeartList.Sum(); } }

    /// <summary>Opens Game on that save; on a first start closes the tutorial and the gift notice.</summary>
    static string Enter(string folder = null, bool closeTutorial = true)
    {
        // When no folder is given, a new save folder is made for this run.
        folder = folder ?? TestSave.NewFolder();
        HostGame.Start(folder, "Game");
        // Seeding after Start and before the wait makes the random choices taken while the scene
        // settles come out the same in each run.
        Random.InitState(7);
        HostGame.Wait(3.5f);
        // Checking for TutorialPanel first keeps this from clicking buttons that are not there
        // when the save has already seen the tutorial.
        if (closeTutorial && Active("TutorialPanel"))
        {
            HostGame.Run("click TutorialPanel/QuitButton");
            HostGame.Run("click NoticeDialog/YesButton");
        }
        return folder;
    }

    /// <summary>Presses at a world point, moves to another object (as it moves) and releases: a finger's drag.</summary>
    static void DragTo(Vector3 from, Transform to)
    {
        // The press lasts one step. Six moves then go toward the target's current screen point at
        // i/6 of the way (1/6, 2/6 and so on up to 1), and the release lands where the target is
        // at that moment, so a moving monster is followed.
        var a = Camera.main.WorldToScreenPoint(from);
        Input.SetMouse(a, true); Engine.Step();
        for (int i = 1; i <= 6; i++) { Input.SetMouse(Vector3.Lerp(a, Camera.main.WorldToScreenPoint(to.position), i / 6f), true); Engine.Step(); }
        Input.SetMouse(Camera.main.WorldToScreenPoint(to.position), false); Engine.Step();
    }

    static HeartMonster NextMonster()
    {
        // This makes up to 40 tries, half a second apart, which is 20 seconds of game time,
        // looking for a monster that is not already being hugged; if none is found the test fails.
        for (int i = 0; i < 40; i++)
        {
            var m = Mons.GetComponentsInChildren<HeartMonster>().FirstOrDefault(h => h.currentState != HeartMonster.MonsterState.Hugging);
            if (m) return m;
            HostGame.Wait(0.5f);
        }
        throw new System.Exception("no monster born");
    }

    static HeartState Hug()
    {
        var m = NextMonster();
        // The heart is read before the drag because the hugged monster leaves HeartMons; the
        // 1.2-second wait lets the hug finish.
        var heart = m.heart;
        DragTo(GameObject.Find("Player").transform.position, m.transform);
        HostGame.Wait(1.2f);
        return heart;
    }

    static void Charges(int n)
    {
        // This makes at most 16 hugs. Two halves make one charge, so going from 0 to 4 charges
        // takes 8 half hugs, and the assert fails unless the count ends at exactly n.
        for (int i = 0; i < 16 && Data.HeartAvailableCount < n; i++) Hug();
        Assert.Equal(n, Data.HeartAvailableCount);
    }

    /// <summary>A double tap on the prime heart, then its way-in cinematic: the combine menu with the heart creator shows.</summary>
    internal static void IntoPrimeHeart()
    {
        // Two taps in a row make the double tap; the 3-second wait covers the way-in cinematic
        // before the heart creator is checked.
        HostGame.Tap("PrimeHeart");
        HostGame.Tap("PrimeHeart");
        HostGame.Wait(3f);
        Assert.True(Active("UIHeartCombineMenu/HeartCreator"));
    }

    internal static void OutOfPrimeHeart()
    {
        HostGame.Run("click UIHeartCombineMenu/QuitButton");
        HostGame.Wait(3f);
    }

    [Fact]
    public void Job2_MonstersAreBornOnTheTimerWithAlternatingHalves()
    {
        Enter();
        int before = Mons.childCount;
        HostGame.Wait(6f);
        // Exactly one monster is added under HeartMons within those 6 seconds.
        Assert.Equal(before + 1, Mons.childCount);
        HostGame.Wait(6f);
        var hearts = Mons.GetComponentsInChildren<HeartMonster>().Select(m => m.heart).ToArray();
        // The first two births carry the left half and then the right half.
        Assert.Equal(new[] { HeartState.HalfLeft, HeartState.HalfRight }, hearts);
        // The monster list is saved as one pref joined by '|', with one entry per living monster,
        // so there are two entries here.
        Assert.Equal(2, PlayerPrefs.GetString(PrimeHeart.HeartMonListName).Split('|').Length);
        Assert.False(Active("NoHeartMonProductionIcon"));
        HostGame.Wait(60f);
        Assert.Equal(10, Mons.childCount);
        // Each wanderer's accessory faces the way its body does, mirrored by flipX alone.
        Assert.All(Mons.GetComponentsInChildren<HeartMonster>(), m => Assert.Equal((m.GetComponent<SpriteRenderer>().flipX, 1f), (m.AccesoriesSR.flipX, m.AccesoriesSR.transform.localScale.x)));
        Assert.Empty(Engine.Exceptions);

        // One kind shown, and the next birth but one is the 30th: a hugged half's monster comes back with the full heart on it.
        Enter(TestSave.Returning(() => { for (int i = 1; i < 5; i++) PlayerPrefs.SetInt(DataController.HeartMonVisibleSettingName + i, 0); PlayerPrefs.SetInt(PrimeHeart.FullHeartMonOrderName, 28); }));
        Assert.Equal(HeartState.HalfLeft, Hug());
        var full = NextMonster();
        Assert.Equal(HeartState.Full, full.heart);
        // The full heart must also be shown: the sprite is the one HeartSprites holds at the Full
        // index.
        Assert.Equal(full.HeartSprites[(int)HeartState.Full], full.HeartSpriteRenderer.sprite);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job3_DraggingThePlayerOntoAMonsterHugsItAndTwoHalvesMakeACharge()
    {
        Enter();
        var prime = GameObject.Find("PrimeHeart").GetComponent<PrimeHeart>();
        Assert.Equal(HeartState.HalfLeft, NextMonster().heart);
        // The first hug as a player at the start program would: by the positions that the screen shows.
        var screen = HostGame.Screenshot();
        // At pulls a line such as "Player (x, y)" from the screenshot and gives "x,y". The path is
        // a regex, so "HeartMons/[^/ ]+" matches whichever monster is listed first.
        string At(string path) { var m = Regex.Match(screen, "^" + path + @" \((\S+), (\S+)\)$", RegexOptions.Multiline); return m.Groups[1].Value + "," + m.Groups[2].Value; }
        HostGame.Run("drag " + At("Player") + " " + At("HeartMons/[^/ ]+"));
        HostGame.Wait(1.2f);
        // One hugged half adds 1 to HealingPower, fills the prime heart's left side and removes
        // the monster.
        Assert.Equal(1, Data.HealingPower);
        Assert.True(prime.HeartLeftFilled);
        Assert.Equal(0, Mons.childCount);
        Assert.Equal(HeartState.HalfRight, Hug());
        Assert.Equal(2, Data.HealingPower);
        // The second half completes one charge and empties both sides again.
        Assert.Equal(1, Data.HeartAvailableCount);
        Assert.False(prime.HeartLeftFilled || prime.HeartRightFilled);

        // Full at 4 charges; entering shows them on the creator's bar; one spent inside, the way out leaves full.
        Charges(4);
        Assert.True(Active("PrimeHeart/HeartFull"));
        IntoPrimeHeart();
        // The bar reads the charges over the 4 that fill it.
        Assert.Contains("HugHeartText: 4 / 4", HostGame.Screenshot());
        HostGame.Run("click CreateButton");
        OutOfPrimeHeart();
        Assert.False(Active("PrimeHeart/HeartFull"));
        // After leaving, a hug adds only a half and not a charge, so the count stays at the 3 left
        // after one was spent.
        Assert.Contains(Hug(), new[] { HeartState.HalfLeft, HeartState.HalfRight });
        Assert.Equal(3, Data.HeartAvailableCount);
        Assert.Empty(Engine.Exceptions);

        // A gem monster is still hugged while the prime heart is full, and gives 5 gems.
        Enter(TestSave.Returning(() => { PlayerPrefs.SetInt(DataController.HeartAvailableCountName, 4); PlayerPrefs.SetString(PrimeHeart.HeartMonListName, "0#4"); }));
        int gems = Data.Gem;
        Assert.Equal(HeartState.Gem, Hug());
        Assert.Equal(gems + 5, Data.Gem);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job4_TheCreateButtonSpendsAChargeForAHeart()
    {
        Enter();
        Charges(1);
        IntoPrimeHeart();
        HostGame.Run("click CreateButton");
        HostGame.Wait(1f);
        Assert.Equal(0, Data.HeartAvailableCount);
        // CreatedHeartList counts hearts by level, with index 0 as the first level: [1] is one
        // first-level heart, and after the merge in Job5 it reads [0, 1].
        Assert.Equal(new[] { 1 }, Data.CreatedHeartList);
        Assert.Single(Object.FindObjectsOfType<HeartObject>());
        // With no charge left, a second click makes no heart.
        HostGame.Run("click CreateButton");
        HostGame.Wait(1f);
        Assert.Single(Object.FindObjectsOfType<HeartObject>());
        Assert.Contains("HugHeartText: 0 / 4", HostGame.Screenshot());
        OutOfPrimeHeart();
        // Leaving the menu removes the hearts from the scene; they stay counted, and Job23 shows
        // one coming back inside after a restart.
        Assert.Empty(Object.FindObjectsOfType<HeartObject>());

        Charges(4);
        IntoPrimeHeart();
        // Entering again shows the heart made earlier, so three clicks fill the 4 places and spend
        // 3 of the 4 charges; the fourth click is refused with the no-space toast and leaves 1
        // charge.
        for (int i = 0; i < 4; i++) { HostGame.Run("click CreateButton"); HostGame.Wait(1.1f); }
        Assert.Equal(4, Object.FindObjectsOfType<HeartObject>().Length);
        Assert.Equal(1, Data.HeartAvailableCount);
        Assert.Contains("ToastDialog/message: " + TextDataManager.Instance.GetText("Toast_NoMoreHeartSpace"), HostGame.Screenshot());
        HostGame.Wait(4f);
        // The toast closes by itself within the 4-second wait.
        Assert.False(Active("ToastDialog"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job5_DraggingAHeartOntoItsTwinMakesTheNextLevelAndOpensThePopup()
    {
        Enter();
        Charges(2);
        IntoPrimeHeart();
        HostGame.Run("click CreateButton");
        HostGame.Wait(1.1f);
        HostGame.Run("click CreateButton");
        HostGame.Wait(1.5f);
        var hearts = Object.FindObjectsOfType<HeartObject>();
        Assert.Equal(2, hearts.Length);
        // Dragging one first-level heart onto its twin leaves one heart of level 1, and the counts
        // go from [2] to [0, 1].
        DragTo(hearts[0].transform.position, hearts[1].transform);
        HostGame.Wait(0.1f);
        var left = Object.FindObjectsOfType<HeartObject>();
        Assert.Single(left);
        Assert.Equal(1, left[0].HeartLevel);
        Assert.Equal(new[] { 0, 1 }, Data.CreatedHeartList);
        Assert.True(Active("NewHeartPopup"));
        // The popup's title must be filled in for the new level.
        Assert.NotEqual("", GameObject.Find("NewHeartPopup/TitleText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job16_ATappedLetterOpensItsBalloonWithTheEmotionText()
    {
        // The saved letter id 1 puts the letter in the scene. The leading '/' makes
        // GameObject.Find look only at objects at the root.
        Enter(TestSave.With(() => PlayerPrefs.SetInt(HealingTalkLetter.HealingLetterIDName, 1)));
        Assert.True(Active("/HealingTalkLetter"));
        Assert.False(Active("TextBallon"));
        HostGame.Tap("/HealingTalkLetter");
        Assert.Contains("TextBallon/message: " + EmotionTextDataManager.Instance.GetTextData(1).GetText(), HostGame.Screenshot());
        // After the tap, the saved id is -1 in place of 1; 2.5 seconds later the letter is gone.
        Assert.Equal(-1, PlayerPrefs.GetInt(HealingTalkLetter.HealingLetterIDName));
        HostGame.Wait(2.5f);
        Assert.False(Active("/HealingTalkLetter"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job20_ADoubleTapOnThePrimeHeartGoesInAndItsQuitComesOut()
    {
        Enter();
        var drag = GameObject.Find("Player").GetComponent<DragableObject>();
        IntoPrimeHeart();
        // While the player is inside, the player cannot be dragged, the heart puzzle music plays
        // and the lobby panel is hidden; coming out restores all three.
        Assert.False(drag.IsDragable);
        Assert.True(AudioManager.Instance.IsCurrentPlayingBGM(BGM.HeartPuzzle));
        Assert.False(Active("LobbyPanel"));
        OutOfPrimeHeart();
        Assert.True(drag.IsDragable);
        Assert.True(AudioManager.Instance.IsCurrentPlayingBGM(BGM.MainTheme));
        Assert.False(Active("UIHeartCombineMenu"));
        Assert.True(Active("LobbyPanel"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job21_TheFirstEntryShowsTheTutorialWithTimeFrozenAndGives50GemsOnce()
    {
        var folder = Enter(closeTutorial: false);
        // The tutorial stops time by holding timeScale at 0 until it is closed.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("TutorialPanel/Pages/Page0"));
        HostGame.Run("click TutorialPanel/NextButton");
        Assert.True(Active("TutorialPanel/Pages/Page1"));
        HostGame.Run("click TutorialPanel/PrevButton");
        // From page 1 the first Prev goes to page 0, and the second wraps round to page 2.
        HostGame.Run("click TutorialPanel/PrevButton");
        Assert.True(Active("TutorialPanel/Pages/Page2"));
        var tutorial = Object.FindObjectOfType<TutorialManager>();
        HostGame.Run("click TutorialPanel/QuitButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("TutorialPanel"));
        Assert.True(Active("NoticeDialog"));
        // The gift notice offers only Yes: no NoticeDialog/No line appears in the screenshot.
        Assert.DoesNotContain("NoticeDialog/No", HostGame.Screenshot());
        HostGame.Run("click NoticeDialog/YesButton");
        Assert.Equal(50, Data.Gem);
        // Shown again, the tutorial starts over at its first page.
        tutorial.Show();
        HostGame.Run("click TutorialPanel/NextButton");
        Assert.Equal((false, true), (Active("TutorialPanel/Pages/Page0"), Active("TutorialPanel/Pages/Page1")));
        HostGame.Run("click TutorialPanel/QuitButton");
        // A dialog's answer may ask the next question on the same dialog.
        var dialog = GameUI.Instance.yesnoDialog;
        bool second = false;
        // The Yes callback shows the same dialog again, so it is still open after the first Yes;
        // the second Yes runs the inner callback and then closes it.
        dialog.Show(() => dialog.Show(() => second = true));
        HostGame.Run("click YesNoDialog/YesButton");
        Assert.True(Active("YesNoDialog"));
        HostGame.Run("click YesNoDialog/YesButton");
        Assert.Equal((true, false), (second, Active("YesNoDialog")));
        Assert.Empty(Engine.Exceptions);

        // Saving writes the prefs to the folder, so the reopened save shows no tutorial, keeps
        // time running and has exactly 50 gems, which means the gift was not given twice.
        PlayerPrefs.Save();
        Enter(folder, closeTutorial: false);
        Assert.False(Active("TutorialPanel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(50, Data.Gem);
    }

    [Fact]
    public void Job22_TheLobbyShowsBigNumbersTogglesMenusAndAsksToQuit()
    {
        // HealingPower is stored as the text "1499"; one half hug makes it 1500, which the lobby
        // shows as 1.5A.
        Enter(TestSave.With(() => PlayerPrefs.SetString(DataController.HealingPowerName, "1499")));
        Hug();
        Assert.Equal(1500, Data.HealingPower);
        var screen = HostGame.Screenshot();
        Assert.Contains("HealingPowerText: 1.5A", screen);
        Assert.Contains("GemCountText: 50", screen);

        var panel = GameObject.Find("PanelArea").transform.GetChild(0).gameObject;
        // PanelButton0 toggles the first child of PanelArea: open, closed, then open again.
        HostGame.Run("click PanelButton0");
        Assert.True(panel.activeSelf);
        HostGame.Run("click PanelButton0");
        Assert.False(panel.activeSelf);
        HostGame.Run("click PanelButton0");
        // Escape first closes an open panel without asking to quit. With nothing open it shows the
        // quit panel, and the next Escape closes that panel.
        HostGame.Run("key Escape");
        Assert.False(panel.activeSelf);
        Assert.False(Active("QuitMessagePanel"));
        HostGame.Run("key Escape");
        Assert.True(Active("QuitMessagePanel"));
        HostGame.Run("key Escape");
        Assert.False(Active("QuitMessagePanel"));
        HostGame.Run("click ConfigButton");
        // With the config panel open, Escape only closes that panel.
        HostGame.Run("key Escape");
        Assert.False(Active("ConfigPanel"));
        Assert.False(Active("QuitMessagePanel"));

        // Admire mode hides the bottom bar; ending it brings back both the bar and the admire
        // button.
        HostGame.Run("click AdmireModeButton");
        Assert.False(Active("LobbyBottomBar"));
        HostGame.Run("click EndAdmireModeButton");
        Assert.True(Active("LobbyBottomBar"));
        Assert.True(Active("AdmireModeButton"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job23_ProgressComesBackAfterARestart()
    {
        var folder = Enter();
        Charges(2);
        IntoPrimeHeart();
        HostGame.Run("click CreateButton");
        HostGame.Wait(1.5f);
        OutOfPrimeHeart();
        while (Mons.childCount == 0) HostGame.Wait(1f);
        // These values are taken once at least one monster exists; the restart must bring back the
        // same HealingPower and no fewer monsters.
        double hp = Data.HealingPower;
        int mons = Mons.childCount;
        PlayerPrefs.Save();

        Enter(folder);
        Assert.Equal(hp, Data.HealingPower);
        Assert.Equal(50, Data.Gem);
        // Two charges were made and one was spent, so 1 remains, and the created heart is still
        // counted and is shown again inside.
        Assert.Equal(1, Data.HeartAvailableCount);
        Assert.Equal(new[] { 1 }, Data.CreatedHeartList);
        Assert.True(Mons.childCount >= mons);
        IntoPrimeHeart();
        Assert.Single(Object.FindObjectsOfType<HeartObject>());
        Assert.Empty(Engine.Exceptions);
    }
}
