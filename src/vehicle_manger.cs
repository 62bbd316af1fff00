/*
 * Car showroom scene: it shows one car at a time from cars, browsed with the next and back
 * buttons, and fills three stat bars from that car's RCC_CarControllerV3 values. Ownership is
 * stored in PlayerPrefs as "Car" plus the index (1 means owned, 0 means locked), and coins are
 * stored as "numbercoins". IntializeCar shows the lock and price for a locked car, and Buy spends
 * coins to set the owned flag. StartGame saves the shown index as "Selectedcar", which the race
 * scene reads to choose the player car.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class vehicle_manger : MonoBehaviour
{
    public RCC_Settings rcc;
    public GameObject[] cars;
    public Button next;
    public Button back;
    private int car_index;
    public Image lockimg;
    private int checker;
    public Button buy;
    public Text coins;
    public Image loadingimg;
    public Image speedimg;
    public Image breaksimg;
    public Image handlingimg;
    public GameObject notenoughdlg;
    public GameObject storedlg;
    public AudioSource loadingsound;
    public AudioSource btn_sound;
    public Button removeads_btn;
    /// <summary>
    /// Prices by car index: index 1 costs car2_price, and so on up to index 6 at car7_price. Buy
    /// reads these; car 0 is marked owned in Start.
    /// </summary>
    private int car1_price = 1;
    private int car2_price = 5000;
    private int car3_price = 10000;
    private int car4_price = 15000;
    private int car5_price = 20000;
    private int car6_price = 25000;
    private int car7_price = 30000;
    private int numbercoins = 20;




    // Start is called before the first frame update
    void Start()
    {
        ChangeController();
        //---------Ads-----------//
        if (PlayerPrefs.GetInt("ads") == 1)
        {
            removeads_btn.gameObject.SetActive(false);
        }

        // Defaults to the first car when no choice has been saved.
        car_index = PlayerPrefs.GetInt("Selectedcar", 0);
        SoundChecker();
        // Stat bars are fractions of fixed maxima: a maxspeed of 200 fills 200 / 250 = 0.8 of the
        // speed bar. Image.fillAmount is clamped to 0–1, so any value past the maximum shows a
        // full bar.
        speedimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().maxspeed / 250;
        breaksimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().brakeTorque / 2500;
        handlingimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().highspeedsteerAngle / 25;
        // Car 0 is marked owned on every visit, so the first car never shows the lock.
        PlayerPrefs.SetInt("Car" + 0, 1);
        cars[car_index].SetActive(true);
        // Arrow buttons follow the index: back appears past the first car and next hides at index
        // 6, the last one. The cars array therefore needs seven entries.
        if (car_index >= 1)
        {
            back.gameObject.SetActive(true);
        }
        if (car_index == 6)
        {
            next.gameObject.SetActive(false);
        }
        IntializeCar();


    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Switches the shown car to the next index and refreshes sound, stat bars and lock. Only
    /// indexes 1 and 6 change the arrows: moving onto 1 shows back, and moving onto 6 hides next.
    /// </summary>
    public void NextCar()
    {
        btn_sound.Play();
        cars[car_index].SetActive(false);
        car_index++;
        cars[car_index].SetActive(true);
        SoundChecker();
        speedimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().maxspeed / 250;
        breaksimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().brakeTorque / 2500;
        handlingimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().highspeedsteerAngle / 25;
        IntializeCar();
        if (car_index == 1)
        {
            back.gameObject.SetActive(true);
        }
        else if (car_index == 6)
        {
            next.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// The arrow state is chosen from the index before it drops. Leaving index 1 hides back, since
    /// 0 is the first car. Any other move shows next again, e.g. going from 6 to 5.
    /// </summary>
    public void PerviousCar()
    {
        btn_sound.Play();
        if (car_index == 1)
        {
            back.gameObject.SetActive(false);
        }
        else
        {
            next.gameObject.SetActive(true);
        }

        cars[car_index].SetActive(false);
        car_index--;
        cars[car_index].SetActive(true);
        SoundChecker();
        speedimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().maxspeed / 250;
        breaksimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().brakeTorque / 2500;
        handlingimg.fillAmount = cars[car_index].GetComponent<RCC_CarControllerV3>().highspeedsteerAngle / 25;
        IntializeCar();
    }
    public void StartGame()
    {
        btn_sound.Play();
        loadingimg.gameObject.SetActive(true);
        loadingsound.Play();
        // The race scene reads this index to activate, rename and sound-check the player car.
        PlayerPrefs.SetInt("Selectedcar", car_index);
        SceneManager.LoadScene("Stage_selection");
    }

    /// <summary>
    /// Reads the owned flag for the shown car. When the car is locked, the buy button takes its
    /// label from the Text on the car's first child. Any value other than 0 or 1 leaves the lock
    /// and buy button as they were.
    /// </summary>
    public void IntializeCar()
    {
        checker = PlayerPrefs.GetInt("Car" + car_index);
        if (checker == 0)
        {
            lockimg.gameObject.SetActive(true);
            buy.GetComponentInChildren<Text>().text = cars[car_index].transform.GetChild(0).GetComponent<Text>().text;
            buy.gameObject.SetActive(true);
        }
        else if (checker == 1)
        {
            lockimg.gameObject.SetActive(false);
            buy.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// If "numbercoins" covers the shown car's price, spends it and marks the car owned;
    /// IntializeCar then hides the lock and buy button. For example, 12000 coins at index 2 (price
    /// 10000) leaves 2000. Short funds open the not-enough dialog instead, and index 0 does
    /// nothing.
    /// </summary>
    public void Buy()
    {
        switch (car_index)
        {
            case 0:
                break;

            case 1:
                if (PlayerPrefs.GetInt("numbercoins") >= car2_price)
                {
                    btn_sound.Play();
                    PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") - car2_price);
                    PlayerPrefs.SetInt("Car" + car_index, 1);
                }
                else
                {
                    notenoughdlg.SetActive(true);
                }
                break;
            case 2:
                if (PlayerPrefs.GetInt("numbercoins") >= car3_price)
                {
                    btn_sound.Play();
                    PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") - car3_price);
                    PlayerPrefs.SetInt("Car" + car_index, 1);
                }
                else
                {
                    notenoughdlg.SetActive(true);
                }
                break;
            case 3:
                if (PlayerPrefs.GetInt("numbercoins") >= car4_price)
                {
                    btn_sound.Play();
                    PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") - car4_price);
                    PlayerPrefs.SetInt("Car" + car_index, 1);
                }
                else
                {
                    notenoughdlg.SetActive(true);
                }
                break;

            case 4:
                if (PlayerPrefs.GetInt("numbercoins") >= car5_price)
                {
                    btn_sound.Play();
                    PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") - car5_price);
                    PlayerPrefs.SetInt("Car" + car_index, 1);
                }
                else
                {
                    notenoughdlg.SetActive(true);
                }
                break;
            case 5:
                if (PlayerPrefs.GetInt("numbercoins") >= car6_price)
                {
                    btn_sound.Play();
                    PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") - car6_price);
                    PlayerPrefs.SetInt("Car" + car_index, 1);
                }
                else
                {
                    notenoughdlg.SetActive(true);
                }
                break;
            case 6:
                if (PlayerPrefs.GetInt("numbercoins") >= car7_price)
                {
                    btn_sound.Play();
                    PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") - car7_price);
                    PlayerPrefs.SetInt("Car" + car_index, 1);
                }
                else
                {
                    notenoughdlg.SetActive(true);
                }
                break;
        }
        IntializeCar();
    }


    public void GoBack()
    {
        btn_sound.Play();
        loadingimg.gameObject.SetActive(true);
        SceneManager.LoadScene("Main_menu");
    }

    public void NotEnoughdlgOff()
    {
        btn_sound.Play();
        notenoughdlg.SetActive(false);
    }
    public void StoreDlgOn()
    {
        btn_sound.Play();
        storedlg.SetActive(true);
        // Opening the store also closes the not-enough dialog, so only one of the two is visible.
        notenoughdlg.SetActive(false);
    }
    public void StoreDlgOff()
    {
        btn_sound.Play();
        storedlg.SetActive(false);
    }
    public void NotEnoughCoin()
    {
        btn_sound.Play();
        notenoughdlg.SetActive(false);
    }

    /// <summary>
    /// Follows the same rule as the race scene: a "btn_sound" value of 1 deactivates the button
    /// sound and mutes the shown car's AudioSources. It is called after each car change because it
    /// only touches cars[car_index].
    /// </summary>
    public void SoundChecker()
    {
        if (PlayerPrefs.GetInt("btn_sound") == 1)
        {
            btn_sound.gameObject.SetActive(false);
            AudioSource[] s;
            s = cars[car_index].GetComponentsInChildren<AudioSource>();
            foreach (AudioSource sound in s)
            {
                sound.mute = true;
            }
        }
        else
        {
            btn_sound.gameObject.SetActive(true);
            AudioSource[] s;
            s = cars[car_index].GetComponentsInChildren<AudioSource>();
            foreach (AudioSource sound in s)
            {
                sound.mute = false;
            }
        }
    }
    /// <summary>
    /// Coin packs and ad removal go through the IAPManager singleton.
    /// </summary>
    public void Buy7KCoins()
    {
        IAPManager.Instance.Buy_Coin_7k();
    }
    public void Buy15KCoins()
    {
        IAPManager.Instance.Buy_Coin_15k();
    }
    public void Buy23KCoins()
    {
        IAPManager.Instance.Buy_Coin_23k();
    }
    public void RemoveAds()
    {
        IAPManager.Instance.Buy_NoAds();
    }


    /// <summary>
    /// Applies the stored steering choice to the RCC settings: 1 selects gyro, and any other value
    /// selects touch screen.
    /// </summary>
    public void ChangeController()
    {
        if (PlayerPrefs.GetInt("controller") == 1)
        {
            rcc.mobileController = RCC_Settings.MobileController.Gyro;
        }
        else
        {
            rcc.mobileController = RCC_Settings.MobileController.TouchScreen;
        }
    }
}
