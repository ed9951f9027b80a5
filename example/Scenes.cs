/*
 * Builds every GameObject of the two scenes in code, from cameras and managers down to buttons,
 * colliders and prefab templates, and wires each component's fields to the objects it needs. Boot
 * resets the engine, installs Build as the scene builder and loads "Start"; Build clears the
 * shared lists and runs the builder for the named scene. Every object made goes through Make,
 * which records it in `built`; Prefab later takes a template and all its children back out of that
 * list, so Find sees only scene objects. The Game1 builder must make prefabs first, because the
 * carousel, the shots and the bosses read the prefab fields it fills in.
 */
using System.Collections.Generic;
using System.Linq;
using CnControls;
using DigitalRuby.ThunderAndLightning;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Type = System.Type;

/// <summary>
/// Builds the game's two scenes, "Start" and "Game1", out of GameObjects, as the scene files would hold
/// them. Art is blank. UI sits under canvas roots scaled 0.01, so UI positions are in pixels.
/// </summary>
public static class Scenes
{
    /// <summary>Skins of the carousel; skin 0 fires the Fire shot, skin i > 0 a Shoot of WeaponType i - 1.</summary>
    public static readonly string[] SkinNames = { "Classic", "Cannon", "Boomerang", "Laser", "Lightning", "Shotgun", "Sword", "Bouncer" };
    /// <summary>
    /// Price per skin, indexed like SkinNames; both arrays hold eight entries and must stay in
    /// step, as must ReloadTimes and FireSpeeds, since Tank and BuildCarousel index them all by
    /// skin number.
    /// </summary>
    public static readonly int[] SkinPrices = { 0, 0, 100, 250, 400, 550, 700, 900 };
    /// <summary>
    /// Weapon reload time per skin, copied into weapon.ReloadTime by Tank; for example, skin 2 gets
    /// 1.2.
    /// </summary>
    static readonly float[] ReloadTimes = { 0.45f, 0.45f, 1.2f, 0.6f, 0.9f, 0.9f, 0.7f, 1f };
    /// <summary>
    /// Shot speed per skin, copied into weapon.FireSpeed; entries 4, 5 and 6 are zero and are
    /// passed on unchanged.
    /// </summary>
    static readonly float[] FireSpeeds = { 18, 18, 14, 26, 0, 0, 0, 14 };
    /// <summary>
    /// Tower x positions for each TowerRow prefab; row i becomes Manger.TowersPrfb[i], and TowerRow
    /// places power holders in the gaps these leave.
    /// </summary>
    static readonly float[][] TowerRows = {
        new[] { 0f }, new[] { -2.5f, 2.5f }, new[] { -3f, 0f }, new[] { 0f, 3f }, new[] { -3f, -1.5f, 1.5f, 3f }, new[] { -1.5f, 1.5f } };
    /// <summary>
    /// Coins for each day of the daily prize, one Day object per entry, so seven entries give Day1
    /// to Day7.
    /// </summary>
    public static readonly int[] DailyPrizes = { 100, 150, 200, 250, 300, 400, 500 };

    /// <summary>Screen groups and popups, in scene order; `show` lists the open ones.</summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();
    /// <summary>
    /// Every object Make creates for the current scene, inactive ones included; Find falls back on
    /// it, Build empties it, and Prefab removes templates from it.
    /// </summary>
    static readonly List<GameObject> built = new List<GameObject>();

    /// <summary>
    /// Prefab templates kept between BuildPrefabs and the later builders; Shot, MineObject and
    /// BuildBoss read them, so they are null until BuildPrefabs has run.
    /// </summary>
    static GameObject explosion, smallExplosion, boltExplosion, dirt, towerDebris, robotDebris, iceDebris, shell;
    /// <summary>
    /// Boss weapons and pick-ups, set in BuildPrefabs and handed to each boss by BuildBoss.
    /// </summary>
    static GameObject mine, bossFire, bossLazzer, bossBlast, bossBolt, destroyAllPower, shieldPower;

