/*
 * Drives whole rounds of the game through the test harness and then checks scene objects, UI text
 * and saved values. Each test boots or starts a round, moves time forward with Harness.Frames,
 * Wait or Engine.Step, places prefabs taken from the shared Manger, and finds what spawned with
 * FindObjectsOfType lookups. Most tests end by requiring Engine.Errors to be empty, so any error
 * logged during the simulated frames fails the test. Static state such as Manger.Score and the
 * SaveLoad keys is read only after the frames that change it have run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>A round: start, steering and score, firing, pick-ups, enemies, the boss and game over.</summary>
public class RoundTests
{
    /// <summary>
    /// Prefabs and round flags always come from the Manger the harness currently holds, so it is
    /// read again after each round starts rather than cached.
    /// </summary>
    static Manger M => Harness.Manger;

    /// <summary>
    /// Unity returns only active objects here, so hidden rows or pick-ups are not counted.
    /// </summary>
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    static GameObject Place(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    /// <summary>Runs scaled time in 0.1 s steps, for waits where nothing moves.</summary>
    static void Wait(float seconds)
    {
        // A span that is not a multiple of 0.1 s runs one partial step further, so Wait(16.9f)
        // takes about 169 steps before the loop stops.
        for (float t = 0; t < seconds; t += 0.1f) Engine.Step(0.1f);
    }

    /// <summary>A round at the level with the tank standing still, so enemies can be placed on it.</summary>
    static player StillTank(int skin = 0, int level = 1)
    {
        player tank = Harness.StartRound(skin, level);
        // With speed 0 the tank stays where it is, so a prefab placed at its position overlaps it
        // on the next frames.
        tank.speed = 0;
        return tank;
    }

    [Fact]
    public void StartGameSpawnsTheSkinHidesHomeAndBuildsRowsAhead()
    {
        Harness.Boot(level: 1);
        // The seed must be set before StartGame, because row generation draws from Unity's shared
        // random state.
        UnityEngine.Random.InitState(3); // a seed whose second row is towers
        M.StartGame(3);
        Harness.Frames(75);
        Assert.Equal("LaserTank(Clone)", M.ThePlayer.name);
        Assert.Equal("GamePlay", M.SetTheScene.SceneName);
        Assert.False(Scenes.Find("Home").activeSelf);
        Assert.True(Scenes.Find("GamePlay").activeSelf && Scenes.Find("Joystick").activeSelf);
        // After 75 frames the first row has not spawned yet; five more frames are enough for it to
        // appear.
        Assert.Empty(All<MineGreator>());

        Harness.Frames(5);
        MineGreator mines = Assert.Single(All<MineGreator>());
        // The first mine row always lands at height 23, with its MultiFire pick-up within two
        // units of it.
        Assert.Equal(23f, mines.transform.position.y);
        Assert.NotEmpty(mines.GetComponentsInChildren<Mine>());
        Assert.InRange(Assert.Single(All<MultiFire>()).transform.position.y, 21f, 25f);
        Assert.False(M.PowerReady);

        Harness.Frames(80);

        PowersCheck towers = Assert.Single(All<PowersCheck>());
        // The second row sits 12 units above the first, and every holder slot on it has exactly
        // one point at the same position.
        Assert.Equal(35f, towers.transform.position.y);
        Point[] points = All<Point>();
        Assert.Equal(towers.AllHolders.Length, points.Length);
        Assert.All(points, p => Assert.Contains(towers.AllHolders, h => h.position == p.transform.position));

        // With no power ready, both hole slots of a mine row get a point.
        M.PowerReady = false;
        // Placed at height 200, far above the generated rows, so the ±2 window below counts only
        // this row's points.
        Place(M.MinesGenerator, new Vector3(0, 200, 0));
        Harness.Frames(1);
        Assert.Equal(2, All<Point>().Count(p => Mathf.Abs(p.transform.position.y - 200) <= 2f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DraggingSteersTheTankAndClimbingScoresScaledByLevel()
    {
        player tank = Harness.StartRound(0, level: 2);
        // A press at 0.5 followed by 40 drag frames at 0.56 of the screen width turns the tank to
        // between 60 and 85 degrees and carries it right of centre.
        Harness.Pointer(0.5f, 0.2f, true);
        for (int i = 0; i < 40; i++) Harness.Pointer(0.56f, 0.2f, true);
        float heading = tank.transform.eulerAngles.z;
        Assert.InRange(heading, 60f, 85f);
        Assert.True(tank.transform.position.x > 0.2f);

        // After release the heading settles back near 90 degrees within 90 frames, while the x
        // offset gained during the drag remains.
        Harness.Pointer(0.56f, 0.2f, false);
        Harness.Frames(90);
        Assert.InRange(tank.transform.eulerAngles.z, 88f, 90.5f);
        Assert.InRange(tank.transform.position.x, 1f, 2.5f);

        float y = tank.transform.position.y;
        // Score follows height: for y = 11.6, (11.6 + 3.4) / 3 gives 5, and one point above that
        // is allowed for the frame the check falls on.
        Assert.InRange(Manger.Score, (int)((y + 3.4f) / 3f), (int)((y + 3.4f) / 3f) + 1);
        Assert.True(Manger.Score >= 4);
        // At level 2 the label shows three times Manger.Score.
        Assert.Equal((Manger.Score * 3).ToString(), Scenes.Get<Text>("ScoreText").text);
        Assert.InRange(Camera.main.transform.position.y - y, 2f, 4.5f);
    }

    [Fact]
    public void ReleasingFiresAndEveryWeaponKindDestroysATowerForFivePoints()
    {
        // Each skin gets a fresh round, so the score and towers from one weapon never carry into
        // the next.
        for (int skin = 0; skin < Scenes.SkinNames.Length; skin++)
        {
            player tank = StillTank(skin);
            // Off the centre line, so the Bouncer's sideways nudge takes it clear of the tower it hit.
            tank.transform.position = new Vector3(-1, tank.transform.position.y, 0);
            // The tower row sits 4 units ahead and 0.3 to the left, inside the line of fire.
            GameObject row = Place(M.TowersPrfb[0], tank.transform.position + new Vector3(-0.3f, 4f));
            Harness.Frames(2);
            int before = Manger.Score;

            Harness.Pointer(0.5f, 0.2f, true);
            Harness.Pointer(0.5f, 0.2f, false);
            // FireReady drops as soon as the press is released, before any frame has run.
            Assert.False(tank.GetComponent<weapon>().FireReady);
            Harness.Frames(90);

            // A destroyed Unity object converts to false, and the skin name is the failure
            // message.
            Assert.False(row.GetComponentInChildren<Enemy>(), Scenes.SkinNames[skin]);
            Assert.Equal(before + 5, Manger.Score);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void PointsAndPickUpsChangeThePlayer()
    {
        player tank = Harness.StartRound(0);
        // The pick-up goes half a unit above the tank so the moving tank reaches it, and ten
        // frames give its trigger time to fire.
        void PickUp(GameObject prefab)
        {
            Place(prefab, tank.transform.position + Vector3.up * 0.5f);
            Harness.Frames(10);
        }
        PickUp(M.PointPrfb);
        Assert.Equal(1, Manger.CollectedPoints);
        Assert.Equal("1", Scenes.Get<Text>("CoinsText").text);
        PickUp(M.PowersPrfbs[1]);
        Assert.True(tank.SnapFireOn);
        PickUp(M.PowersPrfbs[0]);
        Assert.True(tank.MultiFireOn);

        CameraMotionBlur blur1 = Camera.main.GetComponent<CameraMotionBlur>();
        MotionBlur blur2 = Camera.main.GetComponent<MotionBlur>();
        Assert.False(blur1.enabled || blur2.enabled);
        float speed = tank.speed;
        PickUp(M.PowersPrfbs[2]);
        Assert.True(tank.SpeedPowerOn);
        // The dash multiplies speed by about 10.5.
        Assert.InRange(tank.speed / speed, 10.4f, 10.6f);
        Assert.True(blur1.enabled && blur2.enabled);
        float dash = tank.speed;
        PickUp(M.PowersPrfbs[2]); // a second one during the dash restarts it at the same speed
        Assert.Equal(dash, tank.speed, 3);
        // Steps one frame at a time, at most 300, and stops as soon as the dash ends.
        for (int i = 0; i < 300 && tank.SpeedPowerOn; i++) Harness.Frames(1);
        Assert.False(tank.SpeedPowerOn);
        // When the dash ends, the speed is divided by the same 10.5, which restores the value it
        // had before the first speed pick-up.
        Assert.Equal(dash / 10.5f, tank.speed, 3);
        Assert.False(blur1.enabled || blur2.enabled);
        Assert.False(M.GameEnd);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// These are lambdas rather than prefabs, so each one picks its prefab from whichever Manger
    /// the round running at that moment uses.
    /// </summary>
    static readonly System.Func<Manger, GameObject>[] Enemies = {
        m => m.MinesPrfb[0], m => m.TowersPrfb[0], m => m.RobotsPrfb[0], m => m.PeramedsPrfb[0],
        m => m.LazersPrfb[0], m => m.LazersPrfb[1] };

    [Fact]
    public void EveryEnemyKillsAnUnshieldedTank_AShieldChargeAbsorbsOneHit()
    {
        foreach (var enemy in Enemies)
        {
            player tank = StillTank();
            // One charge, so the first enemy should only remove the shield and the second should
            // end the game.
            tank.SheildPowerGet();
            Place(enemy(M), tank.transform.position);
            Harness.Frames(150);
            Assert.False(M.GameEnd, enemy(M).name);
            Assert.False(tank.shldFX.activeSelf);

            Place(enemy(M), tank.transform.position);
            Harness.Frames(150);
            Assert.True(M.GameEnd, enemy(M).name);
            Assert.Empty(Engine.Errors);
        }

        player still = StillTank();
        // The trap is built by hand with a trigger collider on the tank; the game-over panel must
        // appear at once with the time scale at 0.
        GameObject trap = new GameObject("LoseTrigger", typeof(LoseTrigger), typeof(BoxCollider2D));
        trap.GetComponent<BoxCollider2D>().isTrigger = true;
        trap.GetComponent<LoseTrigger>().GameOver = M.OverPanel;
        trap.transform.position = still.transform.position;
        Harness.Frames(2);
        Assert.True(M.OverPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void BossEntersFiresArmBeamsLosesHealthPerHitEscapesAndLeavesAReward()
    {
        player tank = StillTank();
        GameObject bossObject = Scenes.Find("TheBoss");
        Boss boss = bossObject.GetComponent<Boss>();
        // The boss appears between 54.5 s and 55.5 s of scaled time, together with its health bar
        // and a level label of "1".
        Wait(54.5f);
        Assert.False(bossObject.activeSelf);
        Wait(1f);
        Assert.True(bossObject.activeSelf);
        Assert.True(Scenes.Find("TheBossBar").activeSelf);
        Assert.Equal(1f, boss.BossHealth.fillAmount);
        Assert.Equal("1", boss.LevelTXT.text);

        for (int i = 0; i < 3; i++) tank.SheildPowerGet(); // the arm beams aim at the tank
        GameObject beam = boss.RightArm.GetChild(1).GetChild(0).gameObject;
        // About 17 s after the boss appears, both arm warning beams are shown; 1.2 s later two
        // BossLazzer clones exist and the warning is hidden.
        Wait(16.9f);
        Assert.True(beam.activeSelf && boss.LeftArm.GetChild(1).GetChild(0).gameObject.activeSelf);
        Wait(1.2f);
        Assert.Equal(2, All<LazerLight>().Count(l => l.name == "BossLazzer(Clone)"));
        Assert.False(beam.activeSelf);

        // Hit points: 3 + 2 per boss tier (1) + the level (1).
        boss.Hited(bossObject.transform.position);
        Harness.Frames(60);
        // With 6 hit points, one hit leaves 5/6 of the bar, and no reward appears while the boss
        // is alive.
        Assert.Equal(5f / 6f, boss.BossHealth.fillAmount, 3);
        Assert.DoesNotContain(All<DestroyWhenDone>(), d => d.name == "BossReward(Clone)");
        // Five more hits make six, which empties the bar; the boss and its bar are then hidden and
        // exactly one reward is left behind.
        for (int i = 0; i < 5; i++) boss.Hited(bossObject.transform.position);
        Harness.Frames(30);
        Assert.False(bossObject.activeSelf);
        Assert.False(Scenes.Find("TheBossBar").activeSelf);
        Assert.Single(All<DestroyWhenDone>(), d => d.name == "BossReward(Clone)");
        Assert.False(M.GameEnd);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheBossDropsAShieldAndADestroyAllEveryFiveSeconds_DrivingOverThemShieldsAndSweeps()
    {
        player tank = StillTank();
        Wait(55.5f);
        Transform boss = Scenes.Find("TheBoss").transform;
        Wait(4.3f);
        // Polls frame by frame, at most 60 frames, until the first shield drop exists.
        for (int i = 0; i < 60 && !Object.FindObjectOfType<SheildPower>(); i++) Harness.Frames(1);
        Vector3 shield = Assert.Single(All<SheildPower>()).transform.position - boss.position;
        Vector3 sweep = Assert.Single(All<DestroyAllPower>()).transform.position - boss.position;
        // The shield drops about 3 units above the boss and the destroy-all about 6 units above
        // it, each within 3.1 units of it sideways.
        Assert.InRange(shield.y, 2.8f, 3.2f);
        Assert.InRange(sweep.y, 5.8f, 6.2f);
        Assert.True(Mathf.Abs(shield.x) <= 3.1f && Mathf.Abs(sweep.x) <= 3.1f);
        Wait(5f);
        // Five seconds later a second pair has dropped and the first pair is still there.
        Assert.Equal((2, 2), (All<SheildPower>().Length, All<DestroyAllPower>().Length));

        tank.transform.position = All<SheildPower>()[0].transform.position;
        Harness.Frames(10);
        Assert.True(tank.shldFX.activeSelf);

        Vector3 at = All<DestroyAllPower>()[0].transform.position;
        // The enemies are placed 6 to 8 units above the sweep pick-up before the tank touches it,
        // so they are already present when it fires.
        GameObject towers = Place(M.TowersPrfb[1], at + Vector3.up * 6);
        GameObject robot = Place(M.RobotsPrfb[0], at + new Vector3(2f, 8f));
        GameObject mine = Place(M.MinesPrfb[0], at + new Vector3(-2f, 8f));
        Harness.Frames(2);
        tank.transform.position = at;
        Harness.Frames(10);
        Assert.Empty(towers.GetComponentsInChildren<Enemy>());
        // The mine prefab itself is destroyed, so its reference converts to false.
        Assert.False(robot.GetComponentInChildren<MovingEnemy>() || mine);
        // The shield from the first pick-up is still up after the sweep.
        Assert.True(tank.shldFX.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GameOverSavesHighScoreCoinsAndProgress_ALowerScoreKeepsTheHighScore()
    {
        player tank = Harness.StartRound(0, level: 2);
        // Values read before the round, so the checks below compare increases rather than absolute
        // totals.
        int coins = SaveLoad.GetInt("Points"), progress = SaveLoad.GetInt("TotalProgress");
        Harness.Frames(200);
        Place(M.PointPrfb, tank.transform.position + Vector3.up * 0.5f);
        Harness.Frames(10);
        tank.speed = 0;
        Place(M.MinesPrfb[0], tank.transform.position);
        Harness.Frames(2);

        int score = Manger.Score;
        Assert.True(M.GameEnd && score >= 4);
        Assert.Equal(score * 3, SaveLoad.GetInt("HighScore"));
        // Coins gain the one point picked up plus a tenth of the displayed score, using integer
        // division: a score of 5 shows 15, which adds 1 coin, so 2 in all.
        Assert.Equal(coins + 1 + score * 3 / 10, SaveLoad.GetInt("Points"));
        Assert.Equal(progress + score, SaveLoad.GetInt("TotalProgress"));
        // The over panel is not shown at once but appears within the next 30 frames, with the new
        // high score label.
        Assert.False(M.OverPanel.activeSelf);
        Harness.Frames(30);
        Assert.True(M.OverPanel.activeSelf && M.NewHighScoreTXT.activeSelf);
        Assert.Equal("GameOver", M.SetTheScene.SceneName);
        Assert.Equal((score * 3).ToString(), Scenes.Get<Text>("OverScore").text);

        // The second run dies at once with a lower score, so the saved high score stays and only
        // the plain game-over label shows.
        M.Restart();
        Harness.Frames(2);
        player next = M.ThePlayer.GetComponent<player>();
        next.speed = 0;
        Place(M.MinesPrfb[0], next.transform.position);
        Harness.Frames(40);
        Assert.True(M.GameEnd);
        Assert.Equal(score * 3, SaveLoad.GetInt("HighScore"));
        Assert.True(M.GameOverTXT.activeSelf && !M.NewHighScoreTXT.activeSelf);

        // The stats labels: a saved score above the high score becomes the high score.
        SaveLoad.SetInt("Score", score * 3 + 1);
        // GameOver on the home manager compares the saved "Score" key with "HighScore" and writes
        // the larger value to both the save and the stats label.
        Scenes.Get<HomeManger>("HomeManger").GameOver();
        Assert.Equal(score * 3 + 1, SaveLoad.GetInt("HighScore"));
        Assert.Equal((score * 3 + 1).ToString(), Scenes.Get<Text>("StatsHighScore").text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATowerRollBeyondTheLastPrefabTakesTheLastOne()
    {
        Harness.StartRound(0, level: 3);
        // With a single prefab left, any roll above index 0 must fall back to the last entry,
        // which is the original fifth tower row.
        M.TowersPrfb = new[] { M.TowersPrfb[4] };
        Harness.Frames(150);
        Assert.Equal("TowerRow4(Clone)", Assert.Single(All<PowersCheck>()).name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AfterLevellingUpFromFourToFiveTheNextBossIsTierTwo()
    {
        Harness.Boot(level: 4);
        // Set so that the progress this short round adds moves the saved Level from 4 to 5.
        SaveLoad.SetInt("TotalProgress", 1799);
        M.StartGame(0);
        Harness.Frames(60);
        player tank = M.ThePlayer.GetComponent<player>();
        tank.speed = 0;
        Place(M.MinesPrfb[0], tank.transform.position);
        // Six seconds give the game-over handling time to write the new level.
        Wait(6);
        Assert.Equal(5, SaveLoad.GetInt("Level"));

        M.Home();
        M.StartGame(0);
        Harness.Frames(2);
        M.ThePlayer.GetComponent<player>().speed = 0;
        Wait(55.5f);
        Assert.True(Scenes.Find("TheBoss").activeSelf);
        // The boss of the next round reads the new level and comes in at tier 2.
        Assert.Equal(2, Scenes.Get<Boss>("TheBoss").Level);
    }

    [Fact]
    public void AShieldHoldsThreeChargesAndTheFourthHitKills()
    {
        player tank = StillTank();
        // Four pick-ups, yet the shield holds only three charges, shown by the third ring being
        // active.
        for (int i = 0; i < 4; i++) tank.SheildPowerGet();
        Transform rings = tank.shldFX.transform.GetChild(0);
        Assert.True(rings.GetChild(2).gameObject.activeSelf);
        for (int hit = 1; hit <= 3; hit++)
        {
            Place(M.MinesPrfb[0], tank.transform.position);
            Harness.Frames(5);
            Assert.False(M.GameEnd);
            // The second ring stays on only after the first hit, while two charges remain; after
            // the second and third hits it is off.
            Assert.Equal(hit == 1, rings.GetChild(1).gameObject.activeSelf);
        }
        Assert.False(tank.shldFX.activeSelf);
        Place(M.MinesPrfb[0], tank.transform.position);
        Harness.Frames(5);
        Assert.True(M.GameEnd);

        // The sliding wreck running into another enemy does not die again.
        tank.speed = 4;
        Place(M.MinesPrfb[0], tank.transform.position);
        Harness.Frames(2);
        // Hitting the mine as a wreck only cuts speed by a tenth, from 4 to 3.6.
        Assert.Equal(3.6f, tank.speed, 3);
    }

    [Fact]
    public void AWokenRobotTurnsToWalkAtTheTank()
    {
        player tank = StillTank();
        // The robot's first child is the moving part, and 1.2 units ahead of the tank is close
        // enough for it to wake within 40 frames.
        Transform robot = Place(M.RobotsPrfb[0], tank.transform.position + Vector3.up * 1.2f).transform.GetChild(0);
        Harness.Frames(40);
        Assert.True(robot.GetComponent<MovingEnemy>().Activate);
        tank.transform.position = robot.position + new Vector3(-2.5f, -1.5f);
        Harness.Frames(30);
        // Within 30 frames the robot's down direction points within 10 degrees of the tank's new
        // position, below and to its left.
        Assert.InRange(Vector3.Angle(-robot.up, tank.transform.position - robot.position), 0f, 10f);
        Assert.False(M.GameEnd);
        Assert.Empty(Engine.Errors);
    }
}
