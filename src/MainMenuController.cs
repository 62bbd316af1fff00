/*
 * Runs the main menu: the play button, the name prompt, the settings toggles for music, button
 * sound and control scheme, the exit dialog, external store links and the ad-removal purchase.
 * Settings are saved as PlayerPrefs integers where 1 means music muted, button sound off or gyro
 * control. A missing key reads as 0, so a first launch starts with music on, sound on and touch
 * control. Start reads each saved setting and calls the matching toggle method, which updates the
 * UI and writes the same value back. The ad-removal button is hidden once the ads flag is set.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{

    [SerializeField]
    public Button play;

    // Enter your name dlg
    public GameObject enter_your_name;

    public AudioSource loadingsound;
    public Image loadingimg;
    public Text enteredname;

    // Setting dialog
    // backgound sound
    public AudioSource bgsound;
    public Image music_tick;
    public Image music_empty;

    // button sound
    public AudioSource btn_sound;
    public Image sound_tick;

    public Image sound_empty;

    public GameObject settingdlg;


    // Exit dlg
    public GameObject exitdlg;


    //remove ads btn
    public Button removeads_btn;

    //controllers
    public Button gyrobtn;
    public Button touchscreenbtn;





    // Start is called before the first frame update



    void Start()
    {
        // The ads flag is set by IAPManager for the ad-removal item and for every coin pack.
        if (PlayerPrefs.GetInt("ads") == 1)
        {
            removeads_btn.gameObject.SetActive(false);
        }
        //Setting up the music
        if (PlayerPrefs.GetInt("Bg_sound") == 1)
        {
            Music_Off();
        }
        else
        {
            Musice_On();
        }
        // Setting up the button sound
        if (PlayerPrefs.GetInt("btn_sound") == 1)
        {
            Sound_Off();
        }
        else{
            Sound_On();
        }

        if (PlayerPrefs.GetInt("controller") == 1)
        {
            SetGyro();
        }
        else
        {
            SetTouchScreen();
        }

        // Runs after the toggles, so the name prompt opens over a menu whose settings are already
        // applied.
        Enter_your_name_checker();
    }

 

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayBtn()
    {
        loadingimg.gameObject.SetActive(true);
        loadingsound.Play();
        // Loads the next scene at once, in the same frame the loading image and sound are started.
        SceneManager.LoadScene("vehicle_selection");
    }

    public void Enter_your_name_checker()
    {
        // A is the default returned when no name is stored, so the prompt appears until a name is
        // saved. A stored name of exactly A is treated the same way.
        if (PlayerPrefs.GetString("Player_name","A") == "A")
        {
            enter_your_name.SetActive(true);
        }
    }

    public void TurnOffEnterNameDlg()
    {
        btn_sound.Play();

        // An empty entry saves Player1, so the prompt does not return on the next launch.
        if (enteredname.text.Length == 0)
        {
            PlayerPrefs.SetString("Player_name", "Player1");
            enter_your_name.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetString("Player_name", enteredname.text);
            enter_your_name.SetActive(false);
        }

    }

    public void SettingDlgOn()
    {
        btn_sound.Play();
        settingdlg.gameObject.SetActive(true);
    }

     public void SettingDlgOff()
    {
        btn_sound.Play();
        
        settingdlg.gameObject.SetActive(false);
    }


    // Function for the music off
    public void Music_Off()
    {
        btn_sound.Play();

        music_tick.gameObject.SetActive(false);
        music_empty.gameObject.SetActive(true);
        bgsound.mute = true;

        // Stores 1 for muted, and Start reads this value on the next launch.
        PlayerPrefs.SetInt("Bg_sound", 1);
    }

    //Function for the music on
    public void Musice_On()
    {
        btn_sound.Play();

        music_tick.gameObject.SetActive(true);
        music_empty.gameObject.SetActive(false);
        bgsound.mute = false;

        PlayerPrefs.SetInt("Bg_sound", 0);

    }

    // Function for the sound off
    public void Sound_Off()
    {
        sound_tick.gameObject.SetActive(false);
        sound_empty.gameObject.SetActive(true);
        // Deactivates the GameObjects that hold the button and loading sources, so later Play
        // calls on them make no sound until Sound_On activates them again.
        btn_sound.gameObject.SetActive(false);
        loadingsound.gameObject.SetActive(false);

        PlayerPrefs.SetInt("btn_sound", 1);

    }

    //Function for the sound on
    public void Sound_On()
    {
        btn_sound.Play();

        sound_tick.gameObject.SetActive(true);
        sound_empty.gameObject.SetActive(false);
        btn_sound.gameObject.SetActive(true);
        loadingsound.gameObject.SetActive(true);


        PlayerPrefs.SetInt("btn_sound", 0);

    }
    public void RateusDlgOn()
    {
        btn_sound.Play();
        // Opens the store page for this game outside the app.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app.main");


    }

    // For other google play link
    public void MoreGames()
    {
        btn_sound.Play();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");

    }

    public void ExitDlgOn()
    {

        // Shows an interstitial before the exit dialog opens.
        AdsManager.Instance.showInterstatial();

        btn_sound.Play();

        exitdlg.gameObject.SetActive(true);
    }

    public void ExitDlgYes()
    {
        btn_sound.Play();
        Application.Quit();
    }

    public void ExitDlgOff()
    {
        btn_sound.Play();

        exitdlg.gameObject.SetActive(false);
    }

    public void Privacy_Policy()
    {
        Application.OpenURL("https://privacy.example/policy");

    }

    //Remove Ads

    public void RemoveAds()
    {
        // Relies on the IAPManager instance created in an earlier scene and kept alive across
        // scene loads.
        IAPManager.Instance.Buy_NoAds();
    }


    //Controllers
    //Gyro = 1
    //Touchscreen = 0

    public void SetGyro()
    {
        PlayerPrefs.SetInt("controller", 1);
        // The button for the active scheme is made non-interactable, which marks it as the current
        // choice.
        gyrobtn.interactable = false;
        touchscreenbtn.interactable = true;
    }

    public void SetTouchScreen()
    {
        PlayerPrefs.SetInt("controller", 0);
        gyrobtn.interactable = true;
        touchscreenbtn.interactable = false;

    }

    //Our game links
    public void Formula1RacingCar()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app.one");
    }

    public void CounterStrick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app.two");
    }

    public void Dino()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app.three");
    }

    public void SuperHero()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app.four");
    }

    public void PoliceChase()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app.five");
    }

}