    /// <summary>
    /// Starts the game: after Engine.Reset, the data path and the scene builder are set, and only
    /// then is "Start" loaded, so the load already has Build in place.
    /// </summary>
    public static void Boot(string dataPath)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Engine.SceneBuilder = Build;
        Engine.Load("Start");
    }

    /// <summary>
    /// Turns a scene name into objects; only "Start" and "Game1" are known, and any other name
    /// throws ArgumentException.
    /// </summary>
    public static void Build(string sceneName)
    {
        // Both lists are cleared before building so a new scene never finds or registers objects
        // left over from the previous one.
        built.Clear();
        Panels.Clear();
        if (sceneName == "Start") BuildStart();
        else if (sceneName == "Game1") BuildGame();
        else throw new System.ArgumentException("No scene named " + sceneName);
    }

    /// <summary>The active scene object of that name, else an inactive one of the scene (not a prefab).</summary>
    public static GameObject Find(string name)
    {
        // GameObject.Find returns only active objects, so hidden panels and popups are looked up
        // in `built` instead; the `g &&` test skips entries that have since been destroyed, and
        // with duplicate names the first built wins.
        GameObject go = GameObject.Find(name);
        return go ? go : built.FirstOrDefault(g => g && g.name == name);
    }

    /// <summary>
    /// Returns null, not an exception, when no object has that name; the component itself may still
    /// be null if the object lacks it.
    /// </summary>
    public static T Get<T>(string name) where T : Component
    {
        GameObject go = Find(name);
        return go ? go.GetComponent<T>() : null;
    }

    // ---- the first scene ----

    static void BuildStart()
    {
        // The Start scene: a language choice, a loading popup, two hints, the title in both
        // languages and a connection checker.
        GameObject canvas = Canvas("Canvas");
        // LoadScene is given its popups and hints as fields; each is registered through Panel and
        // starts hidden, so they are all found in Panels.
        LoadScene load = Ui("LoadScene", canvas, 0, 0, typeof(LoadScene)).GetComponent<LoadScene>();
        load.LanguagePop = Panel(Ui("LanguagePop", load.gameObject, 0, 0), false);
        Label("Question", load.LanguagePop, 0, 200, "Choose your language");
        Label("ArabicButton", load.LanguagePop, -200, 0, "عربي").gameObject.AddComponent<Button>();
        Label("EnglishButton", load.LanguagePop, 200, 0, "English").gameObject.AddComponent<Button>();
        load.NamePop = Panel(Ui("NamePop", load.gameObject, 0, 0), false);
        Label("Loading", load.NamePop, 0, 0, "Loading...");
        // Both hints share the same spot below the centre; they start hidden, so the shared spot
        // does not overlap them at start.
        load.Hint1 = Panel(Label("Hint1", load.gameObject, 0, -400, "Tip: drag to steer, lift your finger to fire").gameObject, false);
        load.Hint2 = Panel(Label("Hint2", load.gameObject, 0, -400, "Tip: pick-ups give your tank powers").gameObject, false);

        // The title holds an Arabic and an English label at the same spot, under a LangugeFix
        // object; only the Arabic label gets TextFix.
        GameObject title = Ui("Title", canvas, 0, 600, typeof(LangugeFix));
        Label("Ar", title, 0, 0, "ملك الدبابات").gameObject.AddComponent<TextFix>();
        Label("Eng", title, 0, 0, "King of Tanks");
        // Made with no parent, so it is a scene root rather than part of the canvas.
        Make("Connection", null, 0, 0, typeof(testConnection));
    }

    // ---- Game1 ----

    static void BuildGame()
    {
        // An orthographic camera at y 3.64 with size 7.2, so it sees 14.4 world units top to
        // bottom; the canvases below are placed at the same y to line up with it.
        GameObject cam = Make("Main Camera", null, 0, 0, typeof(Camera), typeof(CameraMovement), typeof(CameraMotionBlur), typeof(MotionBlur));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 3.64f, -10);
        Camera camera = cam.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 7.2f;

        Make("AdsManger", null, 0, 0, typeof(AdsManger));
        // Manger and LevelDesign sit on one object; later steps fill in Manger fields and hand
        // LevelDesign to the level-up panel.
        GameObject mangerObject = Make("Manger", null, 0, 0, typeof(Manger), typeof(LevelDesign));
        Manger manger = mangerObject.GetComponent<Manger>();
        LevelDesign levelDesign = mangerObject.GetComponent<LevelDesign>();
        HomeManger home = Make("HomeManger", null, 0, 0, typeof(HomeManger), typeof(NativeShare)).GetComponent<HomeManger>();
        // The NativeShare field is taken from the same object, since both components were added
        // together.
        home.NativeShare = home.GetComponent<NativeShare>();
        // Must come before BuildCarousel and BuildBoss: the carousel reads manger.PlayerSkins and
        // the bosses read the static prefab fields this fills.
        BuildPrefabs(manger);

        // The four screen groups hang under this canvas; only Home starts active, and all four go
        // into Panels in this order.
        SetTheScene screens = Canvas("SetTheScene", typeof(SetTheScene)).GetComponent<SetTheScene>();
        manger.SetTheScene = screens;
        GameObject homeGroup = Panel(Ui("Home", screens.gameObject, 0, 0), true);
        GameObject playGroup = Panel(Ui("GamePlay", screens.gameObject, 0, 0), false);
        GameObject overGroup = Panel(Ui("GameOver", screens.gameObject, 0, 0), false);
        GameObject levelUpGroup = Panel(Ui("LevelUp", screens.gameObject, 0, 0), false);

        // Home: progress, the skin carousel, the redeem button.
        GameObject top = Ui("HomeTop", homeGroup, 0, 800);
        // The home top row lays out picture, name, level, points and high score at x -400 to 400
        // in steps of 200 pixels.
        home.MyPic = Ui("MyPic", top, -400, 0, typeof(Image)).GetComponent<Image>();
        home.PlayerName = Label("PlayerName", top, -200, 0, "Player");
        home.level = Label("HomeLevel", top, 0, 0, "");
        home.point = Label("HomePoints", top, 200, 0, "");
        home.highScore = Label("HomeHighScore", top, 400, 0, "");
        home.LevelFiller = Bar("HomeLevelBar", "HomeLevelFiller", top, 0, -80);
        // The redeem button starts hidden and is not a Panel, so it is not listed in Panels.
        home.Redeem = Hidden(Label("RedeemButton", homeGroup, 400, 600, "Redeem").gameObject).AddComponent<Button>();
        tanksSelect carousel = BuildCarousel(homeGroup, manger);
        // The home elements Manger switches as one set: the top bar and the carousel.
        manger.HomeStuff = new[] { top, carousel.gameObject };

        // Game play: the HUD, the pause button, the joystick, the tutorial hints, the boss bars.
        GameObject hud = Hidden(Ui("GameHud", playGroup, 0, 850));
        // The HUD score and coin texts are kept in locals and joined with their game-over twins at
        // the end of this section.
        Text score = Label("ScoreText", hud, -300, 0, "0");
        Text coins = Label("CoinsText", hud, 300, 0, "0");
        manger.LevelTXTInGame = Label("GameLevel", hud, 0, 0, "");
        GameObject pause = Hidden(Ui("PauseButton", playGroup, 450, 850, typeof(Button)));
        // The joystick spans 1080 by 522 pixels at the bottom; Control hides it with a fully
        // transparent colour and shows it at half alpha.
        GameObject stick = Hidden(Ui("Joystick", playGroup, 0, -600, typeof(SimpleJoystick), typeof(Control)));
        stick.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 522);
        Control control = stick.GetComponent<Control>();
        control.HideColor = new Color(1, 1, 1, 0);
        control.ShowColor = new Color(1, 1, 1, 0.5f);
        Ui("Base", stick, 0, 0, typeof(Image));
        Ui("Knob", Ui("Stick", stick, 0, 0), 0, 0, typeof(Image));
        // The in-game set Manger toggles together: HUD, pause button and joystick, all built
        // hidden.
        manger.GameOnStuff = new[] { hud, pause, stick };
        // Two hints share the instruction panel; the collect hint starts visible and the shoot
        // hint hidden.
        manger.Instraction = Panel(Ui("Instraction", playGroup, 0, 300), false);
        Label("CollectHint", manger.Instraction, 0, 0, "Collect the coins");
        Hidden(Label("ShootHint", manger.Instraction, 0, 0, "Lift your finger to shoot the targets").gameObject);
        manger.TutGrop = Hidden(Ui("TutGrop", playGroup, 0, 0));

        // Game over.
        GameObject over = Panel(Ui("OverPanel", overGroup, 0, 0), false);
        // The game-over panel starts hidden inside the also hidden GameOver group, so both must be
        // activated for it to show.
        manger.OverPanel = over;
        manger.GameOverTXT = Label("GameOverText", over, 0, 700, "Game Over").gameObject;
        // Sits at the same spot as the Game Over text and starts hidden, so the two texts can swap
        // in place.
        manger.NewHighScoreTXT = Hidden(Label("NewHighScore", over, 0, 700, "New High Score!").gameObject);
        Text overScore = Label("OverScore", over, 0, 500, "0");
        Text overCoins = Label("OverCoins", over, 0, 400, "0");
        manger.XpTxts = Label("OverXp", over, 0, 300, "");
        manger.LevelTXT = Label("OverLevel", over, -300, 200, "");
        // The only label given a font size here; the rest keep the Text default.
        manger.LevelTXT.fontSize = 40;
        manger.LevelTXTInInfo = Label("OverLevelInfo", over, 300, 200, "");
        // Three fillers share the spot at y 100: a bar's inner RectTransform, a bare RectTransform
        // and an Image.
        manger.LevelFiller = Bar("OverLevelBar", "OverLevelFiller", over, 0, 100);
        manger.LevelFiller2 = Ui("OverLevelFiller2", over, 0, 100).GetComponent<RectTransform>();
        manger.LevelFiller3 = Ui("OverLevelFill", over, 0, 100, typeof(Image)).GetComponent<Image>();
        // The reward button holds an icon, a video image and an empty coins label, left to right
        // at x -100, 0 and 100.
        GameObject reward = Ui("RewordedButton", over, 0, -200, typeof(Button));
        Ui("Icon", reward, -100, 0, typeof(Image));
        Ui("Video", reward, 0, 0, typeof(Image));
        Label("Coins", reward, 100, 0, "");
        manger.RewordedButton = reward.GetComponent<Button>();
        Label("RestartButton", over, -200, -400, "Restart").gameObject.AddComponent<Button>();
        Label("HomeButton", over, 200, -400, "Home").gameObject.AddComponent<Button>();
        GameObject share = Label("ShareButton", over, 0, -550, "Share").gameObject;
        share.AddComponent<Button>();
        share.AddComponent<ShareImageCanvas>();
        // Hidden statistics texts that HomeManger writes to; all four share one spot.
        GameObject stats = Hidden(Ui("Stats", over, 0, 0));
        home.HScoreGO = Label("StatsHighScore", stats, 0, 0, "0");
        home.scoreGO = Label("StatsScore", stats, 0, 0, "0");
        home.pointGO = Label("StatsPoints", stats, 0, 0, "0");
        home.levelProgressGO = Label("StatsLevelProgress", stats, 0, 0, "0");
        // Each array pairs a HUD text with its game-over twin, so one update can write both.
        manger.ScoreTxts = new[] { score, overScore };
        manger.PointsCollectedTxts = new[] { coins, overCoins };

        // Level up: the new level's powers and enemies.
        Label("LevelUpText", levelUpGroup, 0, 600, "Level Up!");
        // The new level label gets a textFiller keyed "Level" and is left blank here.
        Label("NewLevel", levelUpGroup, 0, 480, "").gameObject.AddComponent<textFiller>().Key = "Level";
        Label("ContinueButton", levelUpGroup, 0, -600, "Continue").gameObject.AddComponent<Button>();
        // The power and enemy panel starts active inside the hidden LevelUp group, and LevelDesign
        // holds it both as a component and as a GameObject.
        GameObject pop = Panel(Ui("POP", levelUpGroup, 0, 0, typeof(PowerEnemyProgress)), true);
        PowerEnemyProgress progress = pop.GetComponent<PowerEnemyProgress>();
        progress.LevelDesign = levelDesign;
        string[] powers = { "MultiFireIcon", "SnapFireIcon", "SpeedIcon" }, enemies = { "MineIcon", "TowerIcon", "PeramedIcon", "RobotIcon", "LazerIcon" };
        // Three power icons at x -200, 0, 200 on row y 200 and five enemy icons at x -400 to 400
        // on row y -200, all hidden, in the list order used by the lists assigned.
        progress.PowersImg = powers.Select((n, i) => Hidden(Ui(n, pop, -200 + 200 * i, 200, typeof(Image))).GetComponent<Image>()).ToList();
        progress.EnemysImg = enemies.Select((n, i) => Hidden(Ui(n, pop, -400 + 200 * i, -200, typeof(Image))).GetComponent<Image>()).ToList();
        levelDesign.PowerEnemyProgress = progress;
        levelDesign.POP = pop;

        // Popups over every screen.
        GameObject popups = Canvas("Popups");
        // Popups live on their own canvas so they lie over every screen group; each starts hidden
        // and is registered in Panels.
        manger.PausePanel = Panel(Ui("PausePanel", popups, 0, 0), false);
        Label("PausedText", manger.PausePanel, 0, 200, "Paused");
        manger.QuitPanel = Panel(Ui("QuitPanel", popups, 0, 0), false);
        Label("QuitText", manger.QuitPanel, 0, 200, "Quit the game?");
        manger.HintPop = Panel(Ui("HintPop", popups, 0, 0, typeof(HomeSetActive)), false);
        manger.Hint1 = Hidden(Label("Hint1", manger.HintPop, 0, 0, "Drag to steer; lift your finger to fire").gameObject);
        manger.Hint2 = Hidden(Label("Hint2", manger.HintPop, 0, 0, "Fly over pick-ups to get powers").gameObject);
        // The level-up particles are registered as a panel, so they appear in Panels with the
        // popups.
        manger.LevelUpFx = Panel(Ui("LevelUpFx", popups, 0, 0, typeof(ParticleSystem)), false);
        GameObject daily = BuildDailyPrize(popups);
        BuildRedeem(popups);
        // The tutorial gets the daily prize popup, the home group and the tutorial group, which
        // must already exist at this point.
        Tutorial tutorial = Make("Tutorial", null, 0, 0, typeof(Tutorial)).GetComponent<Tutorial>();
        tutorial.DailyPrizePlane = daily;
        tutorial.Home = homeGroup;
        tutorial.TutGrop = manger.TutGrop;

        // A separate canvas for hit score text; Manger gets the canvas object, not the text.
        GameObject hitScore = Canvas("HitScoreIU");
        Label("HitScoreText", hitScore, 0, 0, "");
        manger.HitScoreIU = hitScore;
        // An empty transform with no components, handed to Manger as the aim point.
        manger.AimPoint = Make("AimPoint", null, 0, 0).transform;

        // The edges follow the camera height; each of the three styles gets solid walls tagged
        // Wall at x -4.2 and 4.2, 0.6 wide and 30 tall.
        GameObject edges = Make("Edges", null, 0, 3.64f, typeof(EdgeMovment));
        edges.GetComponent<EdgeMovment>().Edges = new[] { "NormalEdge", "FireEdge", "IceEdge" }.Select((n, i) =>
        {
            GameObject style = Make(n, edges, 0, 0);
            foreach (float x in new[] { -4.2f, 4.2f })
            {
                GameObject wall = Make(x < 0 ? "LeftWall" : "RightWall", style, x, 0, typeof(SpriteRenderer));
                wall.tag = "Wall";
                Box(wall, 0.6f, 30, false);
            }
            // Only the first style, NormalEdge, starts active; the other two are built hidden.
            style.SetActive(i == 0);
            return style;
        }).ToArray();

        // Three rocks down the left side at x -3.9, y -1, 1.5 and 4, under a RockRandomz root.
        GameObject rocks = Make("Rocks", null, 0, 0, typeof(RockRandomz));
        foreach (float y in new[] { -1f, 1.5f, 4f }) Make("Rock", rocks, -3.9f, y, typeof(SpriteRenderer));

        // Both bosses are built the same way and differ only in type; each also puts its health
        // bar under the GamePlay group.
        manger.TheBoss = BuildBoss("TheBoss", Boss.Types.FireBoss, playGroup);
        manger.TheBossIce = BuildBoss("TheBossIce", Boss.Types.IceBoss, playGroup);
    }

    /// <summary>
    /// Builds the skin carousel: three panels, each holding every skin, with arrows, a coin popup
    /// and a reward image.
    /// </summary>
    static tanksSelect BuildCarousel(GameObject homeGroup, Manger manger)
    {
        tanksSelect carousel = Ui("TanksSelect", homeGroup, 0, 0, typeof(tanksSelect)).GetComponent<tanksSelect>();
        GameObject root = carousel.gameObject;
        // One skin entry per name, price from SkinPrices at the same index, each with a new blank
        // Sprite.
        carousel.tankList = SkinNames.Select((n, i) => new tanksSelect.tankSkin { name = n, imgTank = new Sprite(), priceTank = SkinPrices[i] }).ToList();
        carousel.EngFont = new Font();
        // The three panels sit at the centre, 1610 pixels right and 1610 left, so one is on screen
        // and its neighbours wait off each side.
        float[] xs = { 0, 1610, -1610 };
        for (int p = 0; p < 3; p++)
        {
            GameObject panel = Ui("Panel" + p, root, xs[p], 0);
            GameObject picture = Ui("Picture", panel, 0, 0, typeof(Image));
            GameObject skins = Ui("Skins", picture, 0, 0);
            for (int i = 0; i < SkinNames.Length; i++)
            {
                // Every panel gets all eight skins, each with a fire point and hidden blast 60
                // pixels up; all skins start hidden.
                SkinUi ui = Ui(SkinNames[i], skins, 0, 0, typeof(Image), typeof(Animator), typeof(SkinUi)).GetComponent<SkinUi>();
                ui.FirePos = Ui("FirePos", ui.gameObject, 0, 60).transform;
                ui.Boom = Hidden(Ui("Boom", ui.gameObject, 0, 60, typeof(Image), typeof(onEnable)));
                // Skin 0 borrows the shot of skin 1, because skin 0's tank fires a Fire shot; the
                // others take the shot of their own tank, which needs PlayerSkins already built.
                ui.Fire = manger.PlayerSkins[i == 0 ? 1 : i].GetComponent<weapon>().FirePrfb.GetComponent<Rigidbody2D>();
                ui.FireSpeed = 12;
                ui.gameObject.SetActive(false);
            }
            GameObject price = Label("Price", panel, 0, -300, "").gameObject;
            Ui("CoinIcon", price, -80, 0, typeof(Image));
            // Pay and Paid buttons share one spot under the price label.
            Ui("Pay", price, 0, -100, typeof(Button));
            Ui("Paid", price, 0, -100, typeof(Button));
            Label("Name", panel, 0, 300, "");
            // This assignment indexes TankInfoPanel, so the array must already hold at least three
            // slots when the loop runs.
            carousel.TankInfoPanel[p] = panel;
        }
        carousel.rightArrow = Ui("RightArrow", root, 450, 0, typeof(Button)).GetComponent<Button>();
        carousel.leftArrow = Ui("LeftArrow", root, -450, 0, typeof(Button)).GetComponent<Button>();
        carousel.PointIcon = Ui("PointIcon", root, 0, -300, typeof(Image));
        carousel.NeedCoinsPop = Panel(Ui("NeedCoinsPop", root, 0, 0, typeof(HomeSetActive)), false);
        Label("NeedCoinsText", carousel.NeedCoinsPop, 0, 0, "You need more coins");
        // The reward tank image starts hidden and is not a Panel.
        carousel.RewordedTank = Hidden(Ui("RewordedTank", root, 0, 0, typeof(Image))).GetComponent<Image>();
        return carousel;
    }

    /// <summary>DailyPrize sits two levels below the popup root, which it hides when nothing is due.</summary>
    static GameObject BuildDailyPrize(GameObject popups)
    {
        // The popup is the Panel; the Window and the DailyPrize object inside it stay active, so
        // showing the popup shows the prize.
        GameObject popup = Panel(Ui("DailyPrizePopup", popups, 0, 0, typeof(HomeSetActive)), false);
        GameObject window = Ui("Window", popup, 0, 0);
        DailyPrize prize = Ui("DailyPrize", window, 0, 0, typeof(DailyPrize)).GetComponent<DailyPrize>();
        GameObject root = prize.gameObject;
        Label("DailyPrizeTitle", root, 0, 600, "Daily Prize");
        // The prize amounts array is shared, not copied, so both hold the same seven values.
        prize.Prizes = DailyPrizes;
        prize.Days = DailyPrizes.Select((p, i) =>
        {
            // Days are spread 150 pixels apart from x -450, so seven days span -450 to 450; for
            // example Day4 sits at x 0.
            GameObject day = Ui("Day" + (i + 1), root, -450 + 150 * i, 200);
            Label("Prize", day, 0, 0, "");
            Ui("Light", day, 0, 0, typeof(Image));
            Ui("Coin", day, 0, 0, typeof(Image));
            // Each day's Done mark and X2 badge start hidden, the other images visible.
            Hidden(Ui("Done", day, 0, 0, typeof(Image)));
            Ui("Frame", day, 0, 0, typeof(Image));
            Hidden(Ui("X2", day, 0, 0, typeof(Image)));
            return day;
        }).ToArray();
        prize.CoinsFx = Hidden(Ui("CoinsFx", root, 0, 0, typeof(ParticleSystem)));
        prize.X2 = Label("X2Button", root, 200, -300, "x2").gameObject.AddComponent<Button>();
        // The x2 button starts disabled; Collect and Close are plain buttons.
        prize.X2.interactable = false;
        Label("CollectButton", root, -200, -300, "Collect").gameObject.AddComponent<Button>();
        // CloseAndOpen holds just the close button, which gets its Button after the array is
        // built.
        prize.CloseAndOpen = new[] { Label("CloseButton", root, 0, -500, "Close").gameObject };
        prize.CloseAndOpen[0].AddComponent<Button>();
        prize.HideColor = new Color(0.5f, 0.5f, 0.5f, 0.6f);
        return popup;
    }

    static void BuildRedeem(GameObject popups)
    {
        // The redeem panel carries both RedeemSystem and HomeSetActive and starts hidden like the
        // other popups.
        GameObject panel = Panel(Ui("RedeemPanel", popups, 0, 0, typeof(RedeemSystem), typeof(HomeSetActive)), false);
        RedeemSystem redeem = panel.GetComponent<RedeemSystem>();
        redeem.EneterCode = Label("EnterCode", panel, 0, 200, "Enter your code").gameObject;
        // Enter, Success and Failed texts share one spot; only the first starts visible.
        redeem.Success = Hidden(Label("Success", panel, 0, 200, "Coins added!").gameObject);
        redeem.Failed = Hidden(Label("Failed", panel, 0, 200, "Wrong code").gameObject);
        redeem.GetCodeButton = Label("GetCodeButton", panel, -200, -200, "Get a code").gameObject.AddComponent<Button>();
        redeem.RedeemCodeButton = Label("RedeemCodeButton", panel, 200, -200, "Redeem").gameObject.AddComponent<Button>();
        redeem.CoinsFx = Hidden(Ui("CoinsFx", panel, 0, 0, typeof(ParticleSystem)));
        // Two codes are added with prizes of 500 and 100; this needs the Redeem list to exist
        // already.
        redeem.Redeem.Add(new RedeemSystem.RedeemCode { Code = "KINGOFTANKS", Prize = 500 });
        redeem.Redeem.Add(new RedeemSystem.RedeemCode { Code = "TANKS100", Prize = 100 });
    }

    static GameObject BuildBoss(string name, Boss.Types type, GameObject playGroup)
    {
        // The boss starts hidden 20 units up, tagged Boss, with a solid box 5 by 2.5.
        GameObject root = Hidden(Make(name, null, 0, 20, typeof(Boss)));
        root.tag = "Boss";
        Box(root, 5, 2.5f, false);
        Boss boss = root.GetComponent<Boss>();
        boss.MyType = type;
        Make("Body", root, 0, 0, typeof(SpriteRenderer), typeof(Animator));
        // Arms sit at x plus or minus 2.5, laser glows at plus or minus 1.5, one unit lower.
        boss.RightArm = Arm("RightArm", root, 2.5f);
        boss.LeftArm = Arm("LeftArm", root, -2.5f);
        boss.RightLazzerBoomPos = LazzerFx("RightLazzer", root, 1.5f);
        boss.LeftLazzerBoomPos = LazzerFx("LeftLazzer", root, -1.5f);
        // Three fire points at x -1.5, 0 and 1.5, all 1.5 below the centre.
        boss.FirePos = new[] { -1.5f, 0f, 1.5f }.Select((x, i) => Make("FirePos" + i, root, x, -1.5f).transform).ToArray();
        boss.LazzerNishan = Make("LazzerNishan", root, 0, -6).transform;

        // Each boss has its own hidden health bar panel under GamePlay, named after the boss, for
        // example TheBossIceBar.
        GameObject bar = Panel(Ui(name + "Bar", playGroup, 0, 700), false);
        GameObject frame = Ui("Frame", bar, 0, 0, typeof(Image));
        boss.BossHealth = Ui("Health", frame, 0, 0, typeof(Image)).GetComponent<Image>();
        boss.LevelTXT = Label("BossLevel", bar, -350, 0, "");
        // Bar colours run from green when full through yellow to red when empty.
        boss.FullBar = Color.green;
        boss.MidBar = new Color(1, 0.9f, 0);
        boss.EmptyBar = Color.red;

        // All these come from BuildPrefabs, so a boss built before it would get nulls.
        boss.Mine = mine;
        boss.Fire = bossFire;
        boss.LazzerFire = bossLazzer.GetComponent<Rigidbody2D>();
        boss.LazzerBoomPrf = bossBlast;
        boss.Khraba = bossBolt;
        boss.BoomAllPower = destroyAllPower;
        boss.ShilldPower = shieldPower;
        return root;
    }

    /// <summary>
    /// An arm with its sprite and a muzzle 1.5 below, whose beam starts hidden; the arm transform
    /// is what the boss gets.
    /// </summary>
    static Transform Arm(string name, GameObject boss, float x)
    {
        GameObject arm = Make(name, boss, x, 0);
        Make("Sprite", arm, 0, 0, typeof(SpriteRenderer));
        GameObject muzzle = Make("Muzzle", arm, 0, -1.5f);
        Hidden(Make("Beam", muzzle, 0, 0, typeof(SpriteRenderer)));
        return arm.transform;
    }

    /// <summary>
    /// Returns the BoomPos under the glow, not the named root, so effects appear at the glow's
    /// spot.
    /// </summary>
    static Transform LazzerFx(string name, GameObject boss, float x)
    {
        GameObject glow = Make("Glow", Make(name, boss, x, -1), 0, 0, typeof(SpriteRenderer));
        return Make(name + "BoomPos", glow, 0, 0).transform;
    }

    // ---- prefabs ----

    static void BuildPrefabs(Manger manger)
    {
        // Explosions and debris are made first because Shot and MineObject copy them into the
        // prefabs they build.
        explosion = Prefab(Blast("Explosion", 5));
        smallExplosion = Prefab(Blast("SmallExplosion", 2));
        // The bolt explosion gets its lightning script before being marked as a prefab, so the
        // template includes it.
        boltExplosion = Blast("BoltExplosion", 3);
        boltExplosion.AddComponent<LightningBoltShapeSphereScript>();
        Prefab(boltExplosion);
        dirt = Debris("DirtDebris");
        towerDebris = Debris("TowerDebris");
        robotDebris = Debris("RobotDebris");
        iceDebris = Debris("IceDebris");
        // The shell gets a BossFire component and is handed to every Shoot as its BossFire.
        shell = Make("Shell", null, 0, 0, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BossFire), typeof(DestroyWhenDone));
        Prefab(shell);

        manger.Explossion = explosion;
        // Wrecks reuse Blast with three parts; mine wrecks use two.
        manger.TowerLosePrfb = Prefab(Blast("TowerWreck", 3));
        manger.RobotLosePrfb = Prefab(Blast("RobotWreck", 3));
        manger.MineLosePrfb = Prefab(Blast("MineWreck", 2));

        // One tank per skin; skin 0 gets a Fire shot (null type) and skin i gets a Shoot of
        // WeaponType i - 1, so for example Laser, skin 3, fires type value 2.
        manger.PlayerSkins = SkinNames.Select((n, i) =>
            Tank(i, Shot(n + "Shot", i == 0 ? (WeaponType?)null : (WeaponType)(i - 1)))).ToArray();

        // The point pick-up is retagged Untagged after Pickup tags it Powers, so points and powers
        // carry different tags.
        GameObject point = Pickup("Point", typeof(Point), 0.35f);
        point.tag = "Untagged";
        manger.PointPrfb = Prefab(point);
        GameObject target = Make("Target", null, 0, 0, typeof(Target), typeof(SpriteRenderer));
        Box(target, 1, 1, false);
        manger.TargetPrfb = Prefab(target);
        // Shield and destroy-all powers go to the bosses; the three in PowersPrfbs go to Manger.
        shieldPower = Prefab(Pickup("ShieldPower", typeof(SheildPower), 0.45f));
        destroyAllPower = Prefab(Pickup("DestroyAllPower", typeof(DestroyAllPower), 0.45f));
        manger.PowersPrfbs = new[] {
            Prefab(Pickup("MultiFirePower", typeof(MultiFire), 0.45f)), Prefab(Pickup("SnapFirePower", typeof(SnapFireClass), 0.45f)),
            Prefab(Pickup("SpeedPower", typeof(SpeedPower), 0.45f)) };
        GameObject reward = Make("BossReward", null, 0, 0, typeof(DestroyWhenDone));
        // Five points at x -2 to 2, y 0 or 1 by parity: (-2,0), (-1,1), (0,0), (1,1), (2,0).
        // Instance does not add them to `built`.
        for (int i = 0; i < 5; i++) Instance(point, reward, -2 + i, i % 2);
        manger.BossReword = Prefab(reward);
        manger.LevelEnvPrf = Prefab(Make("LevelEnv", null, 0, 0, typeof(SpriteRenderer)));

        mine = Prefab(MineObject("Mine"));
        manger.MinesPrfb = new[] { mine };
        // The mine row generator starts at x -3 with a margin of 1 and places the one mine prefab.
        GameObject row = Make("MineRow", null, 0, 0, typeof(MineGreator), typeof(DestroyWhenDone));
        MineGreator generator = row.GetComponent<MineGreator>();
        generator.MinePrfb = mine;
        generator.StartPos = -3;
        generator.Margen = 1;
        manger.MinesGenerator = Prefab(row);

        // Each row of TowerRows becomes one prefab, in order, so TowersPrfb[1] has towers at -2.5
        // and 2.5.
        manger.TowersPrfb = TowerRows.Select((xs, i) => Prefab(TowerRow("TowerRow" + i, xs))).ToArray();
        // Two patrol robots at x 0 and -2, two robot rows (one at 0, one at -2 and 2), and three
        // lasers at x 0, -1.5 and 1.5.
        manger.PeramedsPrfb = new[] { 0f, -2f }.Select((x, i) => Prefab(PeramedRoot("PeramedRoot" + i, x))).ToArray();
        manger.RobotsPrfb = new[] { new[] { 0f }, new[] { -2f, 2f } }.Select((xs, i) => Prefab(RobotRow("RobotRow" + i, xs))).ToArray();
        manger.LazersPrfb = new[] { 0f, -1.5f, 1.5f }.Select((x, i) => Prefab(LazerRoot("LazerRoot" + i, x))).ToArray();

        // The boss shot starts as a mine, then its tag changes from Mine to Fire and it gains a
        // body and BossFire.
        bossFire = MineObject("BossExplosion");
        bossFire.tag = "Fire";
        bossFire.AddComponent<Rigidbody2D>();
        bossFire.AddComponent<BossFire>();
        Prefab(bossFire);
        bossLazzer = Make("BossLazzer", null, 0, 0, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(LazerLight), typeof(DestroyWhenDone));
        bossLazzer.GetComponent<LazerLight>().SmothTime = 0.05f;
        // The boss laser is a trigger circle of radius 0.3 with the same smoothing as the turret
        // beams.
        Circle(bossLazzer, 0.3f, true);
        Prefab(bossLazzer);
        bossBlast = MineObject("BossExplosionBlast");
        // The blast reuses the mine build but widens its trigger from 0.35 to 1.2.
        bossBlast.GetComponent<CircleCollider2D>().radius = 1.2f;
        bossBlast.AddComponent<onEnable>();
        Prefab(bossBlast);
        bossBolt = Make("BossBolt", null, 0, 0, typeof(KhrabaBolt), typeof(LightningBoltPrefabScript), typeof(onEnable));
        Bolt(bossBolt);
        Prefab(bossBolt);
    }

    /// <summary>A tank: child 2 is the turret (Aim) holding the barrels; the body turns, the turret aims in world angles.</summary>
    static GameObject Tank(int skin, GameObject shot)
    {
        // Every tank is tagged Player, with a solid 0.8 box.
        GameObject tank = Make(SkinNames[skin] + "Tank", null, 0, 0,
            typeof(player), typeof(weapon), typeof(Rigidbody2D), typeof(Animator), typeof(tankTailRotate));
        tank.tag = "Player";
        Box(tank, 0.8f, 0.8f, false);
        // Body, tracks and turret are made in this order, so they are children 0, 1 and 2; the
        // turret gets its own Animator.
        Transform body = Part("Body", tank), tracks = Part("Tracks", tank), turret = Part("Turret", tank);
        turret.gameObject.AddComponent<Animator>();
        // The turret starts turned -90 degrees; its barrels, helpers and blast are its children,
        // so they turn with it.
        turret.localEulerAngles = new Vector3(0, 0, -90);
        Make("MultiShootR", turret.gameObject, 0.45f, 0.7f, typeof(SpriteRenderer));
        Make("MultiShootL", turret.gameObject, -0.45f, 0.7f, typeof(SpriteRenderer));
        player p = tank.GetComponent<player>();
        p.Range = 3.5f;
        p.Aim = turret;
        p.DirHelper = Make("DirHelper", turret.gameObject, 0, 1.1f).transform;
        // The side shot points sit 0.45 either side and 0.9 forward, slightly ahead of the
        // MultiShoot sprites at 0.7.
        p.RightShoot = Make("RightShoot", turret.gameObject, 0.45f, 0.9f).transform;
        p.LeftShoot = Make("LeftShoot", turret.gameObject, -0.45f, 0.9f).transform;
        p.Boom = Hidden(Make("Boom", turret.gameObject, 0, 1.1f, typeof(SpriteRenderer), typeof(onEnable)));
        p.MainParts = new[] { body, tracks, turret };
        p.LoseCollor = new Color(0.2f, 0.2f, 0.2f);
        p.shldFX = Hidden(Make("Shield", tank, 0, 0));
        GameObject rings = Make("Rings", p.shldFX, 0, 0);
        // The shield holds three rings, with only Ring1 active.
        for (int i = 1; i <= 3; i++) Make("Ring" + i, rings, 0, 0, typeof(SpriteRenderer)).SetActive(i == 1);
        p.DstFX = Hidden(Make("DestroyAllFx", tank, 0, 0, typeof(ParticleSystem), typeof(onEnable)));
        p.FstFX = Hidden(Make("SpeedFx", tank, 0, 0, typeof(ParticleSystem)));
        p.LoseHide = new[] { Make("Lights", tank, 0, 0, typeof(SpriteRenderer)) };
        tankTailRotate tail = tank.GetComponent<tankTailRotate>();
        // Two tails 0.3 either side, both 0.4 behind the tank.
        tail.tanktail = Tail("TailLeft", tank, -0.3f);
        tail.tanktail2 = Tail("TailRight", tank, 0.3f);
        p.TutCont = Hidden(Make("TutCont", tank, 0, 1.6f, typeof(SpriteRenderer)));
        weapon w = tank.GetComponent<weapon>();
        w.FirePrfb = shot;
        w.ReloadTime = ReloadTimes[skin];
        w.FireSpeed = FireSpeeds[skin];
        // The fire animator is the turret's, not the tank's own Animator.
        w.FireAnim = turret.GetComponent<Animator>();
        // ReadyFx is a plain sprite on the tank that stays active.
        w.ReadyFx = Make("ReadyFx", tank, 0, 0, typeof(SpriteRenderer));
        return Prefab(tank);
    }

    /// <summary>A tail's particles with the renderer the engine gives them, sorted under the tank.</summary>
    static ParticleSystem Tail(string name, GameObject tank, float y)
    {
        // A particle system with an explicit Renderer and a sorter set to layer Default, order -1.
        GameObject tail = Make(name, tank, -0.4f, y, typeof(ParticleSystem), typeof(Renderer), typeof(ParticleSorter));
        ParticleSorter sorter = tail.GetComponent<ParticleSorter>();
        sorter.Layer = "Default";
        sorter.Sort = -1;
        return tail.GetComponent<ParticleSystem>();
    }

    /// <summary>A main part of the tank: a sprite whose child 0 is the burnt look shown on death.</summary>
    static Transform Part(string name, GameObject tank)
    {
        GameObject part = Make(name, tank, 0, 0, typeof(SpriteRenderer));
        // Each part's burnt child starts hidden.
        Hidden(Make("Burnt", part, 0, 0, typeof(SpriteRenderer)));
        return part.transform;
    }

    /// <summary>A shot: the Fire shot when type is null, else a Shoot of that type. Only Fire and Normail shots are solid.</summary>
    static GameObject Shot(string name, WeaponType? type)
    {
        GameObject s = Make(name, null, 0, 0, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator));
        s.tag = "Fire";
        // The circle is a trigger for every Shoot except Normail; the Fire shot, type null, is
        // solid.
        Circle(s, 0.2f, type != null && type != WeaponType.Normail);
        GameObject snap = Hidden(Make("SnapFx", s, 0, 0, typeof(ParticleSystem)));
        GameObject normal = Make("NormalFx", s, 0, 0, typeof(ParticleSystem));
        // Only the Khraba type gets a bolt child and the bolt explosion in both explosion slots.
        bool bolt = type == WeaponType.Khraba;
        if (type == null)
        {
            Fire f = s.AddComponent<Fire>();
            f.SnapFx = snap; f.NormalFx = normal; f.SnapRadius = 4; f.SnapColor = new Color(0, 1, 1);
            f.Explossion = explosion; f.Explossion2 = smallExplosion;
            f.DrtSktermaPrf = dirt; f.EnemySktermaPrf = towerDebris; f.RobotSktermaPrf = robotDebris;
        }
        else
        {
            Shoot sh = s.AddComponent<Shoot>();
            sh.TheType = type.Value;
            // Four types are hittable: Normail, Maokly, Lazer and reflected.
            sh.Hittable = type == WeaponType.Normail || type == WeaponType.Maokly || type == WeaponType.Lazer || type == WeaponType.reflected;
            sh.SnapFx = snap; sh.NormalFx = normal; sh.SnapRadius = 4; sh.SnapColor = new Color(0, 1, 1);
            sh.Explossion = bolt ? boltExplosion : explosion; sh.Explossion2 = bolt ? boltExplosion : smallExplosion;
            sh.DrtSktermaPrf = dirt; sh.EnemySktermaPrf = towerDebris; sh.RobotSktermaPrf = robotDebris; sh.BossIceSktermaPrf = iceDebris;
            sh.BossFire = shell;
        }
        if (bolt) Bolt(Make("KhrabaBolt", s, 0, 0, typeof(KhrabaBolt), typeof(LightningBoltPrefabScript)));
        return Prefab(s);
    }

    /// <summary>
    /// Wires a KhrabaBolt to the lightning script on the same object and to new start and target
    /// points at its origin.
    /// </summary>
    static void Bolt(GameObject go)
    {
        KhrabaBolt bolt = go.GetComponent<KhrabaBolt>();
        bolt.Bolt = go.GetComponent<LightningBoltPrefabScript>();
        bolt.StartOpj = Make("StartOpj", go, 0, 0).transform;
        bolt.TargetOpj = Make("TargetOpj", go, 0, 0).transform;
    }

    /// <summary>An explosion or wreck: parts thrown apart, cleared once left behind.</summary>
    static GameObject Blast(string name, int parts)
    {
        // Not marked as a prefab here; callers mark it, so a component can still be added first.
        GameObject go = Make(name, null, 0, 0, typeof(SpriteRenderer), typeof(explode), typeof(DestroyWhenDone));
        explode e = go.GetComponent<explode>();
        e.Parts = Parts(go, parts);
        e.Power = 1.5f;
        return go;
    }

    static GameObject Debris(string name)
    {
        GameObject go = Make(name, null, 0, 0, typeof(Skterma), typeof(DestroyWhenDone));
        Skterma s = go.GetComponent<Skterma>();
        s.Parts = Parts(go, 4);
        // Debris throws four parts with less power than a blast (0.2 against 1.5) and marks itself
        // a prefab.
        s.Power = 0.2f;
        s.Blacked = new Color(0.1f, 0.1f, 0.1f);
        return Prefab(go);
    }

    /// <summary>
    /// Makes n part children, each with a body and sprite, and returns their bodies in order; n of
    /// zero gives an empty array.
    /// </summary>
    static Rigidbody2D[] Parts(GameObject root, int n) =>
        Enumerable.Range(0, n).Select(i => Make("Part" + i, root, 0, 0, typeof(Rigidbody2D), typeof(SpriteRenderer)).GetComponent<Rigidbody2D>()).ToArray();

    /// <summary>A pick-up (or point): trigger collider, animated icon in child 0, tagged Powers.</summary>
    static GameObject Pickup(string name, Type kind, float radius)
    {
        // The component given as kind decides what the pick-up does; the trigger radius is 0.35
        // for points and 0.45 for powers.
        GameObject go = Make(name, null, 0, 0, kind, typeof(DestroyWhenDone));
        go.tag = "Powers";
        Circle(go, radius, true);
        Make("Icon", go, 0, 0, typeof(SpriteRenderer), typeof(Animator));
        return go;
    }

    static GameObject MineObject(string name)
    {
        // Mines are tagged Mine with a trigger of radius 0.35 and a light sprite child.
        GameObject go = Make(name, null, 0, 0, typeof(Mine), typeof(SpriteRenderer), typeof(DestroyWhenDone));
        go.tag = "Mine";
        Circle(go, 0.35f, true);
        Mine mine = go.GetComponent<Mine>();
        mine.Explossion = explosion;
        mine.Light = Make("Light", go, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>Towers across the track at xs; PowersCheck puts a pick-up or points on the holders in the gaps.</summary>
    static GameObject TowerRow(string name, float[] xs)
    {
        // Each tower is tagged Enemy with a solid 0.9 box.
        GameObject row = Make(name, null, 0, 0, typeof(PowersCheck), typeof(DestroyWhenDone));
        foreach (float x in xs)
        {
            GameObject tower = Make("Tower", row, x, 0, typeof(Enemy), typeof(SpriteRenderer));
            tower.tag = "Enemy";
            Box(tower, 0.9f, 0.9f, false);
        }
        // Keeps the holder spots at least 1 from every tower; with towers at -2.5 and 2.5, -3 and
        // 3 are 0.5 away and dropped, leaving -1.5, 0 and 1.5.
        float[] holders = new[] { -3f, -1.5f, 0f, 1.5f, 3f }.Where(h => xs.All(x => Mathf.Abs(h - x) >= 1f)).ToArray();
        foreach (float h in holders) Make("PowerHolder", row, h, 0);
        return row;
    }

    /// <summary>The patrolling robot moves its root, so it sits under one.</summary>
    static GameObject PeramedRoot(string name, float x)
    {
        GameObject root = Make(name, null, 0, 0, typeof(DestroyWhenDone));
        // Tagged MovingEnemy, with a trigger circle of radius 1 around a solid 0.9 box.
        GameObject robot = Make("Peramed", root, x, 0, typeof(Peramed));
        robot.tag = "MovingEnemy";
        Circle(robot, 1f, true);
        Box(robot, 0.9f, 0.9f, false);
        Make("Body", robot, 0, 0, typeof(SpriteRenderer), typeof(Animator));
        return root;
    }

    static GameObject RobotRow(string name, float[] xs)
    {
        GameObject row = Make(name, null, 0, 0, typeof(DestroyWhenDone));
        foreach (float x in xs)
        {
            // Each robot moves at speed 2, with a wider trigger of 1.5 around a solid box.
            GameObject robot = Make("Robot", row, x, 0, typeof(MovingEnemy));
            robot.tag = "MovingEnemy";
            MovingEnemy m = robot.GetComponent<MovingEnemy>();
            m.Speed = 2;
            Circle(robot, 1.5f, true);
            Box(robot, 0.9f, 0.9f, false);
            Make("Body", robot, 0, 0, typeof(SpriteRenderer), typeof(Animator));
        }
        return row;
    }

    /// <summary>A laser turret at x: solid to shots, a trigger to the tank, beams reaching the walls. Lose destroys the root.</summary>
    static GameObject LazerRoot(string name, float x)
    {
        GameObject root = Make(name, null, 0, 0, typeof(DestroyWhenDone));
        // The turret is tagged Lazer and gets a head Animator; its beams hang from the root, so
        // beam x values are in root space.
        GameObject turret = Make("LazerTurret", root, x, 0, typeof(LazerEnemy), typeof(SpriteRenderer));
        turret.tag = "Lazer";
        Box(turret, 0.9f, 0.9f, false);
        Circle(turret, 0.5f, true);
        LazerEnemy lazer = turret.GetComponent<LazerEnemy>();
        lazer.Anim = Make("Head", turret, 0, 0, typeof(SpriteRenderer), typeof(Animator)).GetComponent<Animator>();
        lazer.Explossion = explosion;
        // Beams run from -3.9 to the turret's left side and from its right side to 3.9; at x 1.5
        // the left beam is centred at -1.425 and 4.95 wide.
        lazer.LeftLazer = Beam("LeftLazer", root, -3.9f, x - 0.45f);
        lazer.RightLazer = Beam("RightLazer", root, x + 0.45f, 3.9f);
        return root;
    }

    static GameObject Beam(string name, GameObject root, float from, float to)
    {
        // Centred between its ends, hidden at start, with a trigger box as wide as the gap and
        // 0.25 tall.
        GameObject beam = Hidden(Make(name, root, (from + to) / 2, 0, typeof(SpriteRenderer), typeof(LazerLight)));
        beam.GetComponent<LazerLight>().SmothTime = 0.05f;
        Box(beam, to - from, 0.25f, true);
        return beam;
    }

    // ---- helpers ----

    static GameObject Make(string name, GameObject parent, float x, float y, params Type[] types)
    {
        // The object gets all its components at creation.
        GameObject go = new GameObject(name, types);
        // Parents without keeping world position, then sets the local position, so x and y are
        // relative to the parent.
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Every built object is recorded, templates too until Prefab removes them.
        built.Add(go);
        return go;
    }

    /// <summary>
    /// RectTransform comes first in the component list, ahead of the requested types, so UI objects
    /// use it in place of a Transform.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, float x, float y, params Type[] types) =>
        Make(name, parent, x, y, new[] { typeof(RectTransform) }.Concat(types).ToArray());

    static Text Label(string name, GameObject parent, float x, float y, string text)
    {
        // The label's Text is created by Ui and its text set before returning.
        Text t = Ui(name, parent, x, y, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A UI root at the camera's start, scaled so one UI unit is a hundredth of a world unit.</summary>
    static GameObject Canvas(string name, params Type[] types)
    {
        // Placed at the camera's y of 3.64, so UI pixel 0,0 sits at the camera centre.
        GameObject go = Ui(name, null, 0, 3.64f, types);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        return go;
    }

    static RectTransform Bar(string name, string filler, GameObject parent, float x, float y)
    {
        // Makes the bar image and its filler image child, both at the given spot, and returns the
        // filler set to 25 by 30.
        RectTransform fill = Ui(filler, Ui(name, parent, x, y, typeof(Image)), 0, 0, typeof(Image)).GetComponent<RectTransform>();
        fill.sizeDelta = new Vector2(25, 30);
        return fill;
    }

    static GameObject Instance(GameObject prefab, GameObject parent, float x, float y)
    {
        // Instantiates under the parent and keeps the prefab's name, so the copy does not carry a
        // changed name.
        GameObject go = Object.Instantiate(prefab, parent.transform);
        go.name = prefab.name;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        // Deactivates without adding to Panels.
        go.SetActive(false);
        return go;
    }

    static GameObject Panel(GameObject go, bool active)
    {
        // Adds to Panels before setting its state, so every panel is listed whether it starts open
        // or closed.
        Panels.Add(go);
        go.SetActive(active);
        return go;
    }

    static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        // Adds one more collider each call, so an object can carry both a circle and a box.
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        BoxCollider2D c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>Marks a built root as a prefab asset: no Awake, Update or messages, and Find does not see it.</summary>
    static GameObject Prefab(GameObject go)
    {
        Engine.MarkPrefab(go);
        // Removes the root and all descendants, inactive ones too, from `built`; objects not in
        // the list are skipped.
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) built.Remove(t.gameObject);
        return go;
    }
}
