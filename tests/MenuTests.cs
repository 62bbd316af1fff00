/*
 * Tests for the main menu and what Start sets up in it: the store and ad managers that outlive
 * scene loads, the first-run name prompt, music and sound settings, the control mode carried into
 * RCC settings, outside links, the exit dialog and in-app purchases. Settings are PlayerPrefs ints
 * where 1 means off, removed or gyro. Purchases go through the stub store, which declines each one
 * unless a test calls UnityPurchasing.ApproveNextPurchase just before pressing the button; that
 * lets one purchase reach IAPManager.ProcessPurchase. Results are read back from Debug log lines
 * counted by Logged, PlayerPrefs, shown objects and whether Buttons are interactable.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void StartSetsUpTheStoreLoadsTheMenuAndKeepsTheManagers()
    {
        Start();
        Assert.Equal("Main_menu", Scene);
        // Start initializes the store once, and IAPManager logs this line from OnInitialized.
        Assert.Equal(1, Logged("OnInitialized: PASS"));
        // This round trip passes through every scene type and back to the menu to check that the
        // managers survive the loads.
        Do("PlayBtn", "StartGame", "Stage_selected 0", "Level_selected 0", "GoBack", "GoBack");
        Assert.Equal("Main_menu", Scene);
        Assert.True(IAPManager.Instance);
        Assert.True(AdsManager.Instance);
        // Exactly two such objects means that returning to the menu did not create a second
        // IAPManager or AdsManager.
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "IAPManager" || o.name == "AdsManager"));
    }

    [Fact]
    public void FirstStartAsksForANameWithMusicSoundAndTouchScreenOn()
    {
        Start();
        Assert.True(Shown("enter_your_name") && Shown("music_tick") && Shown("sound_tick") && Shown("removeads_btn"));
        Assert.False(Shown("music_empty") || Shown("sound_empty") || Get<AudioSource>("bgsound").mute);
        // The button of the active control mode is the disabled one, so touch screen is the
        // default here.
        Assert.False(Get<Button>("touchscreenbtn").interactable);
        Assert.True(Get<Button>("gyrobtn").interactable);
    }

    [Fact]
    public void MenuStartRestoresSavedSettings()
    {
        // Each of these prefs set to 1 means off or removed; a saved Player_name keeps the name
        // prompt hidden.
        PlayerPrefs.SetInt("Bg_sound", 1);
        PlayerPrefs.SetInt("btn_sound", 1);
        PlayerPrefs.SetInt("controller", 1);
        PlayerPrefs.SetInt("ads", 1);
        PlayerPrefs.SetString("Player_name", "Sam");
        Start();
        Assert.True(Shown("music_empty") && Shown("sound_empty") && Get<AudioSource>("bgsound").mute);
        Assert.False(Shown("music_tick") || Shown("sound_tick") || Shown("btn_sound") || Shown("loadingsound"));
        Assert.False(Get<Button>("gyrobtn").interactable);
        Assert.False(Shown("removeads_btn") || Shown("enter_your_name"));
    }

    [Theory]
    [InlineData("Sam", "Sam")]
    [InlineData("", "Player1")]
    public void EnteringANameSavesItAndClosesThePrompt(string typed, string saved)
    {
        Start();
        Do("type enteredname " + typed, "TurnOffEnterNameDlg");
        Assert.Equal(saved, PlayerPrefs.GetString("Player_name"));
        Assert.False(Shown("enter_your_name"));
    }

    [Fact]
    public void SettingsDialogSavesMusicAndSound()
    {
        Start();
        // The prefs change the moment each button is pressed, while the settings dialog is still
        // open.
        Do("SettingDlgOn", "Music_Off", "Sound_Off");
        Assert.True(Shown("settingdlg") && Shown("music_empty") && Shown("sound_empty") && Get<AudioSource>("bgsound").mute);
        Assert.False(Shown("music_tick") || Shown("sound_tick") || Shown("loadingsound"));
        Assert.Equal(1, Pref("Bg_sound"));
        Assert.Equal(1, Pref("btn_sound"));
        Assert.False(Shown("btn_sound"));
        Do("Musice_On", "Sound_On", "SettingDlgOff");
        Assert.Equal(0, Pref("Bg_sound"));
        Assert.Equal(0, Pref("btn_sound"));
        Assert.True(Shown("btn_sound") && Shown("loadingsound") && Shown("music_tick") && Shown("sound_tick"));
        Assert.False(Shown("settingdlg") || Shown("music_empty") || Shown("sound_empty") || Get<AudioSource>("bgsound").mute);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void ControlModeCarriesFromMenuToGarageAndRace(int stage)
    {
        // Opening all three stages and 15 levels lets level 0 of any stage be selected.
        PlayerPrefs.SetInt("StageUnlock", 3);
        PlayerPrefs.SetInt("levelUnlock", 15);
        Start();
        Do("SetGyro");
        Assert.Equal(1, Pref("controller"));
        Assert.False(Get<Button>("gyrobtn").interactable);
        Assert.True(Get<Button>("touchscreenbtn").interactable);
        Do("SetTouchScreen");
        Assert.Equal(0, Pref("controller"));
        Assert.True(Get<Button>("gyrobtn").interactable);
        Do("SetGyro", "PlayBtn");
        // The saved gyro mode is copied into the RCC settings when the garage loads.
        Assert.Equal(RCC_Settings.MobileController.Gyro, Scenes.rcc.mobileController);
        Do("StartGame", "Stage_selected " + stage);
        // Overwriting the setting here shows that loading the level copies the saved pref back in,
        // rather than keeping the old value.
        Scenes.rcc.mobileController = RCC_Settings.MobileController.TouchScreen;
        Do("Level_selected 0");
        Assert.Equal(RCC_Settings.MobileController.Gyro, Scenes.rcc.mobileController);
        Assert.False(Get<Button>("gyrobtn").interactable);
        // From inside the race the mode buttons change the pref and the RCC setting together.
        Do("SetTouchScreen");
        Assert.Equal(0, Pref("controller"));
        Assert.Equal(RCC_Settings.MobileController.TouchScreen, Scenes.rcc.mobileController);
        Assert.True(Get<Button>("gyrobtn").interactable);
        Do("SetGyro");
        Assert.Equal(1, Pref("controller"));
        Assert.True(Get<Button>("touchscreenbtn").interactable);
        Do("SetTouchScreen");
        // Again set against the pref, so that both RestartLevel and GoBack are shown to reapply
        // TouchScreen from the pref.
        Scenes.rcc.mobileController = RCC_Settings.MobileController.Gyro;
        Do("RestartLevel 0");
        Assert.Equal(RCC_Settings.MobileController.TouchScreen, Scenes.rcc.mobileController);
        Assert.True(Get<Button>("gyrobtn").interactable);
        Assert.False(Get<Button>("touchscreenbtn").interactable);
        Scenes.rcc.mobileController = RCC_Settings.MobileController.Gyro;
        Do("GoBack");
        Assert.Equal(RCC_Settings.MobileController.TouchScreen, Scenes.rcc.mobileController);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Start();
        Do("RateusDlgOn", "MoreGames", "Privacy_Policy", "Formula1RacingCar", "CounterStrick", "Dino", "SuperHero", "PoliceChase");
        // Distinct counts a repeated URL once, so 8 means each of the eight buttons opened a
        // different https page.
        Assert.Equal(8, Debug.log.Where(l => l.StartsWith("OpenURL: https://")).Distinct().Count());
    }

    [Fact]
    public void ExitDialogShowsAnAdThenQuitsOrCloses()
    {
        Start();
        Do("ExitDlgOn");
        // Opening the exit dialog shows one interstitial when ads have not been removed.
        Assert.Equal(1, Logged("interstitial"));
        Assert.True(Shown("exitdlg"));
        Do("ExitDlgOff");
        // Application.quit is a flag that ExitDlgYes sets, and closing the dialog leaves it false.
        Assert.False(Shown("exitdlg") || Application.quit);
        Do("ExitDlgOn", "ExitDlgYes");
        Assert.True(Application.quit);
    }

    [Fact]
    public void NoInterstitialOnceAdsAreRemoved()
    {
        // ads set to 1 suppresses the interstitials of RestartLevel 1, of leaving the race and of
        // the exit dialog.
        PlayerPrefs.SetInt("ads", 1);
        Race(0, 0);
        Do("RestartLevel 1", "GoBack", "GoBack", "ExitDlgOn");
        Assert.True(Shown("exitdlg"));
        Assert.Equal(0, Logged("interstitial"));
    }

    [Fact]
    public void StoreAnswersUnpaidByDefault()
    {
        Start();
        // Five purchases start, two of them RemoveAds, one from the menu and one after PlayBtn;
        // all are declined, so neither ads nor coins change.
        Do("RemoveAds", "PlayBtn", "Buy7KCoins", "Buy15KCoins", "Buy23KCoins", "RemoveAds");
        Assert.Equal(5, Logged("Purchasing product"));
        Assert.Equal(5, Logged("OnPurchaseFailed"));
        Assert.Equal(0, Pref("ads"));
        Assert.Equal(0, Pref("numbercoins"));
    }

    [Theory]
    [InlineData("Buy7KCoins", 7000)]
    [InlineData("Buy15KCoins", 15000)]
    [InlineData("Buy23KCoins", 23000)]
    [InlineData("RemoveAds", 0)]
    public void ApprovedPurchaseAddsItsCoinsAndRemovesAds(string button, int coins)
    {
        PlayerPrefs.SetInt("numbercoins", 100);
        Start();
        Do("PlayBtn");
        // Approval comes after PlayBtn, so it applies to the button pressed next and to nothing
        // else.
        UnityPurchasing.ApproveNextPurchase();
        Do(button, "GoBack");
        // For example, Buy15KCoins logs "You have bought 15k Coins" and raises the seeded 100
        // coins to 15100; RemoveAds adds 0 and logs "Ads Removed !".
        Assert.Equal(1, Logged(coins > 0 ? "You have bought " + coins / 1000 + "k Coins" : "Ads Removed !"));
        Assert.Equal(100 + coins, Pref("numbercoins"));
        Assert.Equal((100 + coins).ToString(), TextOf("coins"));
        // Every approved product in these rows, coin packs included, hides the remove-ads button,
        // and the button stays hidden after the garage loads again.
        Assert.False(Shown("removeads_btn"));
        Do("PlayBtn");
        Assert.False(Shown("removeads_btn"));
    }

    [Fact]
    public void UnknownProductChangesNothing()
    {
        Start();
        // coin99k is not among the products the store was set up with.
        var unknown = new Product { definition = new ProductDefinition { id = "coin99k" } };
        // An unrecognized product is still reported Complete, with only a log line and no change
        // to prefs.
        Assert.Equal(PurchaseProcessingResult.Complete, IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = unknown }));
        Assert.Equal(1, Logged("Unrecognized product"));
        Assert.Equal(0, Pref("ads"));
        Assert.Equal(0, Pref("numbercoins"));
    }

    [Fact]
    public void CoinLabelShowsTheSavedCoins()
    {
        // The menu's coin label shows the saved count as plain digits.
        PlayerPrefs.SetInt("numbercoins", 1234);
        Start();
        Assert.Equal("1234", TextOf("coins"));
    }
}
