/*
 * Tests for a race in scenes Stage1 to Stage3, five levels each, entered through Play.Race as
 * player "Sam". They cover the countdown that holds every car, pausing, checkpoints and laps, the
 * results table, the reward by place, the unlocking of levels and stages, the rate prompt, nitro
 * pickups, restart and back with ads, removing ads and muting. Host commands drive the race: "wait
 * n" lets n seconds pass, "enter" and "exit" fire a car's trigger on a named object, and "call
 * rivaln EnemyCar" calls that method on a rival, which the results tests treat as that rival
 * finishing. A race needs the 4 s countdown before the player can finish; Race waits for it unless
 * countdown is false.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class RaceTests : Play
{
    /// <summary>
    /// The player's car is found by the player name, here Sam, and the rivals as rival1 to rival4.
    /// </summary>
    static RCC_CarControllerV3 Car(string name) => Get<RCC_CarControllerV3>(name);

    /// <summary>
    /// The countdown is read as the name of the sprite on countdownimg.
    /// </summary>
    static string Countdown => Get<Image>("countdownimg").sprite.name;

    [Theory]
    [InlineData(0, 0)]
    [InlineData(0, 1)]
    [InlineData(0, 2)]
    [InlineData(0, 3)]
    [InlineData(0, 4)]
    [InlineData(1, 0)]
    [InlineData(1, 1)]
    [InlineData(1, 2)]
    [InlineData(1, 3)]
    [InlineData(1, 4)]
    [InlineData(2, 0)]
    [InlineData(2, 1)]
    [InlineData(2, 2)]
    [InlineData(2, 3)]
    [InlineData(2, 4)]
    public void RaceSetsUpItsLevelAndHoldsEveryCarThroughTheCountdown(int stage, int level)
    {
        // Left over from a race that was quit through GoBack, which resets neither.
        CarDetails.counter = 3;
        Stage_controller_1.currentlap = stage_controller_2.currentlap = stage_controller_3.currentlap = 3;
        // countdown: false stops before the 4 s wait, so the test can watch each second of the
        // countdown.
        Race(stage, level, countdown: false);
        Assert.Equal("Stage" + (stage + 1), Scene);
        Assert.True(Shown("levels" + level) && Shown("name4") && Shown("time4") && Shown("pos4"));
        // (level + 1) % 5 names another level's object, wrapping from level 4 to levels0.
        Assert.False(Shown("levels" + (level + 1) % 5));
        // The counters left at 3 above must be reset when the race loads, or the lap text would
        // not read 0 of 2.
        Assert.Equal("0 / 2", TextOf("currentlaptext"));
        Assert.False(Car("rival1").canControl || Car("rival4").canControl);
        // After 1, 2 and 3 seconds the sprites are countdown_num0 to countdown_num2, while every
        // car and the timer stay held.
        Do("wait 1");
        Assert.Equal("countdown_num0", Countdown);
        Assert.False(Car("Sam").canControl || Get<TimeCounter>("TC").timeStart);
        Do("wait 1");
        Assert.Equal("countdown_num1", Countdown);
        Do("wait 1");
        Assert.Equal("countdown_num2", Countdown);
        Assert.False(Car("rival4").canControl);
        // At 4 s the countdown image hides and all cars and the timer are released; a checkpoint
        // entered then does not end the race.
        Do("wait 1", "enter Sam checkpoint1");
        Assert.False(Shown("countdownimg") || Shown("completedlg"));
        Assert.True(Car("Sam").canControl && Car("rival1").canControl && Car("rival4").canControl && Get<TimeCounter>("TC").timeStart);
        // The player finishing first fills row 0 with its own name.
        Do("enter Sam checkpoint2", "enter Sam finishpoint", "exit Sam finishpoint");
        Assert.Equal("Sam", TextOf("name0"));
    }

    [Fact]
    public void PauseHoldsTheCountdownAndTheTimer()
    {
        Race(0, 0, countdown: false);
        // Five paused seconds neither advance the countdown nor release the cars.
        Do("PauseDlgOn", "wait 5");
        Assert.True(Shown("pausedlg"));
        Assert.False(Car("rival1").canControl);
        Do("PauseDlgOff", "wait 4");
        Assert.False(Shown("pausedlg"));
        Assert.True(Car("rival1").canControl);
        string shown = TextOf("timebar");
        // 18 frames of 1/32 s have passed since the release, shown 25 times faster: 14.0625 s.
        Assert.Equal("00:14:006", shown);
        // While paused the timer text stays the same, and one second after resuming it moves on.
        Do("PauseDlgOn", "wait 2");
        Assert.Equal(shown, TextOf("timebar"));
        Do("PauseDlgOff", "wait 1");
        Assert.NotEqual(shown, TextOf("timebar"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void CheckpointsAdvanceTheLapOfTheCurrentStage(int stage)
    {
        Race(stage, 0);
        Do("enter Sam checkpoint1");
        // Each checkpoint counts one lap of two, whichever stage is loaded.
        Assert.Equal("1 / 2", TextOf("currentlaptext"));
        Assert.False(Shown("checkpoint1"));
        Do("enter Sam checkpoint2");
        Assert.Equal("2 / 2", TextOf("currentlaptext"));
        // The finishpoint shows after the second checkpoint, but the completion dialog waits until
        // the car leaves it.
        Assert.True(Shown("finishpoint"));
        Assert.False(Shown("completedlg"));
    }

    /// <summary>What the results row shows for the timer's time now.</summary>
    static string Clock()
    {
        var timer = Get<TimeCounter>("TC");
        // F0 rounds seconds and milliseconds to whole numbers, and minutes uses its default
        // ToString; for example, 1, 14.6 and 6.2 give "1:15:6".
        return timer.minutes + ":" + timer.seconds.ToString("F0") + ":" + timer.milliseconds.ToString("F0");
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void ResultsRowsFillInFinishingOrderWithEachCarsTime(int stage)
    {
        Race(stage, 0);
        Do("wait 1");
        // The time is read right before the call with no wait in between, so it is the time the
        // rival's row should record.
        string rivalTime = Clock();
        Do("call rival2 EnemyCar", "enter Sam checkpoint1", "enter Sam checkpoint2", "wait 2", "enter Sam finishpoint");
        string playerTime = Clock();
        Do("exit Sam finishpoint");
        // rival1 finishes after the player has left the finishpoint, at the time read here.
        string lastTime = Clock();
        Do("call rival1 EnemyCar");
        // Rows fill in finishing order, and row 3 stays empty because only three cars finished.
        Assert.Equal(new[] { "rival2", "Sam", "rival1", "" }, new[] { "name0", "name1", "name2", "name3" }.Select(TextOf));
        Assert.Equal(new[] { rivalTime, playerTime, lastTime }, new[] { TextOf("time0"), TextOf("time1"), TextOf("time2") });
        // The timer counts 25 times faster than real time, so a few seconds of racing already show
        // over a minute.
        Assert.StartsWith("1:", playerTime);
        // Cars that have finished lose control.
        Assert.False(Car("rival2").canControl || Car("Sam").canControl);
    }

    [Theory]
    [InlineData(0, 0, 5000)]
    [InlineData(0, 1, 4000)]
    [InlineData(0, 2, 3000)]
    [InlineData(0, 3, 0)]
    [InlineData(0, 4, 0)]
    [InlineData(1, 0, 5000)]
    [InlineData(1, 1, 4000)]
    [InlineData(1, 2, 3000)]
    [InlineData(1, 3, 0)]
    [InlineData(1, 4, 0)]
    [InlineData(2, 0, 5000)]
    [InlineData(2, 1, 4000)]
    [InlineData(2, 2, 3000)]
    [InlineData(2, 3, 0)]
    [InlineData(2, 4, 0)]
    public void RewardByPlaceIsPaidOnce(int stage, int rivalsAhead, int coins)
    {
        // Level 1 is used because it shows the rate prompt checked below.
        Race(stage, 1);
        for (int i = 1; i <= rivalsAhead; i++)
        {
            // Rivals 1 to n finish before the player, so the player finishes in place n + 1.
            Do("call rival" + i + " EnemyCar");
        }
        Finish();
        // Waiting after the finish must not pay the reward a second time.
        Do("wait 2");
        Assert.True(Shown("completedlg") && Shown("rateusdlg"));
        Assert.False(Shown("timebar"));
        // Places pay 5000, 4000 and 3000 for first to third; fourth and fifth pay nothing.
        Assert.Equal(coins, Pref("numbercoins"));
        // Race sets levelUnlock to stage × 5 + 2 for level 1, and a paid finish adds one. For
        // stage 1 that is 7 before and 8 after a win, while a finish with no reward leaves it at
        // 7.
        Assert.Equal(stage * 5 + (coins > 0 ? 3 : 2), Pref("levelUnlock"));
        Assert.Equal(coins > 0 ? coins.ToString() : "", TextOf("rewardstext"));
        // The levels1 tracker sends one analytics event only when a reward was paid.
        Assert.Equal(coins > 0 ? 1 : 0, Get<AnalyticsTracker>("levels1").eventsSent);
    }

    /// <summary>
    /// The level's overall number is stage × 5 + level, and winning unlocks the next one only if
    /// that level was the newest open. Stage 2 level 3 (13) with 14 open gives 15, but the last
    /// level (14) keeps 15. Replaying level 0 with 4 open leaves 4.
    /// </summary>
    [Theory]
    [InlineData(0, 2, 3, 4)]
    [InlineData(1, 0, 6, 7)]
    [InlineData(2, 3, 14, 15)]
    [InlineData(2, 4, 15, 15)]
    [InlineData(0, 0, 4, 4)]
    public void WinningUnlocksOnlyTheLevelAfterTheNewest(int stage, int level, int before, int after)
    {
        PlayerPrefs.SetInt("levelUnlock", before);
        Race(stage, level);
        Finish();
        Assert.Equal(after, Pref("levelUnlock"));
    }

    [Fact]
    public void ClearingStageOneLevelByLevelOpensStageTwoOnce()
    {
        // A saved name keeps the name prompt from appearing over the menu.
        PlayerPrefs.SetString("Player_name", "Sam");
        Start();
        Do("PlayBtn", "StartGame", "Stage_selected 0");
        for (int level = 0; level < 5; level++)
        {
            Assert.Equal("level_selection", Scene);
            // The 4 s wait lets the countdown release the cars before Finish drives the laps.
            Do("Level_selected " + level, "wait 4");
            Finish();
            Do("Continue");
            // Continue after levels 0 to 3 returns to level selection with the next level open;
            // after level 4 it leads to stage selection instead.
            Assert.True(level == 4 || !Locked("levels" + (level + 1)));
        }
        Assert.Equal("Stage_selection", Scene);
        Assert.False(Locked("stages1"));
        Assert.True(Locked("stages2"));
        // Replaying a cleared level of stage 0 after the stage was finished leaves StageUnlock at
        // 2.
        Do("Stage_selected 0", "Level_selected 2", "wait 4");
        Finish();
        Do("Continue");
        Assert.Equal(2, Pref("StageUnlock"));
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 3)]
    public void ContinueAfterAStagesLastLevelOpensTheNextStageOnce(int stage, int stageUnlock)
    {
        // Race opens stages up to stage + 1. Clearing stage 1's last level raises this to 3, while
        // stage 2's last level leaves it at 3 because there are only three stages.
        Race(stage, 4);
        Finish();
        Do("Continue");
        Assert.Equal("Stage_selection", Scene);
        Assert.Equal(stageUnlock, Pref("StageUnlock"));
        // Finishing a level that is not the stage's last leaves StageUnlock as it was.
        Do("Stage_selected " + stage, "Level_selected 1", "wait 4");
        Finish();
        Do("Continue");
        Assert.Equal(stageUnlock, Pref("StageUnlock"));
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 2)]
    public void ContinueBeforeTheStagesLastLevelReturnsToItsLevels(int stage, int level)
    {
        // A win on a level before the stage's last sends Continue back to that stage's levels with
        // the next one open.
        Race(stage, level);
        Finish();
        Do("Continue");
        Assert.Equal("level_selection", Scene);
        Assert.False(Locked("levels" + (level + 1)));
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(2, false)]
    public void RatePromptFollowsLevelsOneAndThree(int level, bool prompt)
    {
        // Levels 1 and 3 bring up the rate prompt after a finish, and level 2 does not.
        Race(0, level);
        Finish();
        Assert.Equal(prompt, Shown("rateusdlg"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void RatePromptLeadsToTheRatingOrFeedbackPage(int stage)
    {
        Race(stage, 1);
        Finish();
        Do("RateUsYesBtn");
        Assert.True(Shown("ratingdlg"));
        Assert.False(Shown("rateusdlg"));
        // Each rating choice closes its dialog; RateUsDlg reopens the prompt, and answering no
        // leads to the feedback dialog.
        Do("RatingUsYesBtn");
        Assert.False(Shown("ratingdlg"));
        Do("RateUsDlg", "RateUsNoBtn");
        Assert.True(Shown("feedback"));
        Do("FeedBackYesBtn");
        Assert.False(Shown("feedback"));
        Do("RateUsDlg", "RateUsYesBtn", "RatingusNoBtn", "RateUsDlg", "RateUsNoBtn", "FeedbackNobtn");
        Assert.False(Shown("ratingdlg") || Shown("feedback") || Shown("rateusdlg"));
        // Only RatingUsYesBtn and FeedBackYesBtn open a page; the no buttons close their dialogs
        // without one.
        Assert.Equal(2, Logged("OpenURL"));
    }

    [Fact]
    public void NitroPickupsFillTheBarAndComeBack()
    {
        Race(0, 0);
        // onehalf adds a quarter of the bar; nosfull sets NoS to 100 and the bar to full. Both
        // pickups hide when taken and come back after 2 s.
        Do("enter Sam onehalf");
        Assert.Equal(0.25f, Get<Image>("nos_img").fillAmount);
        Assert.False(Shown("onehalf"));
        Do("enter Sam nosfull");
        Assert.False(Shown("nosfull"));
        Assert.Equal(100, Car("Sam").NoS);
        Assert.Equal(1f, Get<Image>("nos_img").fillAmount);
        Do("wait 2");
        Assert.True(Shown("onehalf") && Shown("nosfull"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void RestartReloadsTheRaceWithAnAdOnlyWhenAsked(int stage)
    {
        Race(stage, 0);
        // Restarting while paused must restore the time scale to 1 and reset the laps; the
        // argument 0 shows no ad, while 1 shows one.
        Do("enter Sam checkpoint1", "PauseDlgOn", "RestartLevel 0");
        Assert.Equal("Stage" + (stage + 1), Scene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0 / 2", TextOf("currentlaptext"));
        Assert.Equal(0, Logged("interstitial"));
        Do("RestartLevel 1");
        Assert.Equal(1, Logged("interstitial"));
        Assert.Equal("Stage" + (stage + 1), Scene);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void PauseResumesAndBackGoesToTheGarageWithAnAd(int stage)
    {
        Race(stage, 0);
        Do("PauseDlgOn");
        Assert.True(Shown("pausedlg"));
        Assert.Equal(0, Time.timeScale);
        Do("PauseDlgOff");
        Assert.False(Shown("pausedlg"));
        Assert.Equal(1, Time.timeScale);
        // GoBack while paused leads to the garage with one interstitial, and a new race afterwards
        // starts with fresh laps and released rivals.
        Do("enter Sam checkpoint1", "call rival1 EnemyCar", "PauseDlgOn", "GoBack");
        Assert.Equal("vehicle_selection", Scene);
        Assert.Equal(1, Logged("interstitial"));
        Do("StartGame", "Stage_selected " + stage, "Level_selected 0", "wait 4");
        Assert.True(Car("rival1").canControl && Get<TimeCounter>("TC").timeStart);
        Assert.Equal("0 / 2", TextOf("currentlaptext"));
        Finish();
        Assert.Equal("Sam", TextOf("name0"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void RemoveAdsFromTheRaceGoesThroughTheStore(int stage)
    {
        Race(stage, 0);
        // The first press is declined by the stub store; the approved second press sets ads to 1,
        // so the restart after it shows no ad.
        Do("RemoveAds");
        Assert.Equal(1, Logged("OnPurchaseFailed"));
        UnityPurchasing.ApproveNextPurchase();
        Do("RemoveAds", "RestartLevel 1");
        Assert.Equal(1, Pref("ads"));
        Assert.False(Shown("removeads_btn"));
        Assert.Equal(0, Logged("interstitial"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void SoundOffMutesTheChosenCarInTheRace(int stage)
    {
        // With sound off (btn_sound 1) the chosen car, named after the player, is muted in the
        // race.
        PlayerPrefs.SetInt("btn_sound", 1);
        PlayerPrefs.SetInt("Selectedcar", 2);
        Race(stage, 0);
        Assert.Equal(2, Pref("Selectedcar"));
        Assert.True(Get<AudioSource>("Sam").mute);
        Assert.False(Shown("btn_sound"));
    }
}
