/*
 * Builds the two mini-game scenes. Each builder first makes the shared managers. Common then lays
 * down the camera, a canvas, a GameManager with its back button, and a Player sprite with an
 * Animator and two child sprites, handing these out so the mode's controller can be added to that
 * same player object. BuildHitHug pairs the player with a column of seven blocks, while
 * BuildSpeedHug pairs it with a monster pool and two spawn points. Both end with a result panel
 * from Result and a call to B.FillAll.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The HitHug and SpeedHug mini-game scenes.</summary>
public static class MiniGameScenes
{
    /// <summary>Camera, canvas, the lobby return (GameManager and its button) and the player object with its child sprites.</summary>
    static Canvas Common(out SpriteRenderer player, out SpriteRenderer[] childSprites, out Animator anim)
    {
        TitleScenes.MainCamera();
        var canvas = TitleScenes.Canvas();
        var manager = B.Add<GameManager>("GameManager");
        B.Button("BackButton", canvas.transform, manager.BackToMain);
        player = B.Add<SpriteRenderer>("Player");
        player.sprite = Sprite.Create("Player");
        anim = player.gameObject.AddComponent<Animator>();
        // Arm and Face are placed relative to the player, so they follow it when it moves.
        childSprites = new[] { B.Add<SpriteRenderer>("Arm", player.transform).At(0.3f, 0), B.Add<SpriteRenderer>("Face", player.transform).At(0.1f, 0.4f) };
        return canvas;
    }

    /// <summary>The result panel (inactive until the round ends) with its retry and return buttons.</summary>
    static ResultPanel Result(Canvas canvas, int miniGame, AssetType reward)
    {
        var panel = B.Add<ResultPanel>("ResultPanel", canvas.transform);
        panel.MiniGameNumber = miniGame;
        panel.RewardType = reward;
        panel.BackLightImage = B.Add<Image>("BackLightImage", panel.transform);
        panel.RewardText = B.Text("RewardText", panel.transform);
        panel.RetryButton = B.Button("RetryButton", panel.transform, panel.Retry);
        B.Button("ReturnButton", panel.transform, panel.ReturnToMain);
        // The panel is switched off only after all its children and buttons are attached.
        panel.gameObject.SetActive(false);
        return panel;
    }

    static ParticleSystem[] Particles(string name, Transform parent)
    {
        // Always two systems, named with Left and Right suffixes and sharing the given parent.
        return new[] { B.Add<ParticleSystem>(name + "Left", parent), B.Add<ParticleSystem>(name + "Right", parent) };
    }

    public static void BuildHitHug()
    {
        TitleScenes.EnsureManagers();
        var canvas = Common(out var sr, out var childSprites, out var anim);
        var blocks = B.Add<BlockManager>("BlockManager");
        // Weight of a run of 0..6 blocks facing one side; each level-up moves weight to short runs (stays >= 0 up to MaxLevel).
        blocks.ContinuousBlockChances = new float[] { 0, 1, 2, 3, 4, 5, 8 };
        // One sprite for each HeartMonsterType below Max, named after the enum value. All seven
        // blocks share this one array.
        var monSprites = B.Sprites((int)HeartMonsterType.Max, i => Sprite.Create(((HeartMonsterType)i).ToString()));
        blocks.Blocks = B.Sprites(7, i =>
        {
            // Blocks stack at x = 0.5 with y = -1 + i, so block 0 sits at y = -1 and block 6 at y
            // = 5.
            var block = B.Add<SpriteRenderer>("HeartMonBlock" + i, blocks.transform).At(0.5f, -1f + i).gameObject.AddComponent<HeartMonBlock>();
            block.heartMonSprites = monSprites;
            block.SpecialMonster = B.Add<SpriteRenderer>("SpecialMonster", block.transform).gameObject.Inactive();
            return block;
        });

        var player = sr.gameObject.AddComponent<HitHugPlayerController>();
        // The player starts at (-1.2, -1), the same spot as PlayerPositionLeft and level with
        // block 0, which is why HitTarget starts as Blocks[0].
        player.transform.localPosition = new Vector3(-1.2f, -1f, 0);
        player.sr = sr;
        player.childSprites = childSprites;
        player.anim = anim;
        player.HugPosition = B.Add<SpriteRenderer>("HugPosition", player.transform).At(0.6f, 0).transform;
        player.PlayerPosition = new[] { B.Obj("PlayerPositionLeft").At(-1.2f, -1f).transform, B.Obj("PlayerPositionRight").At(1.2f, -1f).transform };
        player.HitTarget = blocks.Blocks[0];
        player.blockManager = blocks;
        player.HPSlider = B.Add<Slider>("HPSlider", canvas.transform);
        // With the slider's default range of 0 to 1, a value of 1 starts it full.
        player.HPSlider.value = 1;
        player.BestRecordText = B.Text("BestRecordText", canvas.transform, "0");
        player.CurrentScoreText = B.Text("CurrentScoreText", canvas.transform);
        player.TotalRewardText = B.Text("TotalRewardText", canvas.transform, "0");
        player.FeverText = B.Text("FeverText", canvas.transform, "FEVER!");
        player.FeverText.gameObject.SetActive(false);
        player.OnHitParticle = Particles("OnHitParticle", player.transform);
        // HitHug is mini-game 1 and rewards HealingPower; SpeedHug passes 2 and Gem.
        player.gameOverPanel = Result(canvas, 1, AssetType.HealingPower);
        B.FillAll();
    }

    public static void BuildSpeedHug()
    {
        TitleScenes.EnsureManagers();
        var canvas = Common(out var sr, out var childSprites, out var anim);
        var pool = B.Add<MonsterPool>("MonsterPool");
        // Three prefabs: the plain and runner ones with 1 HP, the runner with a random speed, and
        // the tough one with 2 HP that slows down. createWeight pairs with them by index: 6, 3 and
        // 1, which add up to 10.
        pool.objectPrefabs = new[] { Creature("HeartMon", 1, false, false), Creature("HeartMonRunner", 1, true, false), Creature("HeartMonTough", 2, false, true) };
        pool.createWeight = new float[] { 6, 3, 1 };
        var spawner = B.Add<SpeedHugSpawner>("SpeedHugSpawner");
        // The spawn points sit at x = -7 and x = 7, mirrored around the spawner.
        spawner.SpawnPoint = new[] { B.Obj("SpawnPointLeft", spawner.transform).At(-7f, 0).transform, B.Obj("SpawnPointRight", spawner.transform).At(7f, 0).transform };

        var player = sr.gameObject.AddComponent<SpeedHugPlayerController>();
        player.gameObject.layer = HostGame.PlayerLayer;
        // The collider is a trigger on PlayerLayer, so overlaps with it are reported without any
        // physical push.
        player.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        player.sr = sr;
        player.childSprites = childSprites;
        player.anim = anim;
        player.HugPosition = B.Obj("HugPosition", player.transform).At(0.6f, 0).transform;
        player.HugZonePosition = new[] { B.Obj("HugZoneLeft").At(-1.6f, 0).transform, B.Obj("HugZoneRight").At(1.6f, 0).transform };
        player.spawner = spawner;
        // A bit mask with only MiniGameMonLayer set, the layer that Creature puts on every
        // creature; for layer 9 the mask would be 512.
        player.TouchLayerMask = 1 << HostGame.MiniGameMonLayer;
        player.gemSlider = B.Add<Slider>("GemSlider", canvas.transform);
        player.GemSliderText = B.Text("GemSliderText", player.gemSlider.transform);
        player.GemCountText = B.Text("GemCountText", canvas.transform, "0");
        player.BestRecordText = B.Text("BestRecordText", canvas.transform, "0");
        player.CurrentScoreText = B.Text("CurrentScoreText", canvas.transform);
        player.HugEffect = Particles("HugEffect", player.transform);
        player.gameOverPanel = Result(canvas, 2, AssetType.Gem);
        B.FillAll();
    }

    /// <summary>A creature prefab on the mini-game layer: walking sprite, hit collider and the slip sound.</summary>
    static GameObject Creature(string name, int hp, bool randomSpeed, bool slowsDown)
    {
        var prefab = Engine.Prefab(name);
        // This layer is the only one set in SpeedHug's TouchLayerMask.
        prefab.layer = HostGame.MiniGameMonLayer;
        prefab.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        prefab.AddComponent<CircleCollider2D>().radius = 0.3f;
        var mon = prefab.AddComponent<MovingHeartMon>();
        mon.InitHP = hp;
        mon.MovingSpeed = 1.5f;
        mon.RandomSpeed = randomSpeed;
        mon.DecreaseSpeedBySecond = slowsDown;
        // The slip sound is an AudioSource on the creature's own object, so every instance of the
        // prefab carries its own.
        mon.SlipSFX = prefab.AddComponent<AudioSource>();
        return prefab;
    }
}
