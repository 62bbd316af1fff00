/*
 * Runs one race scene. Start reads the chosen car, level, controller and sound settings from
 * PlayerPrefs, activates the level object and freezes its enemy cars. The Ready coroutine then
 * shows a three-image countdown before giving control to the cars and starting the TimeCounter.
 * During the race, currentlap arrives through the static UpdateLapNum, and PostionSaver fills
 * car_pos in finishing order while Display writes each results row. Update calls LevelEnd every
 * frame; once the lap count passes totallaps, the results dialog opens and RewardGiver pays coins
 * and may unlock the next level based on the player's place.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Stage_controller_1 : MonoBehaviour
{
    public RCC_Settings rcc;
    /// <summary>
    /// Finishing order, where slot 0 is first place. A slot is written only while it is null, so
    /// the first entry for a place stands. RewardGiver reads slots 0 to 4, so the array needs at
    /// least five.
    /// </summary>
    public CarDetails[] car_pos;
    /// <summary>
    /// Indexed by the "Selectedcar" preference. Only that entry is activated, renamed to the
    /// player's name and given control.
    /// </summary>
    public GameObject[] cars;
    public TimeCounter TC;
    public GameObject[] levels;
    private int levelno;
    public Text totallapstext;
    public int totallaps;
    /// <summary>
    /// Static, so it outlives scene loads. LevelNo, RestartLevel and Continue set it back to 0
    /// before the next race.
    /// </summary>
    public static int currentlap = 0;
    public Text currentlaptext;
    /// <summary>
    /// Count of children under the level's first child, set in LevelNo. Start and Ready both use
    /// it, so LevelNo must run first.
    /// </summary>
    private int enemycars;
    public GameObject completedlg;
    public Text[] name;
    public Text[] time;
    public Text[] pos;
    /// <summary>
    /// Next results row to fill. PostionSaver advances it by one after each new entry.
    /// </summary>
    private int index;
    public GameObject pausedlg;
    public Text rewardstext;
    public AudioSource siren;
    public AudioSource btn_sound;
    public GameObject loading;
    public Image countdownimg;
    public Sprite[] countdown_num;
    public Button removeads_btn;
    public Button gyrobtn;
    public Button touchscreenbtn;
    public GameObject rateusdlg;
    public GameObject feedback;
    public GameObject ratingdlg;
    /// <summary>
    /// Cleared after the first payout so that RewardGiver, which LevelEnd calls every frame once
    /// the race is over, acts only once.
    /// </summary>
    private bool reward = true;


    void Start()
    {
        // timeScale is global and survives scene loads. A scene left while paused would keep it at
        // 0, which would freeze both the countdown waits in Ready and the timer.
        Time.timeScale = 1;
        //---------Ads-----------//
        if (PlayerPrefs.GetInt("ads") == 1)
        {
            removeads_btn.gameObject.SetActive(false);
        }
        SoundChecker();
        completedlg.gameObject.SetActive(false);
        cars[PlayerPrefs.GetInt("Selectedcar")].SetActive(true);
        // RewardGiver finds the player in car_pos by comparing names, so the player car must carry
        // the stored player name.
        cars[PlayerPrefs.GetInt("Selectedcar")].name = PlayerPrefs.GetString("Player_name");
        // Must run before the loop below, which reads enemycars. Ready starts by waiting 0.5 s, so
        // it also sees the values LevelNo set.
        LevelNo(PlayerPrefs.GetInt("levelno"));
        StartCoroutine(Ready());
        // One results row per enemy plus one for the player. With 4 enemy cars, rows 0 to 4 are
        // shown, so name, time and pos need enemycars + 1 entries.
        for (int d = 0; d < enemycars + 1; d++)
        {
            name[d].gameObject.SetActive(true);
            time[d].gameObject.SetActive(true);
            pos[d].gameObject.SetActive(true);
        }
        // A stored "controller" of 1 selects gyro steering. Any other value, including 0 when the
        // key is unset, selects touch screen.
        if (PlayerPrefs.GetInt("controller") == 1)
        {
            SetGyro();
        }
        else
        {
            SetTouchScreen();
        }
    }

    void Update()
    {
        // Shows the lap over the lap total read from the level's text, e.g. "2 / 3".
        currentlaptext.text = currentlap + " / " + totallapstext.text;
        LevelEnd();
    }
    /// <summary>
    /// Stores obj at finishing slot count and fills the next results row. A repeat call for a
    /// filled slot is ignored, so neither Display nor index runs again. Display reads slot index
    /// rather than count, so rows appear in the order entries arrive.
    /// </summary>
    public void PostionSaver(CarDetails obj, int count)
    {
        if (car_pos[count] == null)
        {
            car_pos[count] = obj;
            Display();
            index++;
        }
    }
    public void LevelEnd()
    {
        // With totallaps 3, the race ends when currentlap becomes 4. The condition stays true on
        // every later frame, so these steps repeat and RewardGiver depends on its reward flag.
        if (currentlap > totallaps)
        {
            TC.timebar.gameObject.SetActive(false);
            completedlg.SetActive(true);
            RewardGiver();

        }
    }
    public void Display()
    {
        // min and sec are whole, while millisec is rounded with "F0"; a time of 1 min 7 s 40.4 ms
        // prints "1:7:40".
        name[index].text = car_pos[index].name;
        time[index].text = car_pos[index].min.ToString() + ":" + car_pos[index].sec.ToString("F0") + ":" + car_pos[index].millisec.ToString("F0");
    }
    /// <summary>
    /// Static, so it can be called without a reference to this instance. It only overwrites
    /// currentlap, which Update displays and LevelEnd tests.
    /// </summary>
    public static void UpdateLapNum(int num)
    {
        currentlap = num;
    }
    /// <summary>
    /// Prepares level index: activates levels[index], resets the CarDetails counters and the lap,
    /// reads the lap total from the Text on the level's third child, and freezes each enemy car
    /// under its first child until Ready releases them. Indexes 0 to 4 all run the same steps. Any
    /// other index matches no case, so nothing is activated and enemycars and totallaps keep their
    /// earlier values.
    /// </summary>
    public void LevelNo(int index)
    {
        levelno = index;
        switch (levelno)
        {
            case 0:
                levels[levelno].gameObject.SetActive(true);
                CarDetails.counter = 0;
                CarDetails.e_counter = 0;
                currentlap = 0;
                totallapstext.text = levels[levelno].transform.GetChild(2).GetComponent<Text>().text;
                // int.Parse throws a FormatException if the level's lap text is not a whole
                // number.
                totallaps = int.Parse(levels[levelno].transform.GetChild(2).GetComponent<Text>().text);
                enemycars = levels[levelno].transform.GetChild(0).childCount;
                for (int d = 0; d < enemycars; d++)
                {
                    levels[levelno].transform.GetChild(0).GetChild(d).GetComponent<RCC_CarControllerV3>().SetCanControl(false);
                }
                break;

            case 1:
                levels[levelno].gameObject.SetActive(true);
                CarDetails.counter = 0;
                CarDetails.e_counter = 0;
                currentlap = 0;
                totallapstext.text = levels[levelno].transform.GetChild(2).GetComponent<Text>().text;
                totallaps = int.Parse(levels[levelno].transform.GetChild(2).GetComponent<Text>().text);
                enemycars = levels[levelno].transform.GetChild(0).childCount;
                for (int d = 0; d < enemycars; d++)
                {
                    levels[levelno].transform.GetChild(0).GetChild(d).GetComponent<RCC_CarControllerV3>().SetCanControl(false);
                }
                break;

            case 2:
                levels[levelno].gameObject.SetActive(true);
                CarDetails.counter = 0;
                CarDetails.e_counter = 0;
                currentlap = 0;
                totallapstext.text = levels[levelno].transform.GetChild(2).GetComponent<Text>().text;
                totallaps = int.Parse(levels[levelno].transform.GetChild(2).GetComponent<Text>().text);
                enemycars = levels[levelno].transform.GetChild(0).childCount;
                for (int d = 0; d < enemycars; d++)
                {
                    levels[levelno].transform.GetChild(0).GetChild(d).GetComponent<RCC_CarControllerV3>().SetCanControl(false);
                }
                break;
            case 3:
                levels[levelno].gameObject.SetActive(true);
                CarDetails.counter = 0;
                CarDetails.e_counter = 0;
                currentlap = 0;
                totallapstext.text = levels[levelno].transform.GetChild(2).GetComponent<Text>().text;
                totallaps = int.Parse(levels[levelno].transform.GetChild(2).GetComponent<Text>().text);
                enemycars = levels[levelno].transform.GetChild(0).childCount;
                for (int d = 0; d < enemycars; d++)
                {
                    levels[levelno].transform.GetChild(0).GetChild(d).GetComponent<RCC_CarControllerV3>().SetCanControl(false);
                }
                break;
            case 4:
                levels[levelno].gameObject.SetActive(true);
                CarDetails.counter = 0;
                CarDetails.e_counter = 0;
                currentlap = 0;
                totallapstext.text = levels[levelno].transform.GetChild(2).GetComponent<Text>().text;
                totallaps = int.Parse(levels[levelno].transform.GetChild(2).GetComponent<Text>().text);
                enemycars = levels[levelno].transform.GetChild(0).childCount;
                for (int d = 0; d < enemycars; d++)
                {
                    levels[levelno].transform.GetChild(0).GetChild(d).GetComponent<RCC_CarControllerV3>().SetCanControl(false);
                }
                break;

        }
    }
    /// <summary>
    /// Countdown in scaled time. At 0.5 s the player car is frozen and image 0 is shown, then
    /// images 1 and 2 follow at one-second steps. At 3.5 s the image hides, the siren plays, the
    /// enemies and the player get control, and the timer starts. Pausing sets timeScale to 0, which
    /// also halts these waits.
    /// </summary>
    IEnumerator Ready()
    {
        yield return new WaitForSeconds(0.5f);
        countdownimg.sprite = countdown_num[0];
        cars[PlayerPrefs.GetInt("Selectedcar")].GetComponent<RCC_CarControllerV3>().SetCanControl(false);
        countdownimg.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        countdownimg.sprite = countdown_num[1];
        yield return new WaitForSeconds(1.0f);
        countdownimg.sprite = countdown_num[2];
        yield return new WaitForSeconds(1.0f);
        countdownimg.gameObject.SetActive(false);
        siren.Play();
        for (int d = 0; d < enemycars; d++)
        {
            levels[levelno].transform.GetChild(0).GetChild(d).GetComponent<RCC_CarControllerV3>().SetCanControl(true);
        }
        TC.timeStart = true;
        cars[PlayerPrefs.GetInt("Selectedcar")].GetComponent<RCC_CarControllerV3>().SetCanControl(true);
    }
    /// <summary>
    /// Finds the player's place by matching names in slots 0 to 4. First, second and third add
    /// 5000, 4000 and 3000 to "numbercoins", call UnlockNext, show the amount, check the rate
    /// dialog and fire analytics. Fourth and fifth get only the dialog check. If the player is in
    /// none of these slots, reward stays true and the check repeats on later frames.
    /// </summary>
    public void RewardGiver()
    {
        if (car_pos[0] != null && car_pos[0].name == cars[PlayerPrefs.GetInt("Selectedcar")].name)
        {
            if (reward)
            {
                PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") + 5000);
                UnlockNext();
                rewardstext.text = "5000";
                CheckForDlgShow();
                TrackAnalytics();
                reward = false;
            }
        }
        else if (car_pos[1] != null && car_pos[1].name == cars[PlayerPrefs.GetInt("Selectedcar")].name)
        {
            if (reward)
            {
                PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") + 4000);
                UnlockNext();
                rewardstext.text = "4000";
                CheckForDlgShow();
                TrackAnalytics();
                reward = false;
            }
        }
        else if (car_pos[2] != null && car_pos[2].name == cars[PlayerPrefs.GetInt("Selectedcar")].name)
        {
            if (reward)
            {
                PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") + 3000);
                UnlockNext();
                rewardstext.text = "3000";
                CheckForDlgShow();
                TrackAnalytics();
                reward = false;
            }
        }
        else if (car_pos[3] != null && car_pos[3].name == cars[PlayerPrefs.GetInt("Selectedcar")].name)
        {
            if (reward)
            {
                CheckForDlgShow();
                reward = false;
            }
        }
        else if (car_pos[4] != null && car_pos[4].name == cars[PlayerPrefs.GetInt("Selectedcar")].name)
        {
            if (reward)
            {
                CheckForDlgShow();
                reward = false;
            }
        }
    }
    /// <summary>
    /// A check of 1 shows an interstitial ad first. The static counters and the lap are reset
    /// because statics outlast the scene reload. PauseDlgOff sets timeScale back to 1.
    /// </summary>
    public void RestartLevel(int check)
    {
        if (check == 1)
        {
            AdsManager.Instance.showInterstatial();
        }
        CarDetails.counter = 0;
        CarDetails.e_counter = 0;
        currentlap = 0;
        loading.gameObject.SetActive(true);
        btn_sound.Play();
        PauseDlgOff();
        completedlg.gameObject.SetActive(false);
        SceneManager.LoadScene("Stage1");
    }
    public void UnlockNext()
    {
        // Raises the unlock count only when this level is the newest unlocked one. For example,
        // levelno 2 with levelUnlock 3 becomes 4, while replaying levelno 0 changes nothing.
        if (PlayerPrefs.GetInt("levelno") + 1 == PlayerPrefs.GetInt("levelUnlock"))
        {
            PlayerPrefs.SetInt("levelUnlock", PlayerPrefs.GetInt("levelUnlock") + 1);
        }
    }
    public void Continue()
    {
        btn_sound.Play();
        // levelUnlock reaches 6 when UnlockNext runs on level index 4, the highest index LevelNo
        // sets up. The player then goes to stage selection instead of level selection.
        if (PlayerPrefs.GetInt("levelUnlock") == 6)
        {
            currentlap = 0;
            // Stage 2 open: StageUnlock is 2 however often a cleared level is continued.
            PlayerPrefs.SetInt("StageUnlock", 2);
            SceneManager.LoadScene("Stage_selection");
        }
        else
        {
            currentlap = 0;
            SceneManager.LoadScene("level_selection");
        }
    }
    public void PauseDlgOn()
    {
        btn_sound.Play();
        // A timeScale of 0 also stops TimeCounter, whose step scales with Time.deltaTime, and the
        // WaitForSeconds steps in Ready.
        Time.timeScale = 0;
        pausedlg.SetActive(true);
    }
    public void PauseDlgOff()
    {
        btn_sound.Play();
        Time.timeScale = 1;
        pausedlg.SetActive(false);
    }

    /// <summary>
    /// A "btn_sound" value of 1 means sound off. The button sound's object is deactivated, so later
    /// btn_sound.Play() calls produce nothing, and every AudioSource under the selected car is
    /// muted. Any other value turns them back on.
    /// </summary>
    public void SoundChecker()
    {
        if (PlayerPrefs.GetInt("btn_sound") == 1)
        {
            btn_sound.gameObject.SetActive(false);
            AudioSource[] s;
            s = cars[PlayerPrefs.GetInt("Selectedcar")].GetComponentsInChildren<AudioSource>();
            foreach (AudioSource sound in s)
            {
                sound.mute = true;
            }
        }
        else
        {
            btn_sound.gameObject.SetActive(true);
            AudioSource[] s;
            s = cars[PlayerPrefs.GetInt("Selectedcar")].GetComponentsInChildren<AudioSource>();
            foreach (AudioSource sound in s)
            {
                sound.mute = false;
            }
        }
    }

    public void GoBack()
    {
        //---------Ads-----------//
        AdsManager.Instance.showInterstatial();
        loading.gameObject.SetActive(true);
        btn_sound.Play();
        SceneManager.LoadScene("vehicle_selection");
    }

    public void RemoveAds()
    {
        IAPManager.Instance.Buy_NoAds();
    }

    /// <summary>
    /// Stores the choice under "controller" so that Start here and vehicle_manger.ChangeController
    /// apply it next time. It also greys out the button for the active mode and switches the RCC
    /// input mode.
    /// </summary>
    public void SetGyro()
    {
        PlayerPrefs.SetInt("controller", 1);
        gyrobtn.interactable = false;
        touchscreenbtn.interactable = true;
        rcc.mobileController = RCC_Settings.MobileController.Gyro;
    }
    /// <summary>
    /// Counterpart of SetGyro for touch steering; it stores 0.
    /// </summary>
    public void SetTouchScreen()
    {
        PlayerPrefs.SetInt("controller", 0);
        gyrobtn.interactable = true;
        touchscreenbtn.interactable = false;
        rcc.mobileController = RCC_Settings.MobileController.TouchScreen;
    }
    /// <summary>
    /// Called from RewardGiver, so the rate dialog appears only after a finish in the top five on
    /// levelno 1 or 3.
    /// </summary>
    public void CheckForDlgShow()
    {
        if (PlayerPrefs.GetInt("levelno") == 1 || PlayerPrefs.GetInt("levelno") == 3)
        {
            RateUsDlg();
        }
    }
    public void RateUsDlg()
    {
        rateusdlg.SetActive(true);
    }
    /// <summary>
    /// Yes leads to the rating dialog and No to the feedback dialog. Each of those offers a button
    /// that opens the store page through Application.OpenURL.
    /// </summary>
    public void RateUsYesBtn()
    {
        rateusdlg.SetActive(false);
        ratingdlg.SetActive(true);
    }
    public void RateUsNoBtn()
    {
        rateusdlg.SetActive(false);
        feedback.SetActive(true);
    }
    public void FeedBackYesBtn()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
        feedback.SetActive(false);
    }
    public void FeedbackNobtn()
    {
        feedback.SetActive(false);
    }
    public void RatingUsYesBtn()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
        ratingdlg.SetActive(false);
    }
    public void RatingusNoBtn()
    {
        ratingdlg.SetActive(false);
    }
    /// <summary>
    /// Needs an AnalyticsTracker on the current level object. Without one, GetComponent returns
    /// null and the call throws.
    /// </summary>
    public void TrackAnalytics()
    {
        levels[levelno].GetComponent<UnityEngine.Analytics.AnalyticsTracker>().TriggerEvent();
    }
}
