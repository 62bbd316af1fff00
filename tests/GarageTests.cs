using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : Play
{
    [Fact]
    public void BrowsingShowsEachCarWithItsStatsLockAndPrice()
    {
        Start();
        Do("PlayBtn");
        Assert.Equal(1, Pref("Car0"));
        Assert.True(Shown("cars0") && Shown("next"));
        Assert.False(Shown("back") || Shown("lockimg") || Shown("buy"));
        Assert.Equal(0.6f, Get<Image>("speedimg").fillAmount, 3);
        Do("NextCar");
        Assert.False(Shown("cars0"));
        Assert.True(Shown("cars1") && Shown("back") && Shown("lockimg") && Shown("buy"));
        Assert.Equal("5000", TextOf("buy_label"));
        Assert.Equal(0.66f, Get<Image>("speedimg").fillAmount, 3);
        Assert.Equal(0.66f, Get<Image>("breaksimg").fillAmount, 3);
        Assert.Equal(0.64f, Get<Image>("handlingimg").fillAmount, 3);
        Do("NextCar", "NextCar", "NextCar", "NextCar", "NextCar");
        Assert.True(Shown("cars6"));
        Assert.False(Shown("next"));
        Do("PerviousCar");
        Assert.True(Shown("cars5") && Shown("next"));
        Do("PerviousCar", "PerviousCar", "PerviousCar", "PerviousCar", "PerviousCar");
        Assert.True(Shown("cars0"));
        Assert.False(Shown("back"));
    }

    [Fact]
    public void GarageOpensOnTheSavedCar()
    {
        PlayerPrefs.SetInt("Selectedcar", 6);
        Start();
        Do("PlayBtn");
        Assert.True(Shown("cars6") && Shown("back"));
        Assert.False(Shown("next") || Shown("cars0"));
        Assert.Equal("30000", TextOf("buy_label"));
    }

    [Theory]
    [InlineData(5000, true)]
    [InlineData(4999, false)]
    public void BuyingTakesTheFullPrice(int coins, bool bought)
    {
        PlayerPrefs.SetInt("numbercoins", coins);
        Start();
        Do("PlayBtn", "NextCar", "Buy");
        Assert.Equal(bought ? 1 : 0, Pref("Car1"));
        Assert.Equal(bought ? 0 : coins, Pref("numbercoins"));
        Assert.Equal(!bought, Shown("lockimg") && Shown("buy"));
        Assert.Equal(!bought, Shown("notenoughdlg"));
    }

    [Fact]
    public void StoreAndNotEnoughDialogsOpenAndClose()
    {
        Start();
        Do("PlayBtn", "NextCar", "Buy", "StoreDlgOn");
        Assert.True(Shown("storedlg"));
        Assert.False(Shown("notenoughdlg"));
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
        Assert.Equal(1, Pref("Selectedcar"));
        Assert.Equal("Stage_selection", Scene);
        Do("Backbtn", "GoBack");
        Assert.Equal("Main_menu", Scene);
    }

    [Fact]
    public void CameraStaysAimedAtTheCarAndRimsStepWithinTheirSets()
    {
        Start();
        Do("PlayBtn", "axis Mouse X 30", "axis Mouse Y 10");
        Vector3 aim = Get<Transform>("camera").eulerAngles;
        Assert.Equal(18.43f, aim.x, 2);
        Assert.Equal(0f, aim.y, 2);
        Do("PerviousRim");
        Assert.True(Shown("fl_rims0"));
        Do("NextRim", "NextRim", "NextRim");
        Assert.True(Shown("fl_rims2") && Shown("fr_rims2") && Shown("bl_rims2") && Shown("br_rims2"));
        Assert.False(Shown("fl_rims0") || Shown("fl_rims1"));
        Do("PerviousRim");
        Assert.True(Shown("br_rims1"));
        Assert.False(Shown("br_rims2"));
    }

    [Fact]
    public void SoundOffMutesTheShownCarAndTheButtonSound()
    {
        PlayerPrefs.SetInt("btn_sound", 1);
        Start();
        Do("PlayBtn");
        Assert.True(Get<AudioSource>("cars0").mute);
        Assert.False(Shown("btn_sound"));
        Do("NextCar");
        Assert.True(Get<AudioSource>("cars1").mute);
    }
}
