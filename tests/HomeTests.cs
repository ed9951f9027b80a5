/*
 * Exercises the home screen of the tank game end to end through the harness. Each test boots the
 * scenes with Harness.Boot, advances time with Harness.Frames, and checks saved keys through
 * SaveLoad, scene objects through Scenes and logged output through Harness.Captured. Rebooting
 * with dataPath set to a folder that an earlier boot returned starts a new session on the same
 * saved keys, and the tests use this to check what survives between sessions. The helpers at the
 * end press carousel arrows with time to settle, enter redeem codes through the panel, and read
 * the home progress bar's width. Most tests end by asserting that Engine.Errors is empty, so
 * errors the engine collects during the run fail them.
 */
using System;
using System.IO;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Captures the page the harness serves when the class loads, so the connection test can tell
    /// the normal reply from a changed one and restore it afterwards.
    /// </summary>
    static readonly string WebPage = Harness.Page;

    [Fact]
    public void TitleShowsTheSavedLanguage_ArabicTextIsReshaped()
    {
        // Keeping the save folder lets the second boot below start a new session on the same saved
        // keys.
        string save = Harness.Boot(toGame: false);
        Harness.Frames(1);
        Text ar = Scenes.Get<Text>("Ar"), eng = Scenes.Get<Text>("Eng");
        Assert.True(ar.gameObject.activeSelf);
        Assert.False(eng.gameObject.activeSelf);
        // The expected Arabic title is the source string with its characters in reverse order.
        Assert.Equal(new string("ملك الدبابات".Reverse().ToArray()), ar.text);
        // Fix on the Ar object rewrites whatever text it is given the same way, so the English
        // title comes back reversed.
        Scenes.Get<TextFix>("Ar").Fix(eng);
        Assert.Equal("sknaT fo gniK", eng.text);

        // Only the saved Eng flag changes before the reboot, so the swapped titles show that the
        // language is read from the save at start.
        SaveLoad.SetBool("Eng", true);
        Harness.Boot(toGame: false, dataPath: save);
        Assert.False(Scenes.Find("Ar").activeSelf);
        Assert.True(Scenes.Find("Eng").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Each check reboots from the same save with a different reply from Harness.Page and reads the
    /// result from the captured log. The harness's own page means Good Connection and sets Loged.
    /// Any other HTML, such as a router login, means Slow Connection and clears Loged. No reply at
    /// all means No Connection and clears it as well.
    /// </summary>
    [Fact]
    public void ConnectionCheckSavesLogedByTheReply()
    {
        string save = Harness.Boot(toGame: false);
        // The finally restores Harness.Page, so tests that run later see the normal reply even if
        // an assertion here fails.
        try
        {
            Assert.Contains("Good Connection", CheckConnection(save, WebPage));
            Assert.True(SaveLoad.GetBool("Loged"));
            Assert.Contains("Slow Connection", CheckConnection(save, "<html><body>Router login</body></html>"));
            Assert.False(SaveLoad.GetBool("Loged"));
            // Setting Loged back to true first makes the next assertion prove that a missing reply
            // clears it, not merely that it stayed false.
            CheckConnection(save, WebPage);
            Assert.Contains("No Connection", CheckConnection(save, null));
            Assert.False(SaveLoad.GetBool("Loged"));
        }
        finally { Harness.Page = WebPage; }
    }

    [Fact]
    public void HomeShowsSavedProgress_MuteFlagsPostVolumeEvents()
    {
        // The keys written here go into a fresh save folder, which the boot below reads as an
        // earlier session.
        string save = SaveWith(() =>
        {
            SaveLoad.SetInt("Points", 120);
            SaveLoad.SetInt("HighScore", 900);
            SaveLoad.SetInt("TotalProgress", 300);
            SaveLoad.SetBool("SoundMute", true);
            SaveLoad.SetBool("MusicMute", true);
        });
        string log = Harness.Captured(() => Harness.Boot(dataPath: save, level: 3));
        Assert.Equal("x 3", Scenes.Get<Text>("HomeLevel").text);
        Assert.Equal("120", Scenes.Get<Text>("HomePoints").text);
        Assert.Equal("900", Scenes.Get<Text>("HomeHighScore").text);
        // The bar is 25 wide at zero and 341 wider when full. Level 3's target is 1000, as the
        // level-up test also shows, so 300 progress gives 25 + 0.3 × 341 = 127.3.
        Assert.Equal(25 + 300f / 1000 * 341, HomeBarWidth(), 2);
        // With both mute flags saved, boot logs a Mute volume setting for the game-effects group
        // and for the music group.
        Assert.Contains("Sound SetVolume GameFx/Mute", log);
        Assert.Contains("Sound SetVolume Music/Mute", log);

        SaveLoad.SetBool("SoundMute", false);
        SaveLoad.SetBool("MusicMute", false);
        // After unmuting, a fresh boot plus 20 frames logs no SetVolume at all, so volume is only
        // set when a mute flag is on.
        log = Harness.Captured(() => { Harness.Boot(toGame: false, dataPath: save); Harness.Frames(20); });
        Assert.NotNull(GameObject.Find("Manger"));
        Assert.DoesNotContain("SetVolume", log);
    }

    /// <summary>The home bar reads the progress key that LevelDesign writes.</summary>
    [Fact]
    public void ProgressSavedAtGameOverShowsOnTheHomeBar()
    {
        Harness.StartRound(0, level: 1);
        // Starting TotalProgress at 175 minus the round's score makes the total 175 once game over
        // adds that score. The expected 0.5 then means level 1's target is 350, and the bar width
        // is 25 + 0.5 × 341 = 195.5.
        SaveLoad.SetInt("TotalProgress", 175 - Manger.Score);
        Harness.Manger.GameOver();
        Harness.Frames(60);
        Harness.Manger.Home();
        Harness.Frames(1);
        Assert.True(Scenes.Find("Home").activeSelf);
        Assert.Equal(0.5f, SaveLoad.GetFloat("LevelProgress"), 3);
        Assert.Equal(25 + 0.5f * 341, HomeBarWidth(), 2);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// A fresh boot opens the popup. Collect pays day one's prize, sets Day to 1 and schedules the
    /// next prize about 18 hours ahead.
    /// </summary>
    [Fact]
    public void DailyPrizeOpensWhenDue_CollectAndX2Pay_HiddenUntilNextTime()
    {
        string save = Harness.Boot();
        Assert.True(Scenes.Find("DailyPrizePopup").activeSelf);
        DailyPrize prize = Scenes.Get<DailyPrize>("DailyPrize");
        int points = SaveLoad.GetInt("Points"), today = Scenes.DailyPrizes[0];

        prize.Collect();
        Assert.Equal(points + today, SaveLoad.GetInt("Points"));
        Assert.Equal(1, SaveLoad.GetInt("Day"));
        double hours = (Convert.ToDateTime(SaveLoad.GetString("NextTime")) - DateTime.Now).TotalHours;
        // The window just below 18 hours allows for the time the test itself takes between Collect
        // and this read.
        Assert.InRange(hours, 17.9, 18.0);

        // ShowAds pays today's prize a second time, refreshes the home points and marks Day1 with
        // its X2 badge.
        prize.ShowAds();
        Assert.Equal(points + 2 * today, SaveLoad.GetInt("Points"));
        Assert.Equal((points + 2 * today).ToString(), Scenes.Get<Text>("HomePoints").text);
        Assert.True(Scenes.Find("Day1").transform.Find("X2").gameObject.activeSelf);

        // Rebooting from the same save while NextTime is still ahead keeps the popup closed, and
        // Activation does not force it open either.
        Harness.Boot(toGame: false, dataPath: save);
        Harness.Frames(20);
        Assert.False(Scenes.Find("DailyPrizePopup").activeSelf);
        Scenes.Get<HomeSetActive>("DailyPrizePopup").Activation();
        Harness.Frames(1);
        Assert.False(Scenes.Find("DailyPrizePopup").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DailyPrizeOnALaterDayPaysThatDay_AfterTheLastDayItStartsOver()
    {
        // A saved Day of 3 means three prizes were taken: day 3 shows Done, day 4 is lit as the
        // next one, and day 5 is not lit yet.
        string save = SaveWith(() => SaveLoad.SetInt("Day", 3));
        Harness.Boot(dataPath: save);
        Assert.True(DayPart(3, "Done"));
        Assert.True(DayPart(4, "Light"));
        Assert.False(DayPart(4, "Done"));
        Assert.False(DayPart(5, "Light"));
        int points = SaveLoad.GetInt("Points");
        Scenes.Get<DailyPrize>("DailyPrize").Collect();
        // DailyPrizes is indexed from zero, so the fourth day pays DailyPrizes[3] and Day then
        // becomes 4.
        Assert.Equal(points + Scenes.DailyPrizes[3], SaveLoad.GetInt("Points"));
        Assert.Equal(4, SaveLoad.GetInt("Day"));

        // Day equal to the table's length, with NextTime a minute in the past, makes a prize due
        // after the last day. The assertions expect the cycle to start over with DailyPrizes[0]
        // and Day 1.
        SaveLoad.SetInt("Day", Scenes.DailyPrizes.Length);
        SaveLoad.SetString("NextTime", DateTime.Now.AddMinutes(-1).ToString());
        Harness.Boot(toGame: false, dataPath: save);
        Harness.Frames(20);
        Assert.True(Scenes.Find("DailyPrizePopup").activeSelf);
        points = SaveLoad.GetInt("Points");
        Scenes.Get<DailyPrize>("DailyPrize").Collect();
        Assert.Equal(points + Scenes.DailyPrizes[0], SaveLoad.GetInt("Points"));
        Assert.Equal(1, SaveLoad.GetInt("Day"));
    }

    [Fact]
    public void RedeemCodePaysOnce_WrongCodeFails()
    {
        Harness.Boot();
        int points = SaveLoad.GetInt("Points");
        // A code that is not accepted keeps the panel open, shows Failed, hides the entry field
        // and pays nothing.
        RedeemSystem redeem = EnterCode("KINGOFTANK");
        Assert.True(redeem.gameObject.activeSelf);
        Assert.True(redeem.Failed.activeSelf);
        Assert.False(redeem.EneterCode.activeSelf);
        Assert.Equal(points, SaveLoad.GetInt("Points"));
        Assert.False(SaveLoad.GetBool("Redeem"));

        // The accepted code closes the panel, pays 500 once, updates the home points and saves
        // Redeem.
        EnterCode("kingOfTanks");
        Assert.False(redeem.gameObject.activeSelf);
        Assert.Equal(points + 500, SaveLoad.GetInt("Points"));
        Assert.Equal((points + 500).ToString(), Scenes.Get<Text>("HomePoints").text);
        Assert.True(SaveLoad.GetBool("Redeem"));

        // Once Redeem is saved, the button is no longer interactable and any further code pays
        // nothing.
        EnterCode("TANKS100");
        Assert.False(redeem.gameObject.activeSelf);
        Assert.False(redeem.RedeemCodeButton.interactable);
        Assert.Equal(points + 500, SaveLoad.GetInt("Points"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CarouselArrowsSlideThePanelsAndShowTheCentredSkin()
    {
        Harness.Boot();
        tanksSelect carousel = Scenes.Get<tanksSelect>("TanksSelect");
        Assert.False(carousel.leftArrow.gameObject.activeSelf);
        // The three panels rotate. After two right slides they sit at 1610, -1610 and 0, so the
        // panel at 0 is the centred one kept as targetTankInfo. It shows skin 2 with price 100 and
        // its Pay button.
        Slide(carousel.RightArrow, 2);
        Assert.Equal(new[] { 1610f, -1610f, 0f }, carousel.TankInfoPanel.Select(p => p.transform.localPosition.x));
        Transform centre = carousel.TankInfoPanel[2].transform;
        Assert.Same(centre.gameObject, carousel.targetTankInfo);
        Assert.Equal("100", centre.Find("Price").GetComponent<Text>().text);
        Assert.True(centre.Find("Picture/Skins/" + Scenes.SkinNames[2]).gameObject.activeSelf);
        Assert.True(centre.Find("Price/Pay").gameObject.activeSelf);
        Assert.True(carousel.leftArrow.gameObject.activeSelf);

        // One left slide centres panel 1. Skin 1 shows Paid with an empty price, so a fresh save
        // already owns it.
        Slide(carousel.LeftArrow, 1);
        centre = carousel.TankInfoPanel[1].transform;
        Assert.Equal(0f, centre.localPosition.x);
        Assert.Equal("", centre.Find("Price").GetComponent<Text>().text);
        Assert.True(centre.Find("Picture/Skins/" + Scenes.SkinNames[1]).gameObject.activeSelf);
        Assert.True(centre.Find("Price/Paid").gameObject.activeSelf);

        // Sliding on to index Length - 1 hides the right arrow.
        Slide(carousel.RightArrow, Scenes.SkinNames.Length - 2);
        Assert.Equal(Scenes.SkinNames.Length - 1, carousel.index);
        Assert.False(carousel.rightArrow.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyingASkinNeedsItsPrice_AnOwnedSkinStartsTheRound()
    {
        Harness.Boot();
        tanksSelect carousel = Scenes.Get<tanksSelect>("TanksSelect");
        // 150 points are enough for skin 2, whose price the assertions below put at 100, but not
        // for skin 3.
        SaveLoad.SetInt("Points", 150);
        Slide(carousel.RightArrow, 3);
        carousel.PayTankSkin();
        Assert.True(carousel.NeedCoinsPop.activeSelf);
        Assert.False(SaveLoad.GetBool("Skin3"));
        Assert.Equal(150, SaveLoad.GetInt("Points"));

        Slide(carousel.LeftArrow, 1);
        // Paying for skin 2 saves Skin2, takes its price (150 - 100 leaves 50) and marks the
        // centred panel Paid. It does not start a round.
        carousel.PayTankSkin();
        Assert.True(SaveLoad.GetBool("Skin2"));
        Assert.Equal(150 - Scenes.SkinPrices[2], SaveLoad.GetInt("Points"));
        Assert.Equal("50", Scenes.Get<Text>("HomePoints").text);
        Assert.True(carousel.targetTankInfo.transform.Find("Price/Paid").gameObject.activeSelf);
        Assert.False(Harness.Manger.StartTheGame);

        // Pressing pay on a skin already owned starts the round with it and saves it as
        // SelectedSkin.
        carousel.PayTankSkin();
        Harness.Frames(2);
        Assert.True(Harness.Manger.StartTheGame);
        Assert.Equal(2, SaveLoad.GetInt("SelectedSkin"));
        Assert.Equal(Scenes.SkinNames[2] + "Tank(Clone)", Harness.Manger.ThePlayer.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ARewardVideoPlaysALockedSkin_BackHomeTheSavedSkinHasItsArrows()
    {
        Harness.Boot();
        Manger m = Harness.Manger;
        tanksSelect carousel = Scenes.Get<tanksSelect>("TanksSelect");
        SaveLoad.SetBool("Skin5", true); // bought in an earlier session, not shown in this one
        Slide(carousel.RightArrow, Scenes.SkinNames.Length - 1);
        Assert.False(carousel.rightArrow.gameObject.activeSelf);
        // From the last panel, SelectRandom plays a skin the player does not own. The assertion
        // allows any index from 2 up except 5, so skins 0 and 1 and the saved Skin5 count as
        // owned.
        carousel.SelectRandom();
        Harness.Frames(45);
        int reward = Array.FindIndex(Scenes.SkinNames, n => m.ThePlayer.name == n + "Tank(Clone)");
        Assert.True(m.StartTheGame && reward >= 2 && reward != 5);

        // Going home resets the carousel to index 0, with only the right arrow showing.
        m.Home();
        Harness.Frames(2);
        Assert.Equal(0, carousel.index);
        Assert.False(carousel.leftArrow.gameObject.activeSelf);
        Assert.True(carousel.rightArrow.gameObject.activeSelf);

        // With every skin owned there is none left to offer, and the round starts with skin 0.
        for (int i = 0; i < Scenes.SkinNames.Length; i++) SaveLoad.SetBool("Skin" + i, true);
        carousel.SelectRandom();
        Harness.Frames(45);
        Assert.Equal(Scenes.SkinNames[0] + "Tank(Clone)", m.ThePlayer.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLightningPreviewStrikesAnEnemyAboveIt()
    {
        Harness.Boot();
        tanksSelect carousel = Scenes.Get<tanksSelect>("TanksSelect");
        Slide(carousel.RightArrow, 4);
        SkinUi preview = carousel.targetTankInfo.transform.Find("Picture/Skins/Lightning").GetComponent<SkinUi>();
        // A tower group is placed 4 units above the preview's fire point. Within 40 frames the
        // preview's lightning removes exactly one of its enemies.
        GameObject towers = UnityEngine.Object.Instantiate(Harness.Manger.TowersPrfb[0], preview.FirePos.position + Vector3.up * 4, Quaternion.identity);
        int count = towers.GetComponentsInChildren<Enemy>().Length;
        Harness.Frames(40);
        Assert.Equal(count - 1, towers.GetComponentsInChildren<Enemy>().Length);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>tankSelectTese is in no scene of the example, so it runs on a small carousel built here.</summary>
    [Fact]
    public void TestCarouselArrowsStepThroughTheTanks()
    {
        Harness.Boot(toGame: false);
        // Builds three panels at 0, 1610 and -1610, each with Picture, Price and Name children in
        // that order. The carousel reads these by child index 0, 1 and 2, as the assertions show.
        GameObject[] panels = new[] { 0f, 1610f, -1610f }.Select((x, i) =>
        {
            GameObject panel = new GameObject("TestPanel" + i);
            panel.transform.localPosition = new Vector3(x, 0, 0);
            foreach (var part in new[] { ("Picture", typeof(Image)), ("Price", typeof(Text)), ("Name", typeof(Text)) })
                new GameObject(part.Item1, part.Item2).transform.SetParent(panel.transform, false);
            return panel;
        }).ToArray();
        // The fields are set after the component is added, and the frame below runs its start-up,
        // which fills panel 0 with Red.
        tankSelectTese carousel = new GameObject("TestCarousel").AddComponent<tankSelectTese>();
        carousel.tankList = new[] { ("Red", 0), ("Green", 40), ("Blue", 90) }
            .Select(t => new tankSelectTese.tankSkin { nameTank = t.Item1, priceTank = t.Item2, imgTank = new Sprite() }).ToList();
        carousel.speedMoving = 4;
        carousel.TankInfoPanel = panels;
        carousel.rightArrow = new GameObject("TestRight", typeof(Button)).GetComponent<Button>();
        carousel.leftArrow = new GameObject("TestLeft", typeof(Button)).GetComponent<Button>();
        Harness.Frames(1);
        Assert.False(carousel.leftArrow.gameObject.activeSelf);
        Assert.Equal("Red", panels[0].transform.GetChild(2).GetComponent<Text>().text);

        Slide(carousel.RightArrow, 2);
        Assert.Equal(new[] { 1610f, -1610f, 0f }, panels.Select(p => p.transform.localPosition.x));
        Assert.Equal("Blue", panels[2].transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("90", panels[2].transform.GetChild(1).GetComponent<Text>().text);
        // The sprite is compared by reference: the panel's Picture must show the very Sprite
        // object held in tankList.
        Assert.Same(carousel.tankList[2].imgTank, panels[2].transform.GetChild(0).GetComponent<Image>().overrideSprite);
        Assert.False(carousel.rightArrow.gameObject.activeSelf);
        // At the last tank the right arrow hides, while the left one stays usable.
        Assert.True(carousel.leftArrow.interactable);

        Slide(carousel.LeftArrow, 1);
        Assert.Equal(0f, panels[1].transform.localPosition.x);
        Assert.Equal("Green", panels[1].transform.GetChild(2).GetComponent<Text>().text);
        Assert.True(carousel.rightArrow.gameObject.activeSelf);
        Slide(carousel.LeftArrow, 1);
        Assert.Equal("Red", panels[0].transform.GetChild(2).GetComponent<Text>().text);
        Assert.False(carousel.leftArrow.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelUpPaysCarriesTheSurplusAndUnlocks_OnceACall()
    {
        Harness.Boot(level: 3);
        LevelDesign design = Scenes.Get<LevelDesign>("Manger");
        int points = SaveLoad.GetInt("Points");
        // Level 3 needs 1000 and level 4 needs 1800, so 3700 progress could cover two levels. One
        // call raises the level only to 4: it pays 30, subtracts 1000 to leave 2700, and saves
        // LevelProgress as 2700 / 1800 = 1.5, which is above 1.
        SaveLoad.SetInt("TotalProgress", 1000 + 1800 + 900);
        design.ChickForLevelUp();
        Assert.Equal(4, SaveLoad.GetInt("Level"));
        Assert.Equal(points + 30, SaveLoad.GetInt("Points"));
        Assert.Equal(2700, SaveLoad.GetInt("TotalProgress"));
        Assert.Equal(2700f / 1800, SaveLoad.GetFloat("LevelProgress"), 3);
        Assert.Equal((2, 4), (design.PowersUnlocked, design.EnemyUnlocked));

        // With 900 progress only LevelProgress changes, to 900 / 1800 = 0.5; no level is gained
        // and no points are paid.
        SaveLoad.SetInt("TotalProgress", 900);
        design.ChickForLevelUp();
        Assert.Equal(4, SaveLoad.GetInt("Level"));
        Assert.Equal(points + 30, SaveLoad.GetInt("Points"));
        Assert.Equal(0.5f, SaveLoad.GetFloat("LevelProgress"), 3);

        // The LevelUp scene shows the new level and one image per unlocked power (2 of 3) and per
        // unlocked enemy (4 of 5).
        Harness.Manger.SetTheScene.changeScene("LevelUp");
        Harness.Frames(1);
        Assert.Equal("4", Scenes.Get<Text>("NewLevel").text);
        var progress = Scenes.Get<PowerEnemyProgress>("POP");
        Assert.Equal(new[] { true, true, false }, progress.PowersImg.Select(i => i.gameObject.activeSelf));
        Assert.Equal(new[] { true, true, true, true, false }, progress.EnemysImg.Select(i => i.gameObject.activeSelf));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLastLevelIsKept()
    {
        // A saved level above the last one is brought back to 39 at boot, with a Win All Levels
        // log.
        string log = Harness.Captured(() => Harness.Boot(level: 45));
        Assert.Contains("Win All Levels", log);
        Assert.Equal(39, Scenes.Get<LevelDesign>("Manger").Level);

        Harness.Boot(level: 39);
        int points = SaveLoad.GetInt("Points");
        // At level 39 even a huge progress total raises no level and pays nothing.
        SaveLoad.SetInt("TotalProgress", 250000);
        log = Harness.Captured(Scenes.Get<LevelDesign>("Manger").ChickForLevelUp);
        Assert.Contains("Win All Levels", log);
        Assert.Equal(39, SaveLoad.GetInt("Level"));
        Assert.Equal(points, SaveLoad.GetInt("Points"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JoystickShownForNewPlayers_HiddenFromLevelOne()
    {
        Harness.Boot();
        // A new player gets the visible joystick: range 300, height 522 and ShowColor on every
        // image.
        Assert.True(SaveLoad.GetBool("ShowControl"));
        Control control = StartAndGetControl(0);
        SimpleJoystick stick = control.GetComponent<SimpleJoystick>();
        Assert.False(stick.Hidden);
        Assert.Equal(300f, stick.MovementRange);
        Assert.Equal(522f, control.GetComponent<RectTransform>().sizeDelta.y);
        Assert.All(control.GetComponentsInChildren<Image>(), i => Assert.Equal(control.ShowColor, i.color));

        // 50 progress is enough to leave level 0, and reaching level 1 turns ShowControl off.
        SaveLoad.SetInt("TotalProgress", 50);
        Scenes.Get<LevelDesign>("Manger").ChickForLevelUp();
        Assert.Equal(1, SaveLoad.GetInt("Level"));
        Assert.False(SaveLoad.GetBool("ShowControl"));
        Harness.Manger.Home();
        control = StartAndGetControl(0);
        // stick comes from the first round, so the same joystick object is reused across rounds,
        // now set up as hidden with range 250, height 1400 and HideColor.
        Assert.True(stick.Hidden);
        Assert.Equal(250f, stick.MovementRange);
        Assert.Equal(1400f, control.GetComponent<RectTransform>().sizeDelta.y);
        Assert.All(control.GetComponentsInChildren<Image>(), i => Assert.Equal(control.HideColor, i.color));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReversedControlIsSavedAndGivenToTheNextTank()
    {
        player tank = Harness.StartRound(0);
        // The round's save folder is kept so the reboot below reads the saved ReversedControl.
        string save = Application.persistentDataPath;
        Assert.False(tank.ReversedControl);
        Harness.Manger.ReverseControl();
        Assert.True(SaveLoad.GetBool("ReversedControl"));
        // Restart builds a new tank, and that tank picks up the saved flag.
        Harness.Manger.Restart();
        Harness.Frames(2);
        Assert.True(Harness.Manger.ThePlayer.GetComponent<player>().ReversedControl);

        Harness.Boot(toGame: false, dataPath: save);
        Harness.Frames(20);
        Harness.Manger.StartGame(0);
        Assert.True(Harness.Manger.ThePlayer.GetComponent<player>().ReversedControl);
        Harness.Manger.ReverseControl();
        Assert.False(SaveLoad.GetBool("ReversedControl"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Pointing Application.persistentDataPath at a new save before write runs makes the SaveLoad
    /// calls inside it land in that folder. The folder's path is returned for a later Boot.
    /// </summary>
    static string SaveWith(Action write)
    {
        Application.persistentDataPath = Harness.NewSave();
        write();
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Sets the reply the harness serves, reboots from save, and returns the log of the boot and
    /// one frame, which is where the connection result appears.
    /// </summary>
    static string CheckConnection(string save, string page)
    {
        Harness.Page = page;
        return Harness.Captured(() => { Harness.Boot(toGame: false, dataPath: save); Harness.Frames(1); });
    }

    static float HomeBarWidth() => Scenes.Get<RectTransform>("HomeLevelFiller").sizeDelta.x;

    /// <summary>
    /// True when the named child of the given day's object, such as Done or Light, is active.
    /// </summary>
    static bool DayPart(int day, string part) => Scenes.Find("Day" + day).transform.Find(part).gameObject.activeSelf;

    /// <summary>
    /// Opens the redeem panel through its HomeSetActive and waits a frame so it is active. It then
    /// types and submits the code and waits another frame for the result.
    /// </summary>
    static RedeemSystem EnterCode(string code)
    {
        Scenes.Get<HomeSetActive>("RedeemPanel").Activation();
        Harness.Frames(1);
        RedeemSystem redeem = Scenes.Get<RedeemSystem>("RedeemPanel");
        redeem.CodeString(code);
        redeem.ExcudeCode();
        Harness.Frames(1);
        return redeem;
    }

    /// <summary>
    /// Presses an arrow the given number of times, running 20 frames after each press so the panels
    /// finish moving before the next one.
    /// </summary>
    static void Slide(Action arrow, int times)
    {
        for (int i = 0; i < times; i++)
        {
            arrow();
            Harness.Frames(20);
        }
    }

    /// <summary>
    /// The two frames after StartGame let the round set up its joystick before it is looked up.
    /// </summary>
    static Control StartAndGetControl(int skin)
    {
        Harness.Manger.StartGame(skin);
        Harness.Frames(2);
        return Scenes.Get<Control>("Joystick");
    }
}
