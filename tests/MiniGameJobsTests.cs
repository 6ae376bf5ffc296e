/*
 * Plays the HitHug and SpeedHug mini-game scenes by key, click and tap, each on a fresh save
 * folder. The tests check scores, rewards, best records and play counts, and then that each return
 * path reaches Game. HitHugRoundUntilOver presses the correct side for each combo and then one
 * wrong key. Walking and PlayFrame act as a watching player in SpeedHug: they look for moving pool
 * creatures near a hug zone and press that zone's key. The class shares the "Engine" collection
 * with the menu tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 17, 18 and 25: the two keyboard mini-games and the way back to the lobby.</summary>
[Collection("Engine")]
public class MiniGameJobsTests
{
    static DataController Data { get { return DataController.Instance; } }

    static void HitHugRoundUntilOver(HitHugPlayerController player, int combos)
    {
        // Hug the side the bottom block faces, then the other side.
        for (int i = 0; i < combos; i++) HostGame.Run(player.HitTarget.data.SeeingLeft ? "key A" : "key Space");
        // The opposite key misses and ends the round, so a count of 0 in Job25 ends it at once.
        HostGame.Run(player.HitTarget.data.SeeingLeft ? "key Space" : "key A");
    }

    [Fact]
    public void Job17_HitHug_CombosPayHugPowerTimesScore()
    {
        HostGame.Start(TestSave.NewFolder(), "HitHug");
        HostGame.Run("wait 0.5");
        var player = Object.FindObjectOfType<HitHugPlayerController>();
        // Hug power is read before the round, because the reward is the score times this value.
        var hugPower = Data.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel);
        var before = Data.HealingPower;
        Assert.Equal(2, DataController.GetMiniGamePlayCount(1));

        HitHugRoundUntilOver(player, 12);
        Assert.Equal(12, player.currentScore);
        Assert.Equal("12Combo!", player.CurrentScoreText.text);
        Assert.Equal(12 * hugPower, player.RewardAmount);
        Assert.False(player.IsPlaying);
        // The round ends at the miss, but the result panel appears only after a delay.
        Assert.DoesNotContain("ResultPanel", HostGame.Screenshot());

        HostGame.Run("wait 2");
        var screen = HostGame.Screenshot();
        Assert.Contains("ResultPanel/RewardText: Reward +" + BigNumber.NumberFormat(12 * hugPower), screen);
        Assert.Equal(before + 12 * hugPower, Data.HealingPower);
        Assert.Equal(12, PlayerPrefs.GetInt(HitHugPlayerController.BestRecordName, 0));
        // Finishing a round does not spend a play; the Retry below does (2 to 1).
        Assert.Equal(2, DataController.GetMiniGamePlayCount(1));

        // Retry starts a new round: another play, the best record shown, a weaker round keeps it.
        HostGame.Run("click ResultPanel/RetryButton");
        HostGame.Run("wait 0.5");
        player = Object.FindObjectOfType<HitHugPlayerController>();
        Assert.Equal("12", player.BestRecordText.text);
        Assert.Equal(1, DataController.GetMiniGamePlayCount(1));
        HitHugRoundUntilOver(player, 3);
        HostGame.Run("wait 2");
        Assert.Equal(12, PlayerPrefs.GetInt(HitHugPlayerController.BestRecordName, 0));
        // Both rounds are paid, 12 + 3 = 15 combos, while the best record stays at 12.
        Assert.Equal(before + 15 * hugPower, Data.HealingPower);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job17_HitHug_EmptyHpEndsRound()
    {
        HostGame.Start(TestSave.NewFolder(), "HitHug");
        var player = Object.FindObjectOfType<HitHugPlayerController>();
        HostGame.Run("wait 9.5");
        Assert.True(player.IsPlaying);
        // With no input, HP runs out somewhere between 9.5 s and 12.5 s.
        HostGame.Run("wait 3");
        Assert.False(player.IsPlaying);
        Assert.Contains("ResultPanel/RewardText: Reward +0", HostGame.Screenshot());
        Assert.Empty(Engine.Exceptions);
    }

    static MovingHeartMon[] Walking(SpeedHugPlayerController player, int zone, float within)
    {
        // Only active pooled creatures that are still moving and within the given x distance of
        // the zone count.
        return MonsterPool.Instance.GetActiveObjects().Select(o => o.GetComponent<MovingHeartMon>())
            .Where(m => m.gameObject.activeSelf && m.state == MovingHeartMon.State.Moving
                && Mathf.Abs(m.transform.position.x - player.HugZonePosition[zone].position.x) < within).ToArray();
    }

    /// <summary>One frame of a player watching the screen: hugs a walking creature that is in a hug zone, else waits.</summary>
    static void PlayFrame(SpeedHugPlayerController player)
    {
        if (Walking(player, 0, 0.4f).Length > 0) HostGame.Run("key A");
        else if (Walking(player, 1, 0.4f).Length > 0) HostGame.Run("key D");
        else Engine.Step();
        // Every press lands on a creature, so the round must still be on after each frame.
        Assert.True(player.IsPlaying);
    }

    [Fact]
    public void Job18_SpeedHug_HugsScoreAndPayGems()
    {
        HostGame.Start(TestSave.NewFolder(), "SpeedHug");
        HostGame.Run("wait 0.1");
        var player = Object.FindObjectOfType<SpeedHugPlayerController>();
        var gems = Data.Gem;
        Assert.Equal(2, DataController.GetMiniGamePlayCount(2));

        // This plays for up to 3600 frames (30 × 120) until the score reaches 11.
        for (int frame = 0; frame < 30 * 120 && player.currentScore < 11; frame++) PlayFrame(player);
        Assert.Equal(11, player.currentScore);
        Assert.Equal("11Combo!", player.CurrentScoreText.text);
        Assert.Equal("2", player.GemCountText.text);
        // Every 5 hugs give a gem: 11 / 5 gives 2 gems with 1 of the next 5.
        Assert.Equal("1 / 5", player.GemSliderText.text);

        // A hug into a zone with no creature ends the round.
        while (Walking(player, 0, 0.9f).Length > 0) PlayFrame(player);
        var score = player.currentScore;
        HostGame.Run("key A");
        Assert.False(player.IsPlaying);
        HostGame.Run("wait 2");
        // Integer division pays one gem per 5 points, so a score of 13 pays 2.
        Assert.Contains("ResultPanel/RewardText: Reward +" + score / 5, HostGame.Screenshot());
        Assert.Equal(gems + score / 5, Data.Gem);
        Assert.Equal(score, PlayerPrefs.GetInt(SpeedHugPlayerController.BestRecordName, 0));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job18_SpeedHug_CreatureReachingPlayerEndsRound()
    {
        HostGame.Start(TestSave.NewFolder(), "SpeedHug");
        var player = Object.FindObjectOfType<SpeedHugPlayerController>();
        // With every pooled creature out, a spawn finds none and the round goes on.
        HostGame.Run("wait 0.1");
        var pool = MonsterPool.Instance;
        // Taking three times the pool size, cycling kinds 0 to 2, leaves no free creature for the
        // spawner.
        for (int i = 0; i < 3 * pool.PoolSize; i++) pool.GetObject(i % 3);
        var all = pool.GetActiveObjects();
        // The creatures are parked far above and stopped, so none can reach the player.
        foreach (var o in all) { o.transform.position = new Vector3(0, 50f, 0); o.GetComponent<MovingHeartMon>().StopMoving(); }
        HostGame.Run("wait 3.5");
        Assert.True(player.IsPlaying);
        Assert.Empty(Engine.Exceptions);
        foreach (var o in all) pool.Release(o);
        // Once released, the creatures spawn again, and with no input one reaches the player
        // within 20 s.
        HostGame.Run("wait 20");
        Assert.False(player.IsPlaying);
        Assert.True(MonsterPool.Instance.GetActiveObjects().All(o => !o.activeSelf || o.GetComponent<MovingHeartMon>().state != MovingHeartMon.State.Moving));
        Assert.Contains("ResultPanel/RewardText: Reward +0", HostGame.Screenshot());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job25_ReturnButtonsOpenGame()
    {
        HostGame.Start(TestSave.NewFolder(), "HitHug");
        HostGame.Run("wait 0.5");
        HitHugRoundUntilOver(Object.FindObjectOfType<HitHugPlayerController>(), 0);
        HostGame.Run("wait 2");
        HostGame.Run("click ResultPanel/ReturnButton");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);

        HostGame.Start(TestSave.NewFolder(), "SpeedHug");
        HostGame.Run("wait 0.5");
        HostGame.Run("click BackButton");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);

        // The combine screen's return button: through the first-start tutorial and notice, a double tap into the prime heart.
        foreach (var c in new[] { "wait 8", "click TutorialPanel/QuitButton", "wait 1", "click NoticeDialog/YesButton", "wait 1", "tap PrimeHeart", "tap PrimeHeart", "wait 4" }) HostGame.Run(c);
        var lobby = Object.FindObjectOfType<PrimeHeart>();
        HostGame.Run("click BackToLobbyButton");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // A different PrimeHeart instance shows that Game was loaded again rather than the old
        // lobby being kept.
        Assert.NotSame(lobby, Object.FindObjectOfType<PrimeHeart>());
        Assert.Empty(Engine.Exceptions);
    }
}
