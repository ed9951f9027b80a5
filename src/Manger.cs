/*
 * Runs one endless upward run of the game and its result screen. Awake loads saved progress into
 * shared static fields. StartGame spawns the chosen player skin and starts three timed chains:
 * LevelBuilder places a row of enemies or tutorial coins ahead of the player, PowerReadyF re-arms
 * the power flag, and BossStart brings in a boss every 55 seconds. GameOver settles score, coins,
 * high score, ads and the level-bar animation, reading and writing persistent values through
 * SaveLoad keys. ResetGame cancels every pending Invoke and coroutine and destroys run objects, so
 * a new StartGame begins from saved state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System;

public class Manger : MonoBehaviour {

    /// <summary>
    /// Level is loaded from the "Level" save key in Awake and ResetGame. It decides the boss tier
    /// and the score multiplier that ScoreCheck shows (Score times Level + 1).
    /// </summary>
    public static int Level, TotalProgress;
    public static float LevelProgress;
    public GameObject ThePlayer;
    public bool GameEnd;

    public Text[] ScoreTxts;
    public Text[] PointsCollectedTxts;
    public Text XpTxts;
    public Text LevelTXT, LevelTXTInInfo ,LevelTXTInGame;
    public GameObject OverPanel;
    public GameObject PausePanel, QuitPanel;
    /// <summary>
    /// Score is the raw run score before the level multiplier. Points mirrors the saved coin
    /// balance. CollectedPoints counts coins picked up in this run and is also what AddTheRest
    /// counts up on the result screen.
    /// </summary>
    public static int Score, Points, CollectedPoints;

    /// <summary>
    /// Player component of ThePlayer, assigned in StartGame. BossStart, LevelBuilder,
    /// tutorialStepUp and Fire all dereference it, so they must not run before the first StartGame.
    /// </summary>
    private player PLayer;

    public GameObject MinesGenerator;
    public GameObject[] PlayerSkins;
    public GameObject[] MinesPrfb, TowersPrfb, PeramedsPrfb, RobotsPrfb, LazersPrfb;
    public GameObject TowerLosePrfb, RobotLosePrfb, MineLosePrfb, Explossion;
    public GameObject[] PowersPrfbs;
    public GameObject PointPrfb, TargetPrfb;
    public bool PowerReady;

    private LevelDesign LevelDesign;
    public int PowersUnlock;

    public GameObject[] HomeStuff;
    public GameObject[] GameOnStuff;

    public bool StartTheGame;

    /// <summary>
    /// Difficulty level per enemy type, set by SetDefc and turned into a prefab index or mine count
    /// by DefNum. A SetDefc case that does not assign one of them leaves its previous value in
    /// place.
    /// </summary>
    private int MineDefc, TowerDefc, PeramedDefc, RobotDefc, LazerDefc;
    /// <summary>
    /// Shared pace value. SetDefc sets it; LevelBuilder scales the mine count with it and
    /// PowerReadyF shortens the power reload with it.
    /// </summary>
    public static float speed ;
    /// <summary>
    /// RowY is the world y of the next row to build. It starts at 15, grows 12 per row in
    /// LevelBuilder and 30 after each BossEnd.
    /// </summary>
    private float RowY = 15f, PlayerStartSpeed, MangerStartSpeed;
    /// <summary>
    /// Counts rows built since the last mine row. Starting at 3 forces the first row of a
    /// non-tutorial run to be mines.
    /// </summary>
    private int LastMine = 3;
    public bool ReversedControl;

    private Transform TheCamera;
    private EdgeMovment EdgeMovment;

    private CameraMotionBlur Blur1;
    private MotionBlur Blur2;

    public RectTransform LevelFiller, LevelFiller2;
    public Image LevelFiller3;

    public SetTheScene SetTheScene;
    public bool TestMode;

    private HomeManger HomeManger;
    public Transform AimPoint;

    private AdsManger AdsManger;
    public Button RewordedButton;
    /// <summary>
    /// True while a boss is up. LevelBuilder still advances RowY during that time but spawns
    /// nothing.
    /// </summary>
    private bool BossTime;
    public GameObject TheBoss, TheBossIce, BossReword, LevelEnvPrf;
    private Boss Boss, BossIce;
    /// <summary>
    /// Boss tier. SetBossLevel derives it from Level, and each BossStart raises it by one before
    /// choosing which boss to show.
    /// </summary>
    private int BossLevel;

    public GameObject TutGrop, Instraction;
    private int SelectedEnemy;
    private GameObject MinGen;
    private int AddMins;
    /// <summary>
    /// Level 0 tutorial progress. Steps 0 to 2 lay coin columns, steps 3 to 5 place one target
    /// each, and any later step ends the tutorial. WaitToSolve stops another target from spawning
    /// until tutorialStepUp clears it.
    /// </summary>
    private int tutorialStep;
    private bool WaitToSolve;

    public GameObject LevelUpFx;
    public GameObject NewHighScoreTXT, GameOverTXT;

    public GameObject HintPop, Hint1, Hint2;
    /// <summary>
    /// Coins offered by the rewarded-video button. GameOver computes it with a per-level minimum,
    /// and FinshReward adds it to the saved balance.
    /// </summary>
    private int RewardCoins;
    public bool RewardStart;

    public GameObject HitScoreIU;
    private Text HitScoreTXT;

    public bool FDMode;

    /// <summary>
    /// Caches scene objects and camera blur components, starts menu music and loads saved progress.
    /// speed stays 0 until SetDefc runs in StartGame.
    /// </summary>
    private void Awake()
    {
        SetTheScene = FindObjectOfType<SetTheScene>();
        AdsManger = FindObjectOfType<AdsManger>() ;
        HomeManger = FindObjectOfType<HomeManger>();

        Boss = TheBoss.GetComponent<Boss>();
        BossIce = TheBossIce.GetComponent<Boss>();

        Fabric.EventManager.Instance.PostEvent("Music/MenuMusic");

        Blur1 = Camera.main.gameObject.GetComponent<CameraMotionBlur>();
        Blur2 = Camera.main.gameObject.GetComponent<MotionBlur>();

        Level = SaveLoad.GetInt("Level");
        TotalProgress = SaveLoad.GetInt("TotalProgress");
        LevelProgress = SaveLoad.GetInt("LevelProgress");
        Score = 0;
        Points = SaveLoad.GetInt("Points");
        CollectedPoints = 0;
        speed = 0;
        ReversedControl = SaveLoad.GetBool("ReversedControl");

        HitScoreTXT = HitScoreIU.GetComponentInChildren<Text>();
        TheCamera = Camera.main.transform;
        EdgeMovment = FindObjectOfType<EdgeMovment>();

        LevelDesign = GetComponent<LevelDesign>();

        // BossLevel must be derived after Level is loaded just above.
        SetBossLevel();
    }

    /// <summary>
    /// Shows the next boss. It is scheduled 55 seconds after StartGame and again 55 seconds after
    /// every BossEnd.
    /// </summary>
    private void BossStart()
    {
        // A boss never starts while the player's speed power is on. It retries every 2 seconds
        // until the power ends.
        if (PLayer.SpeedPowerOn)
        {
            Invoke("BossStart", 2f);
            return;
        }

        // Stops the power re-arm chain for the whole boss fight. BossEnd restarts it 8 seconds
        // later.
        CancelInvoke("PowerReadyF");

        BossTime = true;
        Fabric.EventManager.Instance.PostEvent("Boss/Music");
        Fabric.EventManager.Instance.PostEvent("Music/GamePlay", Fabric.EventAction.StopSound);

        // Each speed-power pickup still on the field is swapped for PowersPrfbs[0] at the same
        // spot.
        GameObject[] Powers = GameObject.FindGameObjectsWithTag("Powers");
        for (int P = 0; P < Powers.Length; P++)
        {
            if (Powers[P].GetComponent<SpeedPower>())
            {
                Instantiate(PowersPrfbs[0], Powers[P].transform.position, Quaternion.identity);
                Destroy(Powers[P]);
            }
        }

        // Tiers 1 to 4 use TheBoss and tier 5 or higher uses TheBossIce. For example, Level 7
        // gives tier 1 in SetBossLevel, so the first boss is TheBoss at tier 2. Level 22 gives
        // tier 4, so the first boss is already the ice boss at tier 5.
        BossLevel++;
        if (BossLevel < 5)
        {
            TheBossIce.SetActive(false);
            EdgeMovment.StartChanging(1);
            Boss.Level = BossLevel;
            TheBoss.SetActive(true);
        }
        else
        {
            TheBoss.SetActive(false);
            EdgeMovment.StartChanging(2);
            BossIce.Level = BossLevel;
            TheBossIce.SetActive(true);
        }
    }

    /// <summary>
    /// Called when a boss fight ends, and always from GameOver. The win sound plays only if the run
    /// is still going.
    /// </summary>
    public void BossEnd()
    {
        BossTime = false;
        Fabric.EventManager.Instance.PostEvent("Boss/Music", Fabric.EventAction.StopSound);
        Fabric.EventManager.Instance.PostEvent("Music/GamePlay");
        if (!GameEnd)
        {
            Fabric.EventManager.Instance.PostEvent("Boss/Win");
        }
        EdgeMovment.StartChanging(0);
        // Clears any pending BossStart before scheduling a new one, so only one is queued.
        // ForceBossToEnd hides both bosses 6 seconds later.
        CancelInvoke("BossStart");
        Invoke("ForceBossToEnd", 6f);
        Invoke("BossStart", 55f);
        Invoke("PowerReadyF", 8f);

        // The reward drops 25 units above the active boss. If TheBoss is inactive, the ice boss
        // position is used.
        if (TheBoss.activeSelf)
        {
            Instantiate(BossReword, TheBoss.transform.position + Vector3.up * 25, Quaternion.identity);
        }
        else
        {
            Instantiate(BossReword, TheBossIce.transform.position + Vector3.up * 25, Quaternion.identity);
        }

        // Moves the row cursor 30 units further ahead, so the first row after a fight is built
        // farther up than the usual 12-unit step.
        RowY = RowY + 30f;
    }

    /// <summary>
    /// Hides both bosses and returns to gameplay music, whatever state the fight reached.
    /// </summary>
    private void ForceBossToEnd()
    {
        TheBoss.SetActive(false);
        TheBossIce.SetActive(false);
        Fabric.EventManager.Instance.PostEvent("Boss/Music", Fabric.EventAction.StopSound);
        Fabric.EventManager.Instance.PostEvent("Music/GamePlay");
    }

    /// <summary>
    /// Blur starts off. SetBlurFx is the only other place that toggles it.
    /// </summary>
    private void Start()
    {
        Blur1.enabled = false;
        Blur2.enabled = false;
        PowersUnlock = LevelDesign.PowersUnlocked;
        LevelTXTInGame.text = "x " + SaveLoad.GetInt("Level");
    }

    /// <summary>
    /// Reloads the static Points from the saved coin balance.
    /// </summary>
    private void ChickPointsAfterPuyTank()
    {
        Points = SaveLoad.GetInt("Points");
    }

    /// <summary>
    /// Sets start speeds and per-type difficulty for a level, then sets speed. Level 3 gives a
    /// player speed of 4 + 0.3 = 4.3 and a pace of 0.135 × 3 = 0.405.
    /// </summary>
    private void SetDefc(int Level)
    {
        PlayerStartSpeed = 4f + Level / 10f;
        MangerStartSpeed = 0.135f * Level;

        // Levels 0 to 10 have fixed tables. Level 0 also resets the tutorial state.
        switch (Level)
        {
            case 0:
                MineDefc = 0;
                TowerDefc = 0;
                tutorialStep = 0;
                WaitToSolve = false;
                break;

            case 1:
                MineDefc = 1;
                TowerDefc = 1;
                break;

            case 2:
                MineDefc = 2;
                TowerDefc = 1;
                PeramedDefc = 1;
                break;

            case 3:
                MineDefc = 2;
                TowerDefc = 2;
                PeramedDefc = 1;
                break;

            case 4:
                MineDefc = 2;
                TowerDefc = 2;
                PeramedDefc = 2;
                RobotDefc = 1;
                break;

            case 5:
                MineDefc = 3;
                TowerDefc = 2;
                PeramedDefc = 2;
                RobotDefc = 1;
                break;

            case 6:
                MineDefc = 3;
                TowerDefc = 2;
                PeramedDefc = 2;
                RobotDefc = 2;
                break;

            case 7:
                MineDefc = 3;
                TowerDefc = 3;
                PeramedDefc = 2;
                RobotDefc = 2;
                break;

            case 8:
                MineDefc = 3;
                TowerDefc = 3;
                PeramedDefc = 3;
                RobotDefc = 2;
                LazerDefc = 1;
                break;

            case 9:
                MineDefc = 3;
                TowerDefc = 3;
                PeramedDefc = 3;
                RobotDefc = 3;
                LazerDefc = 2;
                break;

            case 10:
                MineDefc = 3;
                TowerDefc = 3;
                PeramedDefc = 3;
                RobotDefc = 3;
                LazerDefc = 3;
                break;

            default:
                MineDefc = 3;
                TowerDefc = 3;
                PeramedDefc = 3;
                RobotDefc = 3;
                LazerDefc = 3;

                // From level 11 on, the speeds stay at the values the formula reaches at level 10
                // (4 + 1 = 5 and 0.135 × 10 = 1.35).
                PlayerStartSpeed = 5f;
                MangerStartSpeed = 1.35f;
                break;
        }

        speed = MangerStartSpeed;
    }

    /// <summary>
    /// Five-level bands: 0–4 give 0, 5–9 give 1, and so on up to 25–29, which give 5. At 30 or
    /// above no branch matches and BossLevel keeps its current value.
    /// </summary>
    private void SetBossLevel()
    {
        if (Level < 5) BossLevel = 0;
        else if (Level < 10)
        {
            BossLevel = 1;
        }
        else if (Level < 15)
        {
            BossLevel = 2;
        }
        else if (Level < 20)
        {
            BossLevel = 3;
        }
        else if (Level < 25)
        {
            BossLevel = 4;
        }
        else if (Level < 30)
        {
            BossLevel = 5;
        }
    }

    /// <summary>
    /// Returns the scene to a pre-run state. CancelInvoke with no argument stops every chain on
    /// this object: LevelBuilder, PowerReadyF, BossStart, SetRewardedButton and the effect timers.
    /// </summary>
    public void ResetGame()
    {
        StopAllCoroutines();
        CancelInvoke();

        SetBlurFx(false);

        // Bosses go back to level 0; the tier is recomputed once Level is reloaded below.
        Boss.Level = 0;
        BossIce.Level = 0;
        BossTime = false;

        StartTheGame = false;
        LevelTXTInGame.text = "x " + SaveLoad.GetInt("Level");

        SetTheScene.changeScene("GamePlay");

        LastMine = 3;
        RowY = 15f;

        // Static progress is reloaded from save, so values changed by the finished run are
        // replaced by whatever GameOver stored.
        Level = SaveLoad.GetInt("Level");
        SetBossLevel();
        TotalProgress = SaveLoad.GetInt("TotalProgress");
        LevelProgress = SaveLoad.GetInt("LevelProgress");
        Score = 0;
        Points = SaveLoad.GetInt("Points");
        CollectedPoints = 0;
        speed = 0;
        ReversedControl = SaveLoad.GetBool("ReversedControl");

        PowersUnlock = LevelDesign.PowersUnlocked;

        // Pending boss Invokes are cancelled before the bosses are hidden, so none of them fire
        // after reset.
        Boss.CancelInvoke();
        BossIce.CancelInvoke();
        TheBoss.SetActive(false);
        TheBossIce.SetActive(false);

        EdgeMovment.Reset();
        EdgeMovment.enabled = false;

        CameraMovement Camera = TheCamera.gameObject.GetComponent<CameraMovement>();
        Camera.enabled = false;

        Shoot[] Shoots = FindObjectsOfType<Shoot>();
        if (Shoots.Length > 0)
        {
            for (int S = 0; S < Shoots.Length; S++)
            {
                Destroy(Shoots[S].gameObject);
            }
        }

        // The player and every DestroyWhenDone object are removed. Unity's Destroy is deferred to
        // the end of the frame.
        Destroy(ThePlayer);
        DestroyWhenDone[] Enimes = FindObjectsOfType<DestroyWhenDone>();

        for (int E = 0; E < Enimes.Length; E++)
        {
            // Unity's bool conversion skips entries whose object is already destroyed.
            if (Enimes[E])
            {
                Destroy(Enimes[E].gameObject);
            }
        }

        GameEnd = false;
        OverPanel.SetActive(false);
        TheCamera.position = new Vector3(0, 3.64f, -10);
    }

    /// <summary>
    /// Selected is an index into PlayerSkins. Restart passes the saved "SelectedSkin".
    /// </summary>
    public void StartGame(int Selected)
    {
        SetTheScene.changeScene("GamePlay");
        // A player left from an earlier run means the scene must be reset first.
        if (ThePlayer)
        {
            ResetGame();
        }
        // Difficulty is taken from the saved level, not from the static Level.
        SetDefc(SaveLoad.GetInt("Level"));

        Fabric.EventManager.Instance.PostEvent("Music/MenuMusic", Fabric.EventAction.StopSound);
        Fabric.EventManager.Instance.PostEvent("Music/GamePlay");
        Quaternion Rot = Quaternion.Euler(new Vector3(0, 0, 90));
        // Spawns at (0, -1.94) rotated 90 degrees about z, with the speed and control direction
        // fixed for this run.
        ThePlayer = Instantiate(PlayerSkins[Selected], new Vector3(0, -1.94f, 0), Rot);
        PLayer = ThePlayer.GetComponent<player>();
        PLayer.speed = PlayerStartSpeed;
        PLayer.ReversedControl = ReversedControl;

        StartTheGame = true;
        PLayer.gameObject.SetActive(true);
        EdgeMovment.enabled = true;
        EdgeMovment.Reset();
        // In FDMode only GameOnStuff[2] is shown, and the player is scaled by 1.3.
        if (!FDMode)
        {
            foreach (GameObject stuff in GameOnStuff)
            {
                stuff.SetActive(true);
            }
        }
        else
        {
            PLayer.transform.localScale = Vector3.one * 1.3f;
            GameOnStuff[2].SetActive(true);
        }
        CameraMovement Camera = TheCamera.gameObject.GetComponent<CameraMovement>();
        Camera.enabled = true;
        Camera.StartCameraMovement(ThePlayer.transform);

        // Power is ready at once, and the next re-arm follows from PowerReadyF's own schedule.
        PowerReadyF();
        ScoreCheck();
        // Only the tutorial level (0) shows instructions and never schedules a boss from here.
        if (Level != 0)
        {
            Instraction.SetActive(false);
            Invoke("BossStart", 55f);
        }
        else
        {
            Instraction.SetActive(true);
        }
        // The first row is built 1.3 seconds after start, and LevelBuilder then keeps itself
        // going.
        Invoke("LevelBuilder", 1.3f);
    }

    /// <summary>
    /// Forwards a fire input to the player only while a run is active.
    /// </summary>
    public void Fire()
    {
        if (!GameEnd && StartTheGame)
            PLayer.Fire();
    }

    /// <summary>
    /// Escape pauses during a run. Outside a run it opens or closes the quit panel.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!GameEnd && StartTheGame)
            {
                Pause();
            }
            else
            {
                Quit();
            }
        }
    }

    /// <summary>
    /// Advances the tutorial. Passing step 2 switches the instruction panel from child 0 to child
    /// 1, shows the player help and removes every coin. Earlier steps remove only coins more than
    /// 10 units above the camera.
    /// </summary>
    public void tutorialStepUp()
    {
        tutorialStep++;
        if (tutorialStep > 2)
        {
            Instraction.transform.GetChild(0).gameObject.SetActive(false);
            Instraction.transform.GetChild(1).gameObject.SetActive(true);
            PLayer.ShowHelp();
            Point[] Levelpoints = FindObjectsOfType<Point>();
            for (int P = 0; P < Levelpoints.Length; P++)
            {
                Destroy(Levelpoints[P].gameObject);
            }
        }
        else
        {
            Point[] Levelpoints = FindObjectsOfType<Point>();
            for (int P = 0; P < Levelpoints.Length; P++)
            {
                if (Levelpoints[P].transform.position.y > Camera.main.transform.position.y + 10)
                {
                    Destroy(Levelpoints[P].gameObject);
                }
            }
        }
        // Clearing this lets LevelBuilder place the next tutorial target.
        WaitToSolve = false;
    }

    /// <summary>
    /// Self-rescheduling row builder. Each tick builds at most one row, when the player is within
    /// 20 units of RowY. It places the row at RowY + 8 and then moves RowY up 12. For example, with
    /// the player at y 0 and RowY 15, 20 &gt; 15, so a row goes at 23 and RowY becomes 27. The next
    /// tick builds nothing until the player passes y 7.
    /// </summary>
    private void LevelBuilder()
    {
        if (GameEnd)
        {
            return;
        }
        if (ThePlayer.transform.position.y + 20 > RowY)
        {
            SelectedEnemy = 0;
            // Level 0 keeps SelectedEnemy 0, the tutorial case.
            if (Level == 0)
            {
            }
            else
            {
                // Int Random.Range excludes its upper bound, so this draws 1 to EnemyUnlocked.
                // After three non-mine rows in a row, mines are forced.
                if (LastMine < 3)
                {
                    SelectedEnemy = UnityEngine.Random.Range(1, LevelDesign.EnemyUnlocked + 1);
                }
                else
                {
                    SelectedEnemy = 1;
                }
            }
            // During a boss fight nothing spawns, but RowY still advances below.
            if (!BossTime)
            {
                switch (SelectedEnemy)
                {
                    case 0:
                        // Add Points;
                        if (tutorialStep == 0)
                        {
                            // Steps 0, 1 and 2 each lay six coins from RowY + 8 to RowY + 18, two
                            // units apart, at x 0, 3 and -3.
                            Instantiate(PointPrfb, new Vector3(0, RowY + 8, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(0, RowY + 10, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(0, RowY + 12, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(0, RowY + 14, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(0, RowY + 16, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(0, RowY + 18, 0), Quaternion.identity);
                        }
                        else if (tutorialStep == 1)
                        {
                            Instantiate(PointPrfb, new Vector3(3, RowY + 8, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(3, RowY + 10, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(3, RowY + 12, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(3, RowY + 14, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(3, RowY + 16, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(3, RowY + 18, 0), Quaternion.identity);
                        }
                        else if (tutorialStep == 2)
                        {
                            Instantiate(PointPrfb, new Vector3(-3f, RowY + 8, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(-3f, RowY + 10, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(-3f, RowY + 12, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(-3f, RowY + 14, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(-3f, RowY + 16, 0), Quaternion.identity);
                            Instantiate(PointPrfb, new Vector3(-3f, RowY + 18, 0), Quaternion.identity);
                        }
                        else if (tutorialStep == 3)
                        {
                            // Steps 3 to 5 place one target at x 0, 3 or -3, five units above the
                            // camera and parented to it. WaitToSolve holds further spawns until
                            // tutorialStepUp runs.
                            if (!WaitToSolve)
                            {
                                WaitToSolve = true;
                                Instantiate(TargetPrfb, new Vector3(0, Camera.main.transform.position.y + 5, 0), Quaternion.identity, Camera.main.transform);
                            }
                        }
                        else if (tutorialStep == 4)
                        {
                            if (!WaitToSolve)
                            {
                                WaitToSolve = true;
                                Instantiate(TargetPrfb, new Vector3(3, Camera.main.transform.position.y + 5, 0), Quaternion.identity, Camera.main.transform);
                            }
                        }
                        else if (tutorialStep == 5)
                        {
                            if (!WaitToSolve)
                            {
                                WaitToSolve = true;
                                Instantiate(TargetPrfb, new Vector3(-3, Camera.main.transform.position.y + 5, 0), Quaternion.identity, Camera.main.transform);
                            }
                        }
                        else
                        {
                            // Past step 5 the tutorial is complete. The level goes up, saved total
                            // progress is cleared, the player stops, and the run ends through
                            // GameOver.
                            LevelDesign.LevelUp();
                            SaveLoad.SetInt("TotalProgress", 0);
                            PLayer.speed = 0;
                            PLayer.enabled = false;
                            CoinsFxF();
                            GameOver();
                        }
                        break;

                    case 1:
                        // Add Mines
                        LastMine = 0;
                        MinGen = Instantiate(MinesGenerator, new Vector3(0, RowY + 8, 0), Quaternion.identity);
                        // The mine count is half the pace, truncated, plus a DefNum draw, capped
                        // at 5. At level 5 the pace is 0.675, which gives 0, and MineDefc 3 gives
                        // a draw of 1 or 2, so 1 or 2 mines.
                        AddMins = (int)(speed / 2f);
                        AddMins = AddMins + DefNum(SelectedEnemy, MineDefc, 5);
                        if (AddMins > 5) AddMins = 5;
                        MinGen.GetComponent<MineGreator>().MinesNum = AddMins;
                        break;

                    case 2:
                        // Add Tower
                        LastMine++;
                        // Tower, pyramid, robot and laser rows reset nothing; they only add to the
                        // streak that forces the next mine row.
                        Instantiate(TowersPrfb[DefNum(SelectedEnemy, TowerDefc, TowersPrfb.Length)], new Vector3(0, RowY + 8, 0), Quaternion.identity);
                        break;

                    case 3:
                        // Add Peramed
                        LastMine++;
                        Instantiate(PeramedsPrfb[DefNum(SelectedEnemy, PeramedDefc, PeramedsPrfb.Length)], new Vector3(0, RowY + 8, 0), Quaternion.identity);
                        break;

                    case 4:
                        // Add Robot
                        LastMine++;
                        Instantiate(RobotsPrfb[DefNum(SelectedEnemy, RobotDefc, RobotsPrfb.Length)], new Vector3(0, RowY + 8, 0), Quaternion.identity);
                        break;

                    case 5:
                        // Add Lazer
                        LastMine++;
                        Instantiate(LazersPrfb[DefNum(SelectedEnemy, LazerDefc, LazersPrfb.Length)], new Vector3(0, RowY + 8, 0), Quaternion.identity);
                        break;

                    default:
                        break;
                }
            }
            // The cursor moves on even when the row held nothing.
            RowY = RowY + 12f;
        }
        // Rows are checked every 0.05 seconds while the player speed is above 8, and every 0.5
        // seconds otherwise.
        if (PLayer.speed > 8)
        {
            Invoke("LevelBuilder", .05f);
        }
        else
        {
            Invoke("LevelBuilder", .5f);
        }
    }

    /// <summary>
    /// Returns a random difficulty index for an enemy type. Def is that type's level from SetDefc,
    /// and the result is capped at Limmit - 1, the last index. Every Random.Range here has an
    /// exclusive upper bound.
    /// </summary>
    private int DefNum(int Type, int Def, int Limmit)
    {
        // Type uses the SelectedEnemy numbering from LevelBuilder: 1 mines, 2 towers, 3 pyramids,
        // 4 robots, 5 lasers.
        int Todo = 0;

        switch (Type)
        {
            case 1: // Mines
                // Mines draw Range(1, min(Def × 2, 3)). Def 1 always gives 1, and Def 2 or more
                // gives 1 or 2. The value is a count added in LevelBuilder, not an array index.
                Todo = Def * 2;
                if (Todo > 3)
                    Todo = 3;
                Todo = UnityEngine.Random.Range(1, Todo);
                break;

            case 2: // Towers
                // At tower level 0 the draw is 0 to 2. Otherwise it is 0 to Def × 4 − 1, so
                // TowerDefc 2 draws 0 to 7 before the cap below.
                if (Def < 1)
                {
                    Todo = UnityEngine.Random.Range(0, 3);
                }
                else
                {
                    Todo = Def * 4;
                    Todo = UnityEngine.Random.Range(0, Todo);
                }
                break;

            case 3: // Peramed
            // Pyramids and robots share the same rule: PeramedDefc 1 draws 0 or 1, and 3 draws 0
            // to 5.
            case 4:
                Todo = Def * 2;
                Todo = UnityEngine.Random.Range(0, Todo);
                break;

            case 5: // Lazer
                // Lasers draw 0 to Def − 1, so LazerDefc 1 always picks prefab 0 and 3 picks 0 to
                // 2.
                Todo = Def;
                Todo = UnityEngine.Random.Range(0, Todo);
                break;
            default:
                break;
        }
        // Clamps to the last valid index of the prefab array. For mines, the Limmit of 5 allows up
        // to 4.
        if (Todo > Limmit - 1) return Limmit - 1;
        return Todo;
    }

    /// <summary>
    /// Runs only when an interstitial is cached. The ad counter is cleared even in TestMode, where
    /// the ad is not shown.
    /// </summary>
    private void ShowInterstitial()
    {
        if (AdsManger.isIntCached())
        {
            SaveLoad.SetInt("AdsCount", 0);
            if (!TestMode)
            {
                AdsManger.showInterstitial();
            }
        }
    }

    /// <summary>
    /// Ends a run once; GameEnd blocks repeat calls. It hides in-game UI, counts games and ad
    /// turns, shows a hint or high-score text, awards XP and coins, levels up through LevelDesign
    /// and starts the result animations.
    /// </summary>
    public void GameOver()
    {
        if (GameEnd)
            return;

        ScoreCheck();

        foreach (GameObject stuff in GameOnStuff)
        {
            stuff.SetActive(false);
        }

        AdsManger.showBanner();

        // Every second game over (counter at 2 or more) queues an interstitial 0.45 seconds later.
        // ShowInterstitial and GetX2Coins clear the counter.
        SaveLoad.SetInt("AdsCount", SaveLoad.GetInt("AdsCount") + 1);
        if (SaveLoad.GetInt("AdsCount") >= 2)
        {
            Invoke("ShowInterstitial", 0.45f);
        }

        SaveLoad.SetInt("GameCont", SaveLoad.GetInt("GameCont") + 1);
        AnalyticsService.LogEvent("NumOfGames", "NumOfGames", SaveLoad.GetInt("GameCont"));

        // Saved level and progress are read here and again after ChickForLevelUp, so FillTheRest
        // can animate any change between them.
        float OldLPrg = SaveLoad.GetFloat("LevelProgress");
        int OldLevel = SaveLoad.GetInt("Level");

        GameEnd = true;
        StartTheGame = false;

        // A score below 30 shows Hint1 the first time and Hint2 the second time, then nothing
        // more.
        if (Score < 30)
        {
            if (!SaveLoad.GetBool("Hint1"))
            {
                SaveLoad.SetBool("Hint1", true);
                HintPop.SetActive(true);
                Hint1.SetActive(true);
                Hint2.SetActive(false);
            }
            else if (!SaveLoad.GetBool("Hint2"))
            {
                SaveLoad.SetBool("Hint2", true);
                HintPop.SetActive(true);
                Hint2.SetActive(true);
                Hint1.SetActive(false);
            }
        }

        // Score 40 at LevelDesign level 2 gives 40 × 3 = 120. It is compared with the saved
        // "HighScore" and becomes coins below.
        int UIScore = Score * (LevelDesign.Level + 1);
        if (SaveLoad.GetInt("HighScore") < UIScore)
        {
            print("Saved HighScore " + SaveLoad.GetInt("HighScore") + " UIScore " + UIScore);
            SaveLoad.SetInt("HighScore", UIScore);
            NewHighScoreTXT.SetActive(true);
            GameOverTXT.SetActive(false);
        }
        else
        {
            NewHighScoreTXT.SetActive(false);
            GameOverTXT.SetActive(true);
        }

        XpTxts.text = "+" + Score;
        print("Score " + Score + " TotalProgress " + SaveLoad.GetInt("TotalProgress"));

        if (!TestMode)
        {
            // TestMode leaves saved progress and coins untouched.
            SaveLoad.SetInt("TotalProgress", SaveLoad.GetInt("TotalProgress") + Score);

            // A tenth of the scaled score becomes bonus coins, so 120 gives 12. AddTheRest counts
            // CollectedPoints up by that bonus on screen.
            float Adding = UIScore / 10f;
            StartCoroutine(AddTheRest(CollectedPoints, (int)Adding));

            Points += (int)Adding;
            // The reward offer has a floor of 50 coins at level 0 and Level × 50 above it. Level 3
            // with 20 collected plus 12 bonus gives 32, which is raised to 150.
            RewardCoins = CollectedPoints + (int)Adding;
            if (Level == 0)
            {
                if (RewardCoins < 50)
                    RewardCoins = 50;
            }
            else
            {
                if (RewardCoins < (Level * 50))
                    RewardCoins = (Level * 50);
            }
            SetRewardedButton();
            // Saved coins gain both pickups and bonus, while "TotalPoints" gains pickups only.
            SaveLoad.SetInt("Points", SaveLoad.GetInt("Points") + CollectedPoints + (int)Adding);
            SaveLoad.SetInt("TotalPoints", SaveLoad.GetInt("TotalPoints") + CollectedPoints);
        }
        Invoke("OverUI", 0.5f);

        print("GameOver");

        LevelDesign.ChickForLevelUp();

        // An active boss leaves first. BossEnd then runs in every case, which also moves RowY and
        // schedules the boss reward and timers.
        if (Boss && TheBoss.activeSelf)
            Boss.StartEscap();

        else if (BossIce && TheBossIce.activeSelf)
            BossIce.StartEscap();

        BossEnd();

        float NewLPrg = SaveLoad.GetFloat("LevelProgress");
        int NewLevel = SaveLoad.GetInt("Level");
        StartCoroutine(FillTheRest(OldLPrg, NewLPrg, OldLevel, NewLevel));

        HomeManger.SetUI();
    }

    private void ShowAds()
    {
    }

    /// <summary>
    /// Polls every 0.5 seconds until a rewarded video is cached and then enables the button. Its
    /// third child shows RewardCoins.
    /// </summary>
    private void SetRewardedButton()
    {
        if (AdsManger.isVideoCached())
        {
            RewardStart = false;
            RewordedButton.interactable = true;
            AnalyticsService.LogEvent("Rewarded Cashed");
        }
        else
        {
            RewordedButton.interactable = false;
            Invoke("SetRewardedButton", .5f);
        }
        RewordedButton.transform.GetChild(2).GetComponent<Text>().text = RewardCoins.ToString();
    }

    public void GetX2Coins()
    {
        // Clearing the ad counter means the next game over only raises it to 1, so it queues no
        // interstitial.
        SaveLoad.SetInt("AdsCount", 0);
        RewardStart = true;
        AdsManger.showRewardedVideo();
        AnalyticsService.LogEvent("Rewarded Clicked");
    }

    /// <summary>
    /// Adds the offered coins to the saved balance. The button is disabled afterwards, so the same
    /// offer cannot be claimed twice.
    /// </summary>
    public void FinshReward()
    {
        SaveLoad.SetInt("Points", SaveLoad.GetInt("Points") + RewardCoins);
        RewordedButton.interactable = false;
        CoinsFxF();
        HomeManger.SetUI();
    }

    /// <summary>
    /// Shows the coin effect for 4.5 seconds. If it is already showing, it is closed and replayed
    /// 0.1 seconds later, which restarts the 4.5-second timer.
    /// </summary>
    private void CoinsFxF()
    {
        if (!LevelUpFx.activeSelf)
        {
            LevelUpFx.SetActive(true);
            Fabric.EventManager.Instance.PostEvent("Menu/LevelUpCoins");
            Invoke("CloseFx", 4.5f);
        }
        else
        {
            CancelInvoke("CoinsFxF");
            CancelInvoke("CloseFx");
            CloseFx();
            Invoke("CoinsFxF", 0.1f);
        }
    }

    private void CloseFx()
    {
        LevelUpFx.SetActive(false);
    }

    /// <summary>
    /// Hit popup with the default 5 points.
    /// </summary>
    public void EnemyScoreUI(Vector3 Pos)
    {
        EnemyScoreUI(Pos, 5);
    }

    public void EnemyScoreUI(Vector3 Pos, int Score)
    {
        HitScoreTXT = HitScoreIU.GetComponentInChildren<Text>();
        // Turning the popup off and on restarts it for each hit, even while the previous one is
        // still showing.
        HitScoreIU.SetActive(false);
        HitScoreTXT.text = "+" + Score.ToString();
        HitScoreIU.transform.position = Pos;
        HitScoreIU.SetActive(true);
    }

    /// <summary>
    /// Toggles and saves the setting. The player's copy is set only in StartGame, so the change
    /// applies from the next run.
    /// </summary>
    public void ReverseControl()
    {
        ReversedControl = !ReversedControl;
        SaveLoad.SetBool("ReversedControl", ReversedControl);
    }

    /// <summary>
    /// Counts CollectedPoints from Old up to Old + Added after a 1.2-second delay. The step is
    /// Added / 20, but at least 1. Added 12 gives 0.6, so steps of 1 and 12 ticks. Added 100 gives
    /// steps of 5 and 20 ticks.
    /// </summary>
    private System.Collections.IEnumerator AddTheRest(int Old, int Added)
    {
        float TheAdded = (0.01f + Added) / 20f;
        yield return new WaitForSeconds(1.2f);
        while (CollectedPoints < (Old + Added))
        {
            int AddThis = Mathf.Max(1, (int)(TheAdded));
            CollectedPoints += AddThis;
            ScoreCheck();
            yield return new WaitForSeconds(0.025f);
            yield return null;
        }
        // Snaps to the exact total, because the last step can overshoot it.
        CollectedPoints = Old + Added;
        Invoke("ScoreCheck", 0.1f);
    }

    /// <summary>
    /// Animates the level bar from the old to the new progress. Bar width is 25 + fraction × 341,
    /// and the fill image shows fraction − 0.02. If the level changed, the bar fills to full,
    /// empties, shows the new level and fills to New.
    /// </summary>
    private System.Collections.IEnumerator FillTheRest(float Old, float New, int OldLevel, int NewLevel)
    {
        LevelUpFx.SetActive(false);
        LevelTXT.text = OldLevel.ToString();
        LevelTXTInInfo.text = "x " + OldLevel.ToString();
        if (NewLevel == OldLevel)
        {
            LevelFiller.sizeDelta = new Vector2(25f + Old * 341, LevelFiller.sizeDelta.y);
            LevelFiller2.sizeDelta = new Vector2(25f + Old * 341, LevelFiller2.sizeDelta.y);
            LevelFiller3.fillAmount = Old - .02f;
            float Filler = Old;
            float Timer = 0f;
            // Timer grows by twice the frame delta per step, so Lerp reaches its target once those
            // deltas sum to 0.5. If New is not above Old, the loop is skipped and the bar jumps to
            // New.
            yield return new WaitForSeconds(2.1f);
            while (Filler < New)
            {
                Timer += Time.deltaTime * 2;
                Filler = Mathf.Lerp(Old, New, Timer);
                yield return new WaitForSeconds(0.015f);
                LevelFiller.sizeDelta = new Vector2(25f + Filler * 341, LevelFiller.sizeDelta.y);
                LevelFiller2.sizeDelta = new Vector2(25f + Filler * 341, LevelFiller2.sizeDelta.y);
                LevelFiller3.fillAmount = Filler - .02f;
                yield return null;
            }
            LevelFiller.sizeDelta = new Vector2(25f + New * 341, LevelFiller.sizeDelta.y);
            LevelFiller2.sizeDelta = new Vector2(25f + New * 341, LevelFiller2.sizeDelta.y);
            LevelFiller3.fillAmount = New - .02f;
        }
        else
        {
            LevelFiller.sizeDelta = new Vector2(25f + Old * 341, LevelFiller.sizeDelta.y);
            LevelFiller2.sizeDelta = new Vector2(25f + Old * 341, LevelFiller2.sizeDelta.y);
            LevelFiller3.fillAmount = Old - .02f;
            float Filler = Old;
            float Timer = 0f;
            yield return new WaitForSeconds(2.1f);
            while (Filler < 1f)
            {
                Timer += Time.deltaTime * 2;
                Filler = Mathf.Lerp(Old, 1f, Timer);
                yield return new WaitForSeconds(0.015f);
                LevelFiller.sizeDelta = new Vector2(25f + Filler * 341, LevelFiller.sizeDelta.y);
                LevelFiller2.sizeDelta = new Vector2(25f + Filler * 341, LevelFiller2.sizeDelta.y);
                LevelFiller3.fillAmount = Filler - .02f;
                yield return null;
            }
            // Holds the full bar for 0.5 seconds before it empties.
            LevelFiller.sizeDelta = new Vector2(25f + 341, LevelFiller.sizeDelta.y);
            LevelFiller2.sizeDelta = new Vector2(25f + 341, LevelFiller2.sizeDelta.y);
            LevelFiller3.fillAmount = .98f;
            yield return new WaitForSeconds(0.5f);
            LevelFiller.sizeDelta = new Vector2(25f, LevelFiller.sizeDelta.y);
            LevelFiller2.sizeDelta = new Vector2(25f, LevelFiller2.sizeDelta.y);
            LevelFiller3.fillAmount = 0;
            Filler = 0f;
            Timer = 0f;
            // The level number grows by 1.5 times for 0.5 seconds, for example from size 40 to 60
            // and back to 40.
            float Size = LevelTXT.fontSize * 1.5f;
            LevelTXT.fontSize = (int)Size;
            LevelTXT.text = NewLevel.ToString();
            LevelTXTInInfo.text = "x " + NewLevel.ToString();
            yield return new WaitForSeconds(0.5f);
            Size = LevelTXT.fontSize / 1.5f;
            LevelTXT.fontSize = (int)Size;
            LevelTXT.text = NewLevel.ToString();
            while (Filler < New)
            {
                Timer += Time.deltaTime * 2;
                Filler = Mathf.Lerp(0f, New, Timer);
                yield return new WaitForSeconds(0.015f);
                LevelFiller.sizeDelta = new Vector2(25f + Filler * 341, LevelFiller.sizeDelta.y);
                LevelFiller2.sizeDelta = new Vector2(25f + Filler * 341, LevelFiller2.sizeDelta.y);
                LevelFiller3.fillAmount = Filler - .02f;
                yield return null;
            }
            LevelFiller.sizeDelta = new Vector2(25f + New * 341, LevelFiller.sizeDelta.y);
            LevelFiller2.sizeDelta = new Vector2(25f + New * 341, LevelFiller2.sizeDelta.y);
            LevelFiller3.fillAmount = New - .02f;
            yield return new WaitForSeconds(0.5f);
            // After the refill, the level-up sounds and coin effect play and the scene switches to
            // "LevelUp".
            Fabric.EventManager.Instance.PostEvent("Menu/LevelUpCoins");
            Fabric.EventManager.Instance.PostEvent("Menu/LevelUp");
            CoinsFxF();
            SetTheScene.changeScene("LevelUp");
        }
        LevelTXT.text = NewLevel.ToString();
        LevelTXTInInfo.text = "x " + NewLevel.ToString();
    }

    /// <summary>
    /// Shows the result panel 0.5 seconds after GameOver.
    /// </summary>
    private void OverUI()
    {
        OverPanel.SetActive(true);
        SetTheScene.changeScene("GameOver");
        Fabric.EventManager.Instance.PostEvent("Menu/GameOver");
    }

    /// <summary>
    /// TestMode multiplies every score gain by 10.
    /// </summary>
    public void AddScore(int Add)
    {
        if (TestMode)
        {
            Add *= 10;
        }

        Score += Add;
        ScoreCheck();
    }

    public void AddPoint(int Add)
    {
        if (TestMode)
        {
            Add *= 10;
        }

        // Tutorial thresholds use the coin count before this pickup is added. Step 0 advances on a
        // pickup that arrives with 7 or more already collected, step 1 with 17, and step 2 with
        // 27.
        if (Level == 0)
        {
            if (tutorialStep == 0 && CollectedPoints >= 7)
            {
                tutorialStepUp();
            }
            else if (tutorialStep == 1 && CollectedPoints >= 17)
            {
                tutorialStepUp();
            }
            else if (tutorialStep == 2 && CollectedPoints >= 27)
            {
                tutorialStepUp();
            }
        }
        CollectedPoints += Add;
        Fabric.EventManager.Instance.PostEvent("GameFx/CollectPoint");
        ScoreCheck();
    }

    /// <summary>
    /// Refreshes every score label with the level-scaled score and every coin label with
    /// CollectedPoints.
    /// </summary>
    private void ScoreCheck()
    {
        foreach (Text ST in ScoreTxts)
        {
            ST.text = ((Score) * (Level + 1)).ToString();
        }
        foreach (Text P in PointsCollectedTxts)
        {
            P.text = CollectedPoints.ToString();
        }
    }

    /// <summary>
    /// Re-arms the power flag and schedules itself again after 35 seconds minus twice the pace,
    /// capped at 7. A pace of 1.35 gives 32.3 seconds, and a pace of 4 or more gives 28 seconds.
    /// </summary>
    private void PowerReadyF()
    {
        PowerReady = true;
        float Reload = speed * 2f;
        if (Reload > 7f)
            Reload = 7f;
        Invoke("PowerReadyF", 35f - Reload);
    }

    /// <summary>
    /// Toggles pause based on timeScale. It does not pause outside a run, and in FDMode no pause
    /// panel opens.
    /// </summary>
    public void Pause()
    {
        if (Time.timeScale == 1f)
        {
            if (!StartTheGame)
            {
                return;
            }
            Time.timeScale = 0f;
            SetBlurFx(false);
            Fabric.EventManager.Instance.PostEvent("Menu/Click");
            Fabric.EventManager.Instance.PostEvent("GameFx/Pause", Fabric.EventAction.PauseSound);
            if (!FDMode)
            {
                PausePanel.SetActive(true);
            }
        }
        else
        {
            Fabric.EventManager.Instance.PostEvent("Menu/Click");
            Fabric.EventManager.Instance.PostEvent("GameFx/UnPause", Fabric.EventAction.UnpauseSound);
            Time.timeScale = 1f;
            PausePanel.SetActive(false);
        }
        // GameOnStuff[2] is visible only while the pause panel is hidden.
        GameOnStuff[2].SetActive(!PausePanel.activeSelf);
    }

    /// <summary>
    /// Opens the quit panel only when no run is active; a second call closes it.
    /// </summary>
    public void Quit()
    {
        if (!QuitPanel.activeSelf)
        {
            if (StartTheGame)
            {
                return;
            }
            Fabric.EventManager.Instance.PostEvent("Menu/Click");
            Fabric.EventManager.Instance.PostEvent("GameFx/Pause", Fabric.EventAction.PauseSound);
            QuitPanel.SetActive(true);
        }
        else
        {
            Fabric.EventManager.Instance.PostEvent("Menu/Click");
            Fabric.EventManager.Instance.PostEvent("GameFx/UnPause", Fabric.EventAction.UnpauseSound);
            QuitPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Unpauses before resetting, then starts a new run with the saved skin.
    /// </summary>
    public void Restart()
    {
        Time.timeScale = 1f;
        PausePanel.SetActive(false);
        ResetGame();
        Fabric.EventManager.Instance.PostEvent("Menu/PopBack");
        StartGame(SaveLoad.GetInt("SelectedSkin"));
    }

    /// <summary>
    /// Leaves a run for the home scene with menu music and time unpaused.
    /// </summary>
    public void Home()
    {
        GameEnd = true;
        ResetGame();
        foreach (GameObject stuff in GameOnStuff)
        {
            stuff.SetActive(false);
        }
        Fabric.EventManager.Instance.PostEvent("Music/GamePlay", Fabric.EventAction.StopSound);
        Fabric.EventManager.Instance.PostEvent("Menu/PopBack");
        Fabric.EventManager.Instance.PostEvent("Music/MenuMusic");
        SetTheScene.changeScene("Home");
        Time.timeScale = 1f;
        PausePanel.SetActive(false);
    }

    /// <summary>
    /// Turns both camera blur components on or off together.
    /// </summary>
    public void SetBlurFx(bool Bool)
    {
        Blur1.enabled = Bool;
        Blur2.enabled = Bool;
    }
}
