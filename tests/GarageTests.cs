/*
 * Tests for the car-selection screen that PlayBtn opens from the menu: stepping through cars 0 to
 * 6, the lock, price and stat bars each car shows, buying with saved coins, the store and
 * not-enough dialogs, starting with the shown car, the camera and rim sets, and muting with sound
 * off. Each test seeds PlayerPrefs such as numbercoins or Selectedcar before Start, then drives
 * the game through Do with button names and Host commands. It then reads the results back as
 * objects shown by name, PlayerPrefs values and component fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : Play
{
    /// <summary>The speed, brake and handling bars' fills, to two places.</summary>
    static float[] Bars() => new[] { "speedimg", "breaksimg", "handlingimg" }.Select(bar => (float)System.Math.Round(Get<Image>(bar).fillAmount, 2)).ToArray();

    [Fact]
    public void BrowsingShowsEachCarWithItsStatsLockAndPrice()
    {
        Start();
        Do("PlayBtn");
        // With empty PlayerPrefs the first garage visit already records car 0 as owned.
        Assert.Equal(1, Pref("Car0"));
        Assert.True(Shown("cars0") && Shown("next"));
        // Car 0 is both first and owned, so no back button, lock or buy button appears.
        Assert.False(Shown("back") || Shown("lockimg") || Shown("buy"));
        Assert.Equal(new[] { 0.6f, 0.6f, 0.6f }, Bars());
        Do("NextCar");
        Assert.False(Shown("cars0"));
        Assert.True(Shown("cars1") && Shown("back") && Shown("lockimg") && Shown("buy"));
        Assert.Equal("5000", TextOf("buy_label"));
        Assert.Equal(new[] { 0.66f, 0.66f, 0.64f }, Bars());
        // Five more steps from cars1 reach cars6, the last car, where the next button hides.
        Do("NextCar", "NextCar", "NextCar", "NextCar", "NextCar");
        Assert.True(Shown("cars6"));
        Assert.False(Shown("next"));
        Do("PerviousCar");
        Assert.True(Shown("cars5") && Shown("next") && Shown("lockimg"));
        Assert.False(Shown("cars6"));
        // Prices rise by 5000 per car: car 1 costs 5000, car 5 25000 and car 6 30000 (see
        // GarageOpensOnTheSavedCar).
        Assert.Equal("25000", TextOf("buy_label"));
        Assert.Equal(new[] { 0.9f, 0.9f, 0.8f }, Bars());
        Do("PerviousCar", "PerviousCar", "PerviousCar", "PerviousCar", "PerviousCar");
        Assert.True(Shown("cars0"));
        Assert.False(Shown("back"));
    }

    [Fact]
    public void GarageOpensOnTheSavedCar()
    {
        // The saved Selectedcar decides which car the garage opens on, here the last one.
        PlayerPrefs.SetInt("Selectedcar", 6);
        Start();
        Do("PlayBtn");
        Assert.True(Shown("cars6") && Shown("back"));
        Assert.False(Shown("next") || Shown("cars0"));
        Assert.Equal("30000", TextOf("buy_label"));
    }

    /// <summary>
    /// Car n costs 5000 × n, and the rows put coins at exactly that price or one coin short. For
    /// car 3, 15000 buys it and leaves 0 coins, while 14999 leaves the coins untouched and opens
    /// the not-enough dialog.
    /// </summary>
    [Theory]
    [InlineData(1, 5000, true)]
    [InlineData(1, 4999, false)]
    [InlineData(2, 10000, true)]
    [InlineData(2, 9999, false)]
    [InlineData(3, 15000, true)]
    [InlineData(3, 14999, false)]
    [InlineData(4, 20000, true)]
    [InlineData(4, 19999, false)]
    [InlineData(5, 25000, true)]
    [InlineData(5, 24999, false)]
    [InlineData(6, 30000, true)]
    [InlineData(6, 29999, false)]
    public void BuyingTakesTheFullPrice(int car, int coins, bool bought)
    {
        PlayerPrefs.SetInt("numbercoins", coins);
        PlayerPrefs.SetInt("Selectedcar", car);
        Start();
        Do("PlayBtn", "Buy");
        Assert.Equal(bought ? 1 : 0, Pref("Car" + car));
        // A purchase takes the whole price, and the coins in each buying row equal the price, so 0
        // remains.
        Assert.Equal(bought ? 0 : coins, Pref("numbercoins"));
        // The lock and buy button remain only when the purchase was refused.
        Assert.Equal(!bought, Shown("lockimg") && Shown("buy"));
        Assert.Equal(!bought, Shown("notenoughdlg"));
    }

    [Fact]
    public void StoreAndNotEnoughDialogsOpenAndClose()
    {
        Start();
        // Coins start at 0, so Buy on car 1 (5000) opens the not-enough dialog; StoreDlgOn then
        // shows the store dialog in its place.
        Do("PlayBtn", "NextCar", "Buy", "StoreDlgOn");
        Assert.True(Shown("storedlg"));
        Assert.False(Shown("notenoughdlg"));
        // StoreDlgOff closes the store, Buy reopens the not-enough dialog, and NotEnoughCoin
        // closes it without opening the store again.
        Do("StoreDlgOff", "Buy", "NotEnoughCoin");
        Assert.False(Shown("storedlg") || Shown("notenoughdlg"));
        Do("Buy", "NotEnoughdlgOff");
        Assert.False(Shown("notenoughdlg"));
    }

    [Fact]
    public void StartSavesTheShownCarAndBackGoesToTheMenu()
    {
        Start();
        Do("PlayBtn", "NextCar", "StartGame");
        // StartGame saves the index of the car on screen, 1 after one NextCar, before moving to
        // stage selection.
        Assert.Equal(1, Pref("Selectedcar"));
        Assert.Equal("Stage_selection", Scene);
        Do("Backbtn", "GoBack");
        Assert.Equal("Main_menu", Scene);
    }

    [Fact]
    public void CameraStaysAimedAtTheCarAndRimsStepWithinTheirSets()
    {
        Start();
        // Both axis commands are entered while the garage shows, and the camera must keep facing
        // the car.
        Do("PlayBtn", "axis Mouse X 30", "axis Mouse Y 10");
        Vector3 aim = Get<Transform>("camera").eulerAngles;
        Assert.Equal(18.43f, aim.x, 2);
        // Two frames of Mouse X 30 swing the camera 60 degrees around the car.
        Assert.Equal(60f, aim.y, 2);
        // PerviousRim on set 0 stays at 0, and three NextRim from 0 stop at set 2, so stepping is
        // clamped at both ends.
        Do("PerviousRim");
        Assert.True(Rims(0));
        Do("NextRim", "NextRim", "NextRim");
        Assert.True(Rims(2));
        Assert.False(Rims(0) || Rims(1));
        Do("PerviousRim");
        Assert.True(Rims(1));
        Assert.False(Rims(0) || Rims(2));
    }

    /// <summary>Whether rim set i shows, on all four wheels and only there.</summary>
    static bool Rims(int i) => new[] { "fl", "fr", "bl", "br" }.Count(wheel => Shown(wheel + "_rims" + i)) switch
    {
        4 => true,
        0 => false,
        _ => throw new Xunit.Sdk.XunitException("wheels out of step in rim set " + i),
    };

    [Fact]
    public void SoundOffMutesTheShownCarAndTheButtonSounds()
    {
        // A btn_sound of 1 means sound off (MenuTests.SettingsDialogSavesMusicAndSound sets it so
        // with Sound_Off).
        PlayerPrefs.SetInt("btn_sound", 1);
        PlayerPrefs.SetInt("Selectedcar", 1);
        Start();
        Do("PlayBtn");
        Assert.True(Get<AudioSource>("cars1").mute);
        Assert.False(Shown("btn_sound"));
        // Each car that comes into view is muted in turn, not only the one shown first.
        Do("PerviousCar");
        Assert.True(Get<AudioSource>("cars0").mute);
        Do("NextCar", "NextCar");
        Assert.True(Get<AudioSource>("cars2").mute);
        // The btnsound and loadingsound objects stay hidden through stage and level selection as
        // well.
        Do("StartGame");
        Assert.False(Shown("btnsound") || Shown("loadingsound"));
        Do("Stage_selected 0");
        Assert.False(Shown("btnsound") || Shown("loadingsound"));
    }
}
