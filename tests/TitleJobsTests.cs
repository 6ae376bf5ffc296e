/*
 * Boots from LoadingScene on a fresh save: the bar fills and Title opens within two seconds. A
 * dialog click starts the intro, after which the touch prompt and main theme appear, and a tap
 * opens Game outside test mode. Scene reads the active scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class TitleJobsTests
{
    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    [Fact]
    public void Job1_BootFillsTheBarOpensTitleAndATapAfterTheIntroOpensGame()
    {
        HostGame.Start(TestSave.NewFolder(), "LoadingScene");
        var bar = GameObject.Find("progressBar").GetComponent<UnityEngine.UI.Image>();
        HostGame.Wait(0.2f);
        Assert.Equal("LoadingScene", Scene);
        Assert.True(bar.fillAmount > 0f);
        HostGame.Wait(2f);
        Assert.Equal("Title", Scene);

        HostGame.Run("click TestDialog 1");
        // Right after the click the intro is still running, so the prompt isn't shown yet.
        Assert.DoesNotContain("Touch to start", HostGame.Screenshot());
        HostGame.Wait(3f);
        Assert.Contains("TouchToStartText: Touch to start", HostGame.Screenshot());
        Assert.True(AudioManager.Instance.IsCurrentPlayingBGM(BGM.MainTheme));

        HostGame.Wait(1f);
        HostGame.Tap();
        HostGame.Wait(3f);
        Assert.Equal("Game", Scene);
        Assert.False(DataController.Instance.IsTestMode);
        Assert.Empty(Engine.Exceptions);
    }
}
