/*
 * Sets up the loading and title scenes, plus the game-wide managers that every scene builder calls
 * first. EnsureManagers creates each missing manager through Manager, which names it after its
 * type and marks it to survive scene loads, so a manager made by an earlier scene is reused rather
 * than duplicated. Canvas and MainCamera are shared helpers for other scene builders. BuildTitle
 * wires a quit panel, a test-mode dialog and two camera cinematics to TitleManager.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The LoadingScene and Title scenes, and the game-wide managers every scene finds.</summary>
public static class TitleScenes
{
    /// <summary>Makes each game-wide manager that is missing, kept across scenes; the data managers come before DataController.</summary>
    public static void EnsureManagers()
    {
        // Each check looks for a live instance first, so calling this from every scene builder
        // still leaves one of each.
        if (!Object.FindObjectOfType<TextDataManager>()) Manager<TextDataManager>().filePath = "Data/TextData";
        if (!Object.FindObjectOfType<EmotionTextDataManager>()) Manager<EmotionTextDataManager>().filePath = "Data/EmotionTextData";
        if (!Object.FindObjectOfType<HeartIslandDataManager>()) Manager<HeartIslandDataManager>().filePath = "Data/HeartIslandData";
        if (!Object.FindObjectOfType<HeartPetDataManager>()) Manager<HeartPetDataManager>().filePath = "Data/HeartPetData";
        if (!Object.FindObjectOfType<SkillDataManager>()) Manager<SkillDataManager>().filePath = "Data/SkillData";
        if (!Object.FindObjectOfType<SpriteData>()) Manager<SpriteData>();
        // Four level sections cover 1 to 9999 with no gaps. A level of 30 falls in 11 to 50 and
        // gets an Amount of 20.
        if (!Object.FindObjectOfType<DataController>())
            Manager<DataController>().hpUpgradeReqValues = new[]
            {
                new HPUpgradeRequireAmount { SectionStartLevel = 1, SectionEndLevel = 10, Amount = 10 },
                new HPUpgradeRequireAmount { SectionStartLevel = 11, SectionEndLevel = 50, Amount = 20 },
                new HPUpgradeRequireAmount { SectionStartLevel = 51, SectionEndLevel = 100, Amount = 50 },
                new HPUpgradeRequireAmount { SectionStartLevel = 101, SectionEndLevel = 9999, Amount = 100 },
            };
        if (!Object.FindObjectOfType<AudioManager>())
        {
            var audio = Manager<AudioManager>();
            audio.mixer = audio.gameObject.AddComponent<MixLevels>();
            audio.mixer.masterMixer = new AudioMixer { name = "MasterMixer" };
            audio.audioSnapShots = new[] { new AudioMixerSnapshot { name = "Normal" }, new AudioMixerSnapshot { name = "IntroHighPass" } };
            audio.BGM_Root = B.Obj("BGM_Root", audio.transform);
            // One AudioSource per BGM value from 0 up to MAX, each named after its value; the loop
            // assumes the values run consecutively from 0. The SFX loop below does the same.
            for (var bgm = (BGM)0; bgm < BGM.MAX; bgm++) B.Add<AudioSource>(bgm.ToString(), audio.BGM_Root);
            audio.SFX_Root = B.Obj("SFX_Root", audio.transform);
            for (var sfx = (SFX)0; sfx < SFX.MAX; sfx++) B.Add<AudioSource>(sfx.ToString(), audio.SFX_Root);
        }
        // InAppPurchaser is added only when the ads manager is newly made, and it goes on that
        // manager's object.
        if (!Object.FindObjectOfType<UnityADSManager>()) Manager<UnityADSManager>().gameObject.AddComponent<InAppPurchaser>();
    }

    /// <summary>
    /// The Singleton&lt;T&gt; constraint supplies UseDontDestroyOnLoad. The object's name is the
    /// type name, for example DataController.
    /// </summary>
    static T Manager<T>() where T : Singleton<T>
    {
        var m = B.Add<T>(typeof(T).Name);
        m.UseDontDestroyOnLoad = true;
        return m;
    }

    public static Canvas Canvas(string name = "Canvas")
    {
        var canvas = B.Add<Canvas>(name);
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // Each call also adds its own EventSystem object.
        B.Add<EventSystem>("EventSystem");
        return canvas;
    }

    public static Camera MainCamera()
    {
        var cam = B.Add<Camera>("Main Camera").At(0, 0);
        // A z of -10 overrides the z left by At and puts the camera in front of sprites at z = 0.
        // The tag lets Camera.main find it.
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    public static void BuildLoading()
    {
        EnsureManagers();
        MainCamera();
        var canvas = Canvas();
        var loading = B.Add<LoadingSceneManager>("LoadingSceneManager", canvas.transform);
        B.Fill(loading.gameObject);
    }

    public static void BuildTitle()
    {
        EnsureManagers();
        var cam = MainCamera();
        var canvas = Canvas();
        var title = B.Add<TitleManager>("TitleManager");
        title.TouchToStartText = B.Text("TouchToStartText", canvas.transform, "Touch to start");
        // The text starts hidden; when the intro cinematic finishes, it calls
        // TitleAnimation.StartTextShow.
        title.TouchToStartText.gameObject.SetActive(false);
        title.QuitMessagePanel = B.Obj("QuitMessagePanel", canvas.transform).Inactive();
        B.Button("QuitButton", title.QuitMessagePanel.transform, title.QuitGame);
        // Cancel only hides the quit panel, while Quit calls TitleManager.QuitGame.
        B.Button("CancelButton", title.QuitMessagePanel.transform, () => title.QuitMessagePanel.SetActive(false));
        title.TitleAnim = B.Add<Animator>("TitleAnimation", canvas.transform);
        var anim = title.TitleAnim.gameObject.AddComponent<TitleAnimation>();

        title.TestDialogShow = true;
        title.TestDialog = B.Add<YesNoDialog>("TestDialog", canvas.transform);
        title.TestDialog.DialogGameObject = title.TestDialog.gameObject;
        title.TestDialog.TitleText = B.Text("TitleText", title.TestDialog.transform, "Test mode");
        title.TestDialog.ContentText = B.Text("ContentText", title.TestDialog.transform, "Start in test mode?");
        // OKText and NoText are the label children of the Yes and No buttons, both named Text.
        title.TestDialog.OKText = B.Text("Text", B.Button("YesButton", title.TestDialog.transform, title.TestDialog.OnYesClick).transform, "Yes");
        title.TestDialog.NoText = B.Text("Text", B.Button("NoButton", title.TestDialog.transform, title.TestDialog.OnNoClick).transform, "No");

        var intro = cam.gameObject.AddComponent<ProCamera2DCinematics>();
        intro.OnCinematicStarted.AddListener(title.PlayBGM);
        intro.OnCinematicFinished.AddListener(anim.StartTextShow);
        // A second cinematics component goes on the same camera. The array keeps intro first and
        // start second, and only the end of start calls CinematicEnded.
        var start = cam.gameObject.AddComponent<ProCamera2DCinematics>();
        start.OnCinematicFinished.AddListener(title.CinematicEnded);
        title.cinematics = new[] { intro, start };
        B.Fill(title.gameObject);
    }
}
