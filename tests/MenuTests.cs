/*
 * Exercises the in-round menus and a range of game components. These include reward and
 * interstitial counting after game over, how Escape pauses and quits, restart and home, the
 * tutorial's steps, parsing of friends and top-score JSON, screenshot sharing, and small effect
 * scripts such as explosions, rocks, particles, flashes, lasers, bolts and the steering wheel.
 * Tests start a round with Harness.StartRound or boot with Harness.Boot, drive time with
 * Harness.Frames and input with Key and Harness.Pointer, and read results from SaveLoad, scene
 * objects and captured logs. Several effect tests add a component to an inactive bare GameObject
 * and set its fields before activating it, so the component's enable-time code sees those values.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The eight bytes every PNG file begins with.
    /// </summary>
    static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

    /// <summary>
    /// Serializable with public fields, so JsonHelper can fill it from an array of objects.
    /// </summary>
    [Serializable]
    public class Entry { public string name; public int score; }

    [Fact]
    public void X2CoinsAfterARoundPaysTheRewardCoins()
    {
        Harness.StartRound(0, level: 2);
        Manger m = Harness.Manger;
        m.GameOver();
        Harness.Frames(40);
        // The reward button's third child shows the coins the X2 button pays; at level 2 it reads
        // 100.
        Assert.Equal("100", m.RewordedButton.transform.GetChild(2).GetComponent<Text>().text);
        Assert.True(m.RewordedButton.interactable);
        int points = SaveLoad.GetInt("Points");

        // GetX2Coins pays those coins once, updates the home points and disables the button.
        m.GetX2Coins();
        Assert.Equal(points + 100, SaveLoad.GetInt("Points"));
        Assert.False(m.RewordedButton.interactable);
        Assert.Equal((points + 100).ToString(), Scenes.Get<Text>("HomePoints").text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RewardCoinsAreTheRoundsCoinsWithAFloorOf50PerLevel_AndOnlyTheX2ButtonPays()
    {
        // A level 0 round with no coins still offers 50, while 80 coins at level 1 are offered as
        // they are.
        Assert.Equal("50", RewardAfterRound(level: 0, coins: 0));
        Assert.Equal("80", RewardAfterRound(level: 1, coins: 80));

        Manger m = Harness.Manger;
        m.Home();
        Harness.Frames(2);
        int points = SaveLoad.GetInt("Points");
        // Starting a random skin from home pays nothing and leaves the X2 button usable, so only
        // the X2 button pays.
        Scenes.Get<tanksSelect>("TanksSelect").SelectRandom();
        Assert.Equal(points, SaveLoad.GetInt("Points"));
        Assert.True(m.RewordedButton.interactable);
    }

    [Fact]
    public void EverySecondGameOverAsksAnInterstitial_WhichResetsTheCountAsX2Does()
    {
        Harness.StartRound(0);
        Manger m = Harness.Manger;
        // Two game overs in one round count once: AdsCount is 1, and the X2 reward resets it to 0.
        m.GameOver();
        m.GameOver();
        Harness.Frames(40);
        Assert.Equal(1, SaveLoad.GetInt("AdsCount"));
        m.GetX2Coins();
        Assert.Equal(0, SaveLoad.GetInt("AdsCount"));

        // Each round's game over adds one to the count. On the second round it reaches 2 at once,
        // is still 2 after 20 more frames, and is back to 0 by 30, the delay after which the
        // interstitial is asked for.
        for (int round = 1; round <= 2; round++)
        {
            m.Restart();
            Harness.Frames(2);
            m.GameOver();
            Harness.Frames(round == 1 ? 40 : 0);
            Assert.Equal(round, SaveLoad.GetInt("AdsCount"));
        }
        Harness.Frames(20);
        Assert.Equal(2, SaveLoad.GetInt("AdsCount"));
        Harness.Frames(10);
        Assert.Equal(0, SaveLoad.GetInt("AdsCount"));
    }

    [Fact]
    public void EscapePausesAndResumesARound_RestartOrHomeFromThePauseClosesIt()
    {
        Harness.StartRound(0);
        Manger m = Harness.Manger;
        // Escape in a round pauses it: time scale 0, pause panel shown, joystick hidden. A second
        // Escape undoes all three without opening the quit prompt.
        Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(m.PausePanel.activeSelf);
        Assert.False(Scenes.Find("Joystick").activeSelf);

        Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(m.PausePanel.activeSelf);
        Assert.True(Scenes.Find("Joystick").activeSelf);
        Assert.False(m.QuitPanel.activeSelf);

        // Restarting from the pause restores time scale 1 and closes the panel, and Escape can
        // then pause the new round.
        Key(KeyCode.Escape);
        m.Restart();
        Harness.Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(m.PausePanel.activeSelf);
        Key(KeyCode.Escape);
        Assert.True(m.PausePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        // Going home from the pause closes the panel as well.
        m.Home();
        Harness.Frames(1);
        Assert.False(m.PausePanel.activeSelf);
        Assert.True(Scenes.Find("Home").activeSelf);
    }

    [Fact]
    public void EscapeAtHomeOpensAndClosesTheQuitPrompt()
    {
        Harness.Boot();
        Manger m = Harness.Manger;
        // At home, Escape toggles the quit prompt and leaves the time scale at 1.
        Key(KeyCode.Escape);
        Assert.True(m.QuitPanel.activeSelf);
        Key(KeyCode.Escape);
        Assert.False(m.QuitPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseDoesNothingBeforeARound_AndEscapeAfterGameOverAsksToQuit()
    {
        Harness.Boot();
        Manger m = Harness.Manger;
        // Pause before a round has started does nothing.
        m.Pause();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(m.PausePanel.activeSelf);

        Harness.StartRound(0);
        m = Harness.Manger;
        // After game over, Escape opens the quit prompt instead of pausing.
        m.GameOver();
        Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(m.PausePanel.activeSelf);
        Assert.True(m.QuitPanel.activeSelf);
    }

    [Fact]
    public void RestartStartsAFreshRoundWithTheSavedSkin()
    {
        Harness.StartRound(0);
        Manger m = Harness.Manger;
        // Restart uses the SelectedSkin saved here, even though it is changed mid-round.
        SaveLoad.SetInt("SelectedSkin", 3);
        Harness.Frames(120);
        GameObject old = m.ThePlayer;
        m.GameOver();
        Harness.Frames(40);
        Assert.NotEqual(0, Manger.Score);

        // Restart zeroes the static Score at once. The old tank is gone only after the next frame,
        // replaced by one built from skin 3.
        m.Restart();
        Assert.Equal(0, Manger.Score);
        Harness.Frames(1);
        Assert.True(old == null);
        Assert.StartsWith(Scenes.SkinNames[3] + "Tank", m.ThePlayer.name);
        Assert.True(m.StartTheGame);
        Assert.False(m.GameEnd);
        Assert.False(m.OverPanel.activeSelf);
        Assert.Equal("GamePlay", m.SetTheScene.SceneName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HomeEndsTheRoundAndShowsTheHomeScreen()
    {
        Harness.StartRound(1);
        Manger m = Harness.Manger;
        Harness.Frames(30);
        // Home switches the scene, destroys the tank and hides every GameOnStuff object.
        m.Home();
        Harness.Frames(1);
        Assert.Equal("Home", m.SetTheScene.SceneName);
        Assert.True(Scenes.Find("Home").activeSelf);
        Assert.False(Scenes.Find("GamePlay").activeSelf);
        Assert.True(m.ThePlayer == null);
        Assert.False(m.StartTheGame);
        Assert.All(m.GameOnStuff, g => Assert.False(g.activeSelf));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TutorialAdvancesByPointsAndTargetsAndEndsWithALevelUp()
    {
        Harness.StartRound(0, level: 0);
        Manger m = Harness.Manger;
        // At level 0 the tutorial shows its instructions, and the loop waits up to 900 frames for
        // eight pickups.
        Assert.True(m.Instraction.activeSelf);
        for (int i = 0; i < 900 && Manger.CollectedPoints < 8; i++) Harness.Frames(1);
        Assert.Equal(8, Manger.CollectedPoints);

        // After these four AddPoint calls no Point objects remain, and both the second instruction
        // child and the tank's TutCont are shown.
        m.AddPoint(9);
        m.AddPoint(1);
        m.AddPoint(9);
        m.AddPoint(1);
        Harness.Frames(1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Point>());
        Assert.True(m.Instraction.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(m.ThePlayer.GetComponent<player>().TutCont.activeSelf);

        // The first target stands at x 0. A shot destroys it within 40 frames, and the next target
        // appears at x 3.
        Target target = WaitForTarget();
        Assert.Equal(0f, target.transform.position.x, 2);
        m.Fire();
        Harness.Frames(40);
        Assert.True(target == null);
        Assert.Equal(3f, WaitForTarget().transform.position.x, 2);

        // Two more steps end the tutorial, and within 300 frames the round ends with level 1
        // saved.
        m.tutorialStepUp();
        m.tutorialStepUp();
        Harness.Frames(300);
        Assert.Equal(1, SaveLoad.GetInt("Level"));
        Assert.True(m.GameEnd);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TutorialStepsOnThePickupAfterTheThreshold_AndOnlyFireHitsTheTarget()
    {
        Harness.StartRound(0, level: 0);
        Manger m = Harness.Manger;
        // With 6 already collected, one pickup keeps the column of points at x 0; the next pickup
        // passes the threshold and spawns new points at x 3.
        Manger.CollectedPoints = 6;
        m.AddPoint(1);
        Harness.Frames(120);
        Point[] column = UnityEngine.Object.FindObjectsOfType<Point>();
        Assert.NotEmpty(column);
        Assert.All(column, p => Assert.Equal(0f, p.transform.position.x));

        m.AddPoint(1);
        Harness.Frames(90);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Point>(), p => p.transform.position.x == 3f);

        // A plain Rigidbody2D with a circle collider placed on the target does not destroy it;
        // only the tank's fire does.
        m.tutorialStepUp();
        m.tutorialStepUp();
        Target target = WaitForTarget();
        GameObject rock = new GameObject("Rock", typeof(Rigidbody2D), typeof(CircleCollider2D));
        rock.transform.position = target.transform.position;
        Harness.Frames(40);
        Assert.False(target == null);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Target>());
    }

    [Fact]
    public void FriendsListAddsThePlayerSkipsBadEntriesAndSortsHighestFirst()
    {
        Harness.Boot(toGame: false);
        // The profile reply saves the picture link and the name used for the player's own entry.
        jsonManager.GetProfileInfo("{\"profile\":\"https://pics.example/me.png\",\"name\":\"Me\"}");
        Assert.Equal("https://pics.example/me.png", SaveLoad.GetString("PicURL"));
        Assert.Equal("Me", SaveLoad.GetString("MyName"));
        SaveLoad.SetInt("HighScore", 50);

        // Bob's score is a string and Dee's entry lacks the picture and screen-name fields, so
        // both are left out. The player is added with HighScore 50 and PicURL, and the list is
        // sorted highest first: Cy 90, Me 50, Ann 30.
        jsonManager.GetFreindsList("{\"friend_list\":[" + Friend("Ann", "30") + "," + Friend("Bob", "\"lots\"") + ","
            + "{\"id\":\"9\",\"name\":\"Dee\",\"score\":70}," + Friend("Cy", "90") + "]}");
        Assert.Equal(new[] { "Cy", "Me", "Ann" }, jsonManager.FriendsList.Select(f => f.TheName));
        Assert.Equal(new[] { 90, 50, 30 }, jsonManager.FriendsList.Select(f => f.score));
        Assert.Equal("https://pics.example/me.png", jsonManager.FriendsList[1].image_url);
        Assert.Equal("Cy_", jsonManager.FriendsList[0].screen_name);

        // A reply without friend_list throws and leaves the list empty rather than keeping the
        // earlier entries.
        Assert.ThrowsAny<Exception>(() => jsonManager.GetFreindsList("{\"friends\":[]}"));
        Assert.Empty(jsonManager.FriendsList);
    }

    [Fact]
    public void TopScoresKeepTheServersOrderAndEndWithThePlayer()
    {
        Harness.Boot(toGame: false);
        SaveLoad.SetString("MyName", "Me");
        SaveLoad.SetInt("HighScore", 500);
        // Ann and Cy keep the server's order and Bob's non-numeric score drops him. The player
        // comes last with HighScore 500, even though that score is the highest.
        jsonManager.GetTopScoreList("{\"players\":[" + Player("Ann", "300") + "," + Player("Bob", "x") + "," + Player("Cy", "100") + "]}");
        Assert.Equal(new[] { "Ann", "Cy", "Me" }, jsonManager.TopScoreList.Select(t => t.TheName));
        Assert.Equal(new[] { 300, 100, 500 }, jsonManager.TopScoreList.Select(t => t.score));
        Assert.Equal("Me", jsonManager.TopScoreList[2].screen_name);
    }

    [Fact]
    public void JsonHelperParsesATopLevelArray()
    {
        // Top-level arrays of numbers and of objects parse in order, and an empty array gives an
        // empty result.
        Assert.Equal(new[] { 3, 1, 2 }, JsonHelper.getJsonArray<int>("[3,1,2]"));
        Entry[] entries = JsonHelper.getJsonArray<Entry>("[{\"name\":\"Ann\",\"score\":5},{\"name\":\"Bob\",\"score\":7}]");
        Assert.Equal(new[] { "Ann", "Bob" }, entries.Select(e => e.name));
        Assert.Equal(new[] { 5, 7 }, entries.Select(e => e.score));
        Assert.Empty(JsonHelper.getJsonArray<int>("[]"));
    }

    [Fact]
    public void ShareSavesTheScreenshotWithTheMessageInTheSavedLanguage()
    {
        string save = Harness.Boot();
        HomeManger home = Scenes.Get<HomeManger>("HomeManger");
        SaveLoad.SetInt("HighScore", 42);
        SaveLoad.SetBool("Eng", true);
        // ShareIt runs once per language. Its log carries the message with HighScore 42, and the
        // screenshot is saved as Screenshot.png in the save folder.
        string english = Harness.Captured(home.ShareIt);
        SaveLoad.SetBool("Eng", false);
        string arabic = Harness.Captured(home.ShareIt);

        Assert.Contains("I've Scored 42 in #KingOfTanks", english);
        Assert.Contains("حصلت على 42 في #KingOfTanks", arabic);
        Assert.DoesNotContain("I've Scored", arabic);
        Assert.Equal(PngSignature, File.ReadAllBytes(Path.Combine(save, "Screenshot.png")).Take(8));
    }

    [Fact]
    public void TheGameOverShareButtonWritesATimestampedPngAfterTheFrame()
    {
        Harness.StartRound(0);
        string save = Application.persistentDataPath;
        Harness.Manger.GameOver();
        Harness.Frames(40);
        Scenes.Get<ShareImageCanvas>("ShareButton").ButtonShare();
        // Nothing is written when the button is pressed; the timestamped PNG appears only after
        // the next frame.
        Assert.Empty(Pngs(save));
        Harness.Frames(1);
        string png = Assert.Single(Pngs(save));
        Assert.Equal(PngSignature, File.ReadAllBytes(png).Take(8));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ExplosionsThrowTheirPartsAndDebrisFliesAlongItsDirection()
    {
        Harness.Boot();
        Manger m = Harness.Manger;
        explode blast = UnityEngine.Object.Instantiate(m.Explossion, new Vector3(0, 5, 0), Quaternion.identity).GetComponent<explode>();
        Skterma debris = UnityEngine.Object.Instantiate(m.PlayerSkins[0].GetComponent<weapon>().FirePrfb.GetComponent<Fire>().EnemySktermaPrf).GetComponent<Skterma>();
        // Set with (6, 0, 0) sends the debris to the right: every part moves faster than 0.5 in x
        // and is tinted away from white.
        debris.Set(new Vector3(6, 0, 0));
        Harness.Frames(1);
        // One frame after spawning, every explosion part has both velocity and spin.
        Assert.All(blast.Parts, p => Assert.NotEqual(Vector2.zero, p.velocity));
        Assert.All(blast.Parts, p => Assert.NotEqual(0f, p.angularVelocity));
        Assert.All(debris.Parts, p => Assert.True(p.velocity.x > 0.5f));
        Assert.All(debris.Parts, p => Assert.NotEqual(Color.white, p.GetComponent<SpriteRenderer>().color));
    }

    [Fact]
    public void TheTracksRocksJitterWithinATenth()
    {
        Harness.Boot();
        // Game1 is loaded over the booted scenes to reach its Rocks pile.
        Engine.Load("Game1");
        GameObject pile = Scenes.Find("Rocks");
        Transform[] rocks = pile.GetComponentsInChildren<Transform>().Where(t => t != pile.transform).ToArray();
        Vector3[] start = rocks.Select(r => r.position).ToArray();
        // After one frame each rock stays within 0.1 of its start in x and y with z at 0, at least
        // one rock has moved, and the pile itself stays at the origin.
        Harness.Frames(1);
        for (int i = 0; i < rocks.Length; i++)
        {
            Assert.InRange(rocks[i].position.x - start[i].x, -0.1f, 0.1f);
            Assert.InRange(rocks[i].position.y - start[i].y, -0.1f, 0.1f);
            Assert.Equal(0f, rocks[i].position.z);
        }
        Assert.Contains(rocks, r => r.position.x != start[Array.IndexOf(rocks, r)].x);
        Assert.Equal(Vector3.zero, pile.transform.position);
    }

    [Fact]
    public void ParticlesGetTheirSortingAndTankTailsFollowTheTank()
    {
        player tank = Harness.StartRound(0);
        tankTailRotate tails = tank.GetComponent<tankTailRotate>();
        // Both tank tails draw at sorting order -1.
        Assert.All(new[] { tails.tanktail, tails.tanktail2 }, t => Assert.Equal(-1, t.GetComponent<Renderer>().sortingOrder));
        GameObject sparks = new GameObject("Sparks");
        // The object stays inactive while Layer, Sort and Trail are set, and the assertions follow
        // activation with no frame between, so the sorter applies them as the object is enabled.
        sparks.SetActive(false);
        sparks.AddComponent<ParticleSystem>();
        Renderer renderer = sparks.AddComponent<Renderer>();
        TrailRenderer trail = new GameObject("Trail").AddComponent<TrailRenderer>();
        ParticleSorter sorter = sparks.AddComponent<ParticleSorter>();
        sorter.Layer = "Effects";
        sorter.Sort = 5;
        sorter.Trail = trail;
        sparks.SetActive(true);
        Assert.Equal(("Effects", 5), (renderer.sortingLayerName, renderer.sortingOrder));
        // The trail gets the same layer at one order lower, so 5 gives 4.
        Assert.Equal(("Effects", 4), (trail.sortingLayerName, trail.sortingOrder));

        // Dragging from the middle to the right at 20% height turns the tank away from 90 degrees.
        // Both tails' start rotation then equals the tank's z angle negated and converted to
        // radians.
        Harness.Pointer(0.5f, 0.2f, true);
        Harness.Pointer(0.8f, 0.2f, true);
        Harness.Frames(20);
        float z = tank.transform.eulerAngles.z;
        Assert.NotEqual(90f, z, 1);
        Assert.Equal(-Mathf.Deg2Rad * z, tails.tanktail.main.startRotation.constant, 4);
        Assert.Equal(-Mathf.Deg2Rad * z, tails.tanktail2.main.startRotation.constant, 4);
    }

    [Fact]
    public void LeftBehindObjectsAreCleared_AndFlashesHideAfterHalfASecond()
    {
        Harness.Boot();
        float camY = Camera.main.transform.position.y;
        // An object 20 units below the camera survives 470 frames and is gone by 490, while one 10
        // below survives. Moving that one to 16 below removes it within 155 frames.
        GameObject far = new GameObject("Far", typeof(DestroyWhenDone));
        far.transform.position = new Vector3(0, camY - 20, 0);
        GameObject near = new GameObject("Near", typeof(DestroyWhenDone));
        near.transform.position = new Vector3(0, camY - 10, 0);
        Harness.Frames(470);
        Assert.False(far == null);
        Harness.Frames(20);
        Assert.True(far == null);
        Assert.False(near == null);
        near.transform.position = new Vector3(0, camY - 16, 0);
        Harness.Frames(155);
        Assert.True(near == null);

        // onEnable hides its object between 25 and 31 frames after it appears, and re-enabling
        // starts that wait again.
        GameObject flash = new GameObject("Flash", typeof(onEnable));
        Harness.Frames(25);
        Assert.True(flash.activeSelf);
        Harness.Frames(6);
        Assert.False(flash.activeSelf);
        flash.SetActive(true);
        Harness.Frames(31);
        Assert.False(flash.activeSelf);
    }

    [Fact]
    public void LaserBeamGrowsToItsWidthAndClosesBeforeHiding()
    {
        Harness.Boot();
        GameObject beam = new GameObject("Beam");
        beam.SetActive(false);
        // The target width of 3 is set while the object is inactive. On enable the beam's x scale
        // drops to 0 and grows back to 3 within 60 frames.
        beam.transform.localScale = new Vector3(3, 1, 1);
        LazerLight light = beam.AddComponent<LazerLight>();
        light.SmothTime = 0.05f;
        beam.SetActive(true);
        Assert.Equal(0f, beam.transform.localScale.x);
        Harness.Frames(60);
        Assert.Equal(3f, beam.transform.localScale.x, 1);

        // CLose shrinks the beam over several frames and hides it once closed, and re-enabling
        // starts again from width 0.
        light.CLose();
        Harness.Frames(5);
        Assert.True(beam.activeSelf);
        Assert.InRange(beam.transform.localScale.x, 0.01f, 2.9f);
        Harness.Frames(60);
        Assert.False(beam.activeSelf);
        beam.SetActive(true);
        Assert.Equal(0f, beam.transform.localScale.x);
    }

    [Fact]
    public void LightningBoltSpansBothEndpoints()
    {
        Harness.Boot();
        KhrabaBolt bolt = UnityEngine.Object.Instantiate(Harness.Manger.TheBoss.GetComponent<Boss>().Khraba).GetComponent<KhrabaBolt>();
        Vector3 from = new Vector3(1, 2, 0), to = new Vector3(-3, 9, 0);
        // Fire places the bolt's start and target objects at the two points and logs Lightning
        // bolt.
        string log = Harness.Captured(() => bolt.Fire(from, to));
        Assert.Equal(from, bolt.StartOpj.position);
        Assert.Equal(to, bolt.TargetOpj.position);
        Assert.Contains("Lightning bolt", log);
    }

    [Fact]
    public void WheelSteersByTheDragSideAndFiresOnRelease()
    {
        player tank = Harness.StartRound(1);
        // The tank is disabled so that only the wheel reacts to the pointer.
        tank.enabled = false;
        weapon gun = tank.GetComponent<weapon>();
        WheelControler wheel = Wheel();
        Assert.True(wheel.OnPc);

        // Dragging right of where the press began gives a Direction below -0.3, and dragging left
        // gives one above 0.3. The gun stays ready while the press is held, and releasing fires
        // it.
        Harness.Pointer(0.5f, 0.1f, true);
        Harness.Pointer(0.8f, 0.1f, true);
        Assert.True(wheel.Direction < -0.3f);
        Harness.Pointer(0.2f, 0.1f, true);
        Assert.True(wheel.Direction > 0.3f);
        Assert.True(gun.FireReady);
        Harness.Pointer(0.2f, 0.1f, false);
        Assert.False(gun.FireReady);

        // The gun is ready again within 60 frames. After game over, a press and release no longer
        // fire it.
        Harness.Frames(60);
        Assert.True(gun.FireReady);
        Harness.Manger.GameOver();
        Harness.Pointer(0.5f, 0.1f, true);
        Harness.Pointer(0.5f, 0.1f, false);
        Assert.True(gun.FireReady);
    }

    /// <summary>
    /// Plays a round at the given level with its collected coins forced to the given value, ends
    /// it, and returns the reward shown on the X2 button.
    /// </summary>
    static string RewardAfterRound(int level, int coins)
    {
        Harness.StartRound(0, level);
        Manger.CollectedPoints = coins;
        Harness.Manger.GameOver();
        Harness.Frames(40);
        return Harness.Manger.RewordedButton.transform.GetChild(2).GetComponent<Text>().text;
    }

    /// <summary>
    /// Polls for up to 300 frames for a Target and returns null if none appears.
    /// </summary>
    static Target WaitForTarget()
    {
        for (int i = 0; i < 300 && !UnityEngine.Object.FindObjectOfType<Target>(); i++) Harness.Frames(1);
        return UnityEngine.Object.FindObjectOfType<Target>();
    }

    /// <summary>
    /// The wheel is parented to the main camera before its component is added.
    /// </summary>
    static WheelControler Wheel()
    {
        GameObject wheel = new GameObject("Wheel");
        wheel.transform.SetParent(Camera.main.transform);
        return wheel.AddComponent<WheelControler>();
    }

    /// <summary>
    /// The frame after the press lets the game's Update read it.
    /// </summary>
    static void Key(KeyCode key)
    {
        Engine.PressKey(key);
        Harness.Frames(1);
    }

    /// <summary>
    /// Only files named like a timestamp count: four digits, two pairs of digits and six digits,
    /// joined by hyphens.
    /// </summary>
    static string[] Pngs(string folder) =>
        Directory.GetFiles(folder, "*.png").Where(f => Regex.IsMatch(Path.GetFileName(f), @"^\d{4}-\d\d-\d\d-\d{6}\.png$")).ToArray();

    /// <summary>
    /// Builds one friend entry. The score is inserted raw, so a quoted value makes it non-numeric,
    /// and screen_name is the name plus an underscore.
    /// </summary>
    static string Friend(string name, string score) =>
        "{\"id\":\"" + name.Length + "\",\"profile_image_url_https\":\"https://pics.example/" + name + ".png\",\"score\":" + score
        + ",\"name\":\"" + name + "\",\"screen_name\":\"" + name + "_\"}";

    /// <summary>
    /// Builds one top-score entry; a score of x is written as a quoted string rather than a number.
    /// </summary>
    static string Player(string name, string score) =>
        "{\"profile\":\"https://pics.example/" + name + ".png\",\"score\":" + (score == "x" ? "\"x\"" : score)
        + ",\"name\":\"" + name + "\",\"screen_name\":\"" + name + "\"}";
}
