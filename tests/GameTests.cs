/*
 * xUnit tests that start game scenes through GameScene, advance them with Run, Command and
 * Engine.Frame, and check the game's managers, objects and saved data. Every test begins with
 * Load, which starts a scene by build index and hands back GameManager.instance. It then acts
 * through public game methods or scene commands and asserts on activeSelf, positions and fields.
 * The lookup helpers also search inactive objects, so hidden screens can be checked. Tests run one
 * at a time because they share statics such as GameManager.instance, the PlayerData asset,
 * AudioListener.volume, static events and Console output.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game run through the start's scene.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The PlayerData asset from GameScene.assets; values set on it carry over a scene reload, as
    /// TutorialCompleted does below.
    /// </summary>
    static PlayerData Data => (PlayerData)GameScene.assets["PlayerData"];

    static GameManager Load(int buildIndex = 2)
    {
        GameScene.Begin(buildIndex);
        return GameManager.instance;
    }

    /// <summary>
    /// The true argument asks for inactive objects too; a missing name gives null, so Shown would
    /// then throw.
    /// </summary>
    static GameObject Find(string name) => Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(o => o.name == name);

    /// <summary>
    /// activeSelf of each name in the given order, so it can be compared with a bool array.
    /// </summary>
    static bool[] Shown(params string[] names) => names.Select(n => Find(n).activeSelf).ToArray();

    [Fact]
    public void LevelStartPlacesTheManagerAndAppliesTheSavedTutorial()
    {
        GameManager gm = Load();
        Assert.Equal(70, gm.transform.position.z);
        Assert.Equal(10, gm.currentSpeed);
        Assert.Equal(30, Data.maxGoodItem);
        GameScene.Run(0.6f);
        Assert.Equal(new[] { true, false }, Shown("StartTutorial", "EndTutorial"));

        // With the saved tutorial flag set, the reloaded scene shows EndTutorial, opens two roads
        // and spawns obstacles and items.
        Data.TutorialCompleted = true;
        SceneManager.LoadScene(2);
        GameScene.Run(0.6f);
        // The reload made a new manager, so the old reference must not be reused.
        gm = GameManager.instance;
        Assert.Equal(new[] { false, true }, Shown("StartTutorial", "EndTutorial"));
        Assert.True(gm.obstacleManager.gameObject.activeSelf && !gm.itemManager.stopMakeObj);
        Assert.Equal(2, gm.openRoads);

        SceneManager.LoadScene(3);
        GameScene.Run(0.6f);
        Assert.Equal(new[] { true, true }, Shown("StartTutorial", "EndTutorial"));
    }

    [Fact]
    public void TutorialStepsShowTheirScreensOpenARoadAndEnd()
    {
        GameManager gm = Load();
        // Steps 0 and 1 show their own screen and open roads 1 then 2; steps 2 and 3 keep screen 2
        // and two roads, so calls past the last screen change nothing more.
        for (int step = 0; step < 4; step++)
        {
            gm.StartTutorialScreen();
            Assert.Equal(new[] { step == 0, step == 1, step >= 2 }, Shown("TutoScreen0", "TutoScreen1", "TutoScreen2"));
            Assert.Equal(step == 0 ? 1 : 2, gm.openRoads);
        }
        Assert.Equal(-3, PlayerController.instance._position.x);
        gm.StartTutorialObj();
        Assert.True(Find("Tutorial2").activeSelf);
        // Endtutorial re-enables the player even after DisablePlayerMove.
        gm.DisablePlayerMove();
        gm.Endtutorial();
        Assert.True(Data.TutorialCompleted && PlayerController.instance.enabled);
        Assert.False(gm.obstacleManager.stopMakeObj);
    }

    [Fact]
    public void RoadsOpenAndCloseBetweenTwoAndFour()
    {
        GameManager gm = Load();
        gm.SkipTutorial();
        GameScene.Run(1.1f);
        // Three LevelUps from 2 give 3, 4 and 4, and three LevelDowns give 3, 2 and 2, so the
        // count stays between 2 and 4.
        foreach ((Action change, int roads) in new (Action, int)[] { (gm.LevelUp, 3), (gm.LevelUp, 4), (gm.LevelUp, 4), (gm.LevelDown, 3), (gm.LevelDown, 2), (gm.LevelDown, 2) })
        {
            change();
            GameScene.Run(1.1f);
            Assert.Equal(roads, gm.openRoads);
            // At 4 roads: obstacle frequency 2 - 0.5*2 = 1, item frequency 1.5 - 0.4*2 = 0.7, and
            // RightSide and Player at x = -3*3 = -9; at 2 roads these are 2, 1.5 and -3.
            Assert.Equal(2 - 0.5f * (roads - 2), gm.obstacleManager.maxfrequency, 3);
            Assert.Equal(1.5f - 0.4f * (roads - 2), gm.itemManager.maxfrequency, 3);
            Assert.Equal(-3 * (roads - 1), Find("RightSide").transform.position.x, 3);
            Assert.Equal(-3 * (roads - 1), Find("Player").transform.position.x, 3);
            Assert.True(Find("Bubble").activeSelf && Find("Child").activeSelf);
        }
    }

    [Fact]
    public void SpawnersSpawnWhileOnAndMoveAtTheSpeed()
    {
        GameManager gm = Load();
        gm.InstantiateGameItens();
        GameScene.Run(2.1f);
        Transform obstacle = Find("Obstacle(Clone)").transform;
        Assert.Equal(1, Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Obstacle(Clone)"));
        float z = obstacle.position.z;
        GameScene.Run(1);
        // At the starting speed of 10 the clone moves 10 in one unit of run time.
        Assert.Equal(z - 10, obstacle.position.z, 3);

        // Both flags are set together, so this checks spawning and movement stopping jointly, not
        // either alone.
        gm.obstacleManager.stopMakeObj = true;
        gm.stoped = true;
        GameScene.Run(4);
        Assert.Equal(z - 10, obstacle.position.z, 3);
        Assert.Equal(1, Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Obstacle(Clone)"));
    }

    [Fact]
    public void BoostRaisesTheSpeedThenReturnsAndLooseMultiplySlowsDown()
    {
        GameManager gm = Load();
        gm.Boost();
        GameScene.Run(2.1f);
        // Boost doubles the speed from 10 to 20, and it is back to 10 once the further 7.5 have
        // run.
        Assert.Equal(20, gm.currentSpeed, 3);
        GameScene.Run(7.5f);
        Assert.Equal(10, gm.currentSpeed, 3);
        gm.LooseMultiply();
        GameScene.Run(4.1f);
        // LooseMultiply halves the speed: 10 becomes 5.
        Assert.Equal(5, gm.currentSpeed, 3);
    }

    [Fact]
    public void ObstacleHitStopsThePlayerUnlessTheShieldTakesIt()
    {
        GameManager gm = Load();
        PlayerController player = PlayerController.instance;
        player.shield = true;
        // With the shield on, the hit does not stop the manager, and the shield is still there
        // right after the hit.
        gm.GetComponent<EventManager>().HitObstacle();
        Assert.False(gm.stoped);
        Assert.True(player.shield);
        GameScene.Run(1.1f);
        // The shield is gone only after a further 1.1 of running.
        Assert.False(player.shield);
        gm.GetComponent<EventManager>().HitObstacle();
        Assert.True(gm.stoped);
    }

    [Fact]
    public void PowerUpTimeComesAfterTheFirstIntervalThenEvery18To24Seconds()
    {
        GameManager gm = Load();
        // The first power-up time lies between 9.8 and 10.1.
        GameScene.Run(9.8f);
        Assert.False(gm.powerUpTime);
        GameScene.Run(0.3f);
        Assert.True(gm.powerUpTime);
        Assert.InRange(gm.spawPowerUpTime, 18, 24);
        // Zero remainder means the next interval is a whole number.
        Assert.Equal(0, gm.spawPowerUpTime % 1);
    }

    [Fact]
    public void LevelEndStartsTheBossAndTheFourthBoostWins()
    {
        GameManager gm = Load();
        gm.InstantiateGameItens();
        gm.EndLevel();
        Assert.True(gm.obstacleManager.stopMakeObj && gm.itemManager.stopMakeObj);
        GameScene.Run(5.1f);
        // After 5.1 the boss talk and the Boss music have started, but the boss itself is not yet
        // active.
        Assert.True(gm.bossTime && Find("BossTalk").activeSelf && !gm.boss.activeSelf);
        Assert.Equal("Boss", gm.bgSound.clip.name);
        GameScene.Run(4);
        // By 9.1 the boss is active, the talk has ended and the boosts are off until the LevelDown
        // below.
        Assert.True(gm.boss.activeSelf && !Find("BossTalk").activeSelf && !gm.boostManager.gameObject.activeSelf);
        gm.LevelDown();
        GameScene.Run(4);
        Assert.True(gm.boostManager.gameObject.activeSelf && !gm.boostManager.stopMakeObj);
        // The boss survives the first three boosts; the fourth hides the boss, boosts, obstacles
        // and items.
        for (int boost = 1; boost <= 4; boost++)
        {
            Assert.True(gm.boss.activeSelf);
            gm.Boost();
        }
        Assert.Equal(new[] { false, false, false, false }, Shown("BossRoot", "Boosts", "Obstacles", "Items"));
    }

    [Fact]
    public void LevelEndWinsAtOnceWithoutABossAndLevelDownCancelsTheBoss()
    {
        GameManager gm = Load();
        gm.InstantiateGameItens();
        // Without a boss, EndLevel hides obstacles and items at once.
        gm.sceneData.hasBoss = false;
        gm.EndLevel();
        Assert.Equal(new[] { false, false }, Shown("Obstacles", "Items"));

        // A fresh load, so the hasBoss change above does not apply to this case.
        gm = Load();
        gm.EndLevel();
        GameScene.Run(6);
        // At 6, while the boss is still talking and not yet active, LevelDown cancels the boss and
        // restarts both spawners.
        gm.LevelDown();
        Assert.False(gm.bossTime || gm.obstacleManager.stopMakeObj || gm.itemManager.stopMakeObj);
        GameScene.Run(13);
        Assert.False(gm.bossTime || gm.boss.activeSelf);
    }

    [Fact]
    public void BossChasesByTheSpeedFallsBackWhenTouchedAndHidesAfterTheDeath()
    {
        GameManager gm = Load();
        gm.boss.SetActive(true);
        Transform boss = Find("Boss").transform;
        GameScene.Run(9.9f);
        // After 9.9 the boss is at z 80; after 3.2 more it has moved to between 90 and 100.
        Assert.Equal(80, boss.position.z);
        GameScene.Run(3.2f);
        Assert.InRange(boss.position.z, 90, 100);
        float z = boss.position.z;
        // At double speed the boss falls back by at least 0.1 in one unit but stays at 90 or
        // beyond.
        gm.currentSpeed = 20;
        GameScene.Run(1);
        Assert.InRange(boss.position.z, 90, z - 0.1f);

        gm.currentSpeed = 10;
        // Touching the player spawns a HitPuff and also makes the boss fall back.
        GameScene.Command("Boss OnTriggerEnter Player");
        Assert.NotNull(Find("HitPuff(Clone)"));
        z = boss.position.z;
        GameScene.Run(1);
        Assert.InRange(boss.position.z, 90, z - 0.1f);
        gm.GetComponent<EventManager>().PlayerDead();
        // After the player dies, the boss is hidden within 4.5.
        GameScene.Run(4.5f);
        Assert.False(gm.boss.activeSelf);
    }

    [Fact]
    public void GoToNextScenePausesAndWins()
    {
        GameManager gm = Load();
        gm.InstantiateGameItens();
        gm.GoToNextScene();
        // An unchanged timeSinceLevelLoad across Run(1) shows the game is paused.
        float time = Time.timeSinceLevelLoad;
        GameScene.Run(1);
        Assert.Equal(time, Time.timeSinceLevelLoad);
        Assert.Equal(new[] { true, false, false, false }, Shown("PausePanel", "Obstacles", "Items", "BossRoot"));
        // Pause, called while paused, resumes: timeScale 1 and the panel hidden.
        GUIManager.instance.Pause();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("PausePanel").activeSelf);
    }

    [Fact]
    public void SoundPlaysMusicAndEffectsOnTheirSourcesAndMutes()
    {
        GameManager gm = Load();
        SoundManager sound = gm.soundmanager;
        // Each music method puts its clip on bgSound.
        foreach ((Action play, string clip) in new (Action, string)[] { (sound.StartSound, "Start"), (sound.Level1, "Level1"), (sound.Level2, "Level2"),
            (sound.Win, "Win"), (sound.Boss, "Boss"), (sound.Credits, "Credits") })
        {
            play();
            Assert.Equal(clip, gm.bgSound.clip.name);
        }
        foreach ((Action play, string clip) in new (Action, string)[] { (sound.FxPoint, "Point"), (sound.FxHit, "Hit") })
        {
            play();
            // The effects use fxSound and leave bgSound on Credits, the last music played.
            Assert.Equal(("Credits", clip), (gm.bgSound.clip.name, gm.fxSound.clip.name));
        }
        // Each toggle is called twice so AudioListener.volume, a static, ends at 1 for the next
        // toggle and later tests.
        foreach (Action mute in new Action[] { gm.MuteSound, Find("MuteButton").GetComponent<MuteSoundBtn>().SetMuteSound })
        {
            mute();
            Assert.Equal(0, AudioListener.volume);
            mute();
            Assert.Equal(1, AudioListener.volume);
        }
        gm.SetVolume(0.3f);
        Assert.Equal(0.3f, gm.bgSound.volume);
    }

    [Fact]
    public void PlayerDataCapsGoodItemsRewardsStarsAndResets()
    {
        Load();
        Data.GoodItensCount = 30;
        // GoodItensCount is capped at maxGoodItem, 30, so setting 31 keeps 30.
        Data.GoodItensCount = 31;
        Assert.Equal(30, Data.GoodItensCount);
        // The star reward is true at 20 and 40 but not at 21.
        Assert.Equal(new[] { true, false, true }, new[] { 20, 21, 40 }.Select(s => { Data.StarsCount = s; return Data.GetStarReward; }));

        Data.PlayerAvatar = false;
        Data.TutorialCompleted = true;
        Data.PlayerHealth = 1;
        Data.ResetInGame();
        // ResetInGame gives 3 health and zeroes stars and items, but keeps the avatar and tutorial
        // flags.
        Assert.Equal((3, 0, 0, false, false, true), (Data.PlayerHealth, Data.StarsCount, Data.GoodItensCount, Data.GetStarReward, Data.PlayerAvatar, Data.TutorialCompleted));
        Data.ResetData();
        // ResetData restores the boy avatar and clears the tutorial flag.
        Assert.Equal((true, false), (Data.PlayerAvatar, Data.TutorialCompleted));
    }

    [Fact]
    public void AvatarChoiceIsKeptAcrossScenesAndShownByTheLoadingScreen()
    {
        Load();
        GameData data = GameData.instance;
        foreach ((Action choose, bool boy) in new (Action, bool)[] { (data.SetGirlAvatar, false), (data.SetBoyAvatar, true) })
        {
            choose();
            SceneManager.LoadScene(2);
            // One frame lets the reloaded scene start before the checks.
            Engine.Frame(GameScene.Step);
            // The same GameData survives the reload and no second copy exists.
            Assert.Same(data, Assert.Single(Object.FindObjectsOfType<GameData>()));
            Assert.Equal(new[] { boy, !boy }, Shown("BoyInfo", "GirlInfo"));
        }
        data.DestroyData();
        Assert.True(GameData.instance == null);
    }

    [Fact]
    public void NextLevelIsPreloadedAndShownOnActivateScene()
    {
        Load();
        GameScene.Run(1);
        // After 1 the next level is loaded but scene 2 is still active; the ActivateScene command
        // plus one frame shows scene 3.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        GameScene.Command("Loader ActivateScene");
        Engine.Frame(GameScene.Step);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameManager.instance);
    }

    [Fact]
    public void MeshCombinerMergesTheChildMeshesAtTheirPlaces()
    {
        Load();
        Mesh mesh = Find("Props").GetComponent<MeshFilter>().mesh;
        // The second child's triangle indices 0, 1, 2 become 3, 4, 5 because CombineMeshes adds
        // the three vertices already gathered; each child's vertices keep their own z of 5 or 10.
        Assert.Equal(new[] { new Vector3(0, 0, 5), new Vector3(1, 0, 5), new Vector3(0, 1, 5), new Vector3(0, 0, 10), new Vector3(1, 0, 10), new Vector3(0, 1, 10) }, mesh.vertices);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
    }

    [Fact]
    public void AlignObjPutsTheShadowOnTheGroundTurnedToItsNormal()
    {
        Load();
        Transform ground = Find("Ground").transform, shadow = Find("Shadow").transform;
        ground.position = new Vector3(0, 1, 0);
        // A unit normal: 0.8² + 0.6² = 1; the shadow moves onto the raised ground at y 1.01 and
        // takes its up.
        ground.up = new Vector3(0, 0.8f, 0.6f);
        Engine.Frame(GameScene.Step);
        Assert.Equal(1.01f, shadow.position.y, 3);
        Assert.Equal(ground.up, shadow.up);

        // With the caster below the ground no hit is found, and the shadow stays where it was put.
        Find("ShadowCaster").transform.position = new Vector3(0, -5, 0);
        shadow.position = new Vector3();
        Engine.Frame(GameScene.Step);
        Assert.Equal(new Vector3(), shadow.position);
    }

    [Fact]
    public void BillboardChangesItsSpriteEverySevenSeconds()
    {
        Load();
        SpriteRenderer screen = Find("Screen").GetComponent<SpriteRenderer>();
        GameScene.Run(1);
        Assert.Equal("Ad0", screen.sprite.name);
        // By 7.1 the sprite has changed once, and the material's texture follows the new sprite.
        GameScene.Run(6.1f);
        Assert.Equal("Ad1", screen.sprite.name);
        Assert.Same(screen.sprite.texture, screen.material.mainTexture);
        // By 21.1 the billboard has cycled back to Ad0.
        GameScene.Run(14);
        Assert.Equal("Ad0", screen.sprite.name);
    }

    [Fact]
    public void BubbleShowsTheChildOrTheTeenagerByScene()
    {
        // Console output is captured because the stub Animator reports SetBool only as a log line.
        var log = new StringWriter();
        Console.SetOut(log);
        // Scene 4 shows the child and scene 5 the teenager, both on first enabling and after the
        // Bubble is turned off and on.
        foreach ((int scene, bool child) in new[] { (4, true), (5, false) })
        {
            Load(scene);
            Find("Bubble").SetActive(true);
            Assert.Equal(new[] { child, !child }, Shown("Child", "Teenager"));
            GameScene.Run(6.1f);
            Find("Bubble").SetActive(false);
            Find("Bubble").SetActive(true);
            Assert.Equal(new[] { child, !child }, Shown("Child", "Teenager"));
        }
        // After 6.1 each shown figure's ending parameter was set to true.
        Assert.Contains("Child Animator ending = True", log.ToString());
        Assert.Contains("Teenager Animator ending = True", log.ToString());
    }

    [Fact]
    public void FootParticleSpawnsTheEffectOfEachTagAtThePlayer()
    {
        Load();
        var feet = Find("FootFx").GetComponent<FootParticle>();
        Vector3 player = Find("Player").transform.position;
        // Each trigger tag spawns its own effect at the player's position plus the matching offset
        // field.
        foreach ((string tag, string effect, Vector3 offset) in new[] { ("Foot", "FootPuff", feet.offset), ("Hand", "HandPuff", feet.offsetHand), ("Player", "JumpPuff", feet.offsetJump) })
        {
            GameScene.Command("FootFx OnTriggerEnter " + tag);
            Assert.Equal(player + offset, Find(effect + "(Clone)").transform.position);
        }
    }

    [Fact]
    public void EventRaiserCallsItsSubscribersAndNothingWithoutThem()
    {
        var events = Load().GetComponent<EventManager>();
        int raised = 0;
        EventManager.LevelEventHandler count = () => raised++;
        EventManager.StarEvent += count;
        events.Star();
        // StarEvent is static, so unsubscribing keeps the handler from other tests; the second
        // Star has no subscriber and neither throws nor counts.
        EventManager.StarEvent -= count;
        events.Star();
        Assert.Equal(1, raised);
    }
}
