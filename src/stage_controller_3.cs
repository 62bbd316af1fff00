/*
 * Runs a race of the third stage with the same flow as stage_controller_2. Saved car, level and
 * control choices set up the scene, a countdown releases the cars and the timer, and each frame
 * the lap count is compared against the level's lap total. Finishers reported through PostionSaver
 * fill the result rows, and after the finish any placing reward is granted once. Its levels start
 * at 11 in the global unlock count, unlocking stops at 15, and restarts reload Stage3.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class stage_controller_3 : MonoBehaviour {


	public RCC_Settings rcc;
	/// <summary>
	/// Finishers by arrival, with slot 0 as the winner; RewardGiver looks for the player's name in
	/// slots 0 to 4.
	/// </summary>
	public CarDetails[] car_pos;
	public GameObject[] cars;
	public TimeCounter TC;
	public GameObject[] levels;
	int levelno;
	public Text totallapstext;
	public int totallaps;
	public Text currentlaptext;
	/// <summary>
	/// Opponent count read from the level's first child; it is 0 when LevelNo matches no case.
	/// </summary>
	int enemycars;
	public GameObject completedlg;
	/// <summary>
	/// Static and kept across scene loads, so every exit path sets it back to 0; UpdateLapNum
	/// writes it.
	/// </summary>
	public static int currentlap=0;
	public Text[]name;
	public Text[]time;
	public Text[]pos;
	/// <summary>
	/// Next result row that Display fills, advanced after each new finisher.
	/// </summary>
	int index;
	public GameObject pausedlg;
	public  Text rewardstext;
	public AudioSource btn_sound;
	public AudioSource siren;
	public GameObject loading;
	public Image countdownimg;
	public Sprite[]countdown_num;
	public Button removeads_btn;
	public Button gyrobtn;
	public Button touchscreenbtn;
	/// <summary>
	/// Keeps the reward branch in RewardGiver to a single run, since LevelEnd calls it on every
	/// frame after the finish.
	/// </summary>
	bool reward=true;
	/// <summary>
	/// Offset to the global level number: stage level 0 is global level 11.
	/// </summary>
	int leveloffset=10;
	public GameObject rateusdlg;
	public GameObject feedback;
	public GameObject ratingdlg;

	void Start () {


		Time.timeScale=1;
		if(PlayerPrefs.GetInt("ads")==1)
		{
			removeads_btn.gameObject.SetActive(false);

		}
		SoundChecker();
		cars[PlayerPrefs.GetInt("Selectedcar")].SetActive(true);
		// This name is what RewardGiver compares against the finisher names.
		cars[PlayerPrefs.GetInt("Selectedcar")].name=PlayerPrefs.GetString("Player_name");
		LevelNo (PlayerPrefs.GetInt ("levelno"));
		StartCoroutine (Ready ());
		// Depends on LevelNo having set enemycars; the extra row is the player's.
		for (int i = 0; i < (enemycars+1); i++) {
			name[i].gameObject.SetActive(true);
			time[i].gameObject.SetActive(true);
			pos[i].gameObject.SetActive(true);

		}
		if(PlayerPrefs.GetInt("controller")==1)
		{
			SetGyro();
		}
		else
		{
			SetTouchScreen();
		}

	}

	void Update () {

		currentlaptext.text = currentlap.ToString () + " / " + totallapstext.text;
		LevelEnd ();
	}

	public void PostionSaver(CarDetails obj,int count)
	{

		// A filled slot is never replaced, so a repeated report for the same position is ignored.
		if (car_pos [count] == null) {
			car_pos [count] = obj;	
			Display ();
			index++;
		}
	}
	public void LevelEnd()
	{

		// With a lap total of 2, the finish comes when currentlap becomes 3.
		if (currentlap > totallaps) {
			TC.timebar.gameObject.SetActive(false);
			completedlg.SetActive(true);
			RewardGiver ();
		} 


	}

	public	void Display()
	{
		name [index].text =car_pos[index].name;
		// Seconds and milliseconds are rounded by "F0", so 0 min, 42.7 s and 15.2 ms print as
		// "0:43:15".
		time[index].text = car_pos [index].min.ToString () + ":" + car_pos [index].sec.ToString ("F0")+":" + car_pos [index].millisec.ToString ("F0");

	}
	public static void UpdateLapNum(int num)
	{
		currentlap = num;
	}
	/// <summary>
	/// All five cases perform identical setup: they read the lap total from child 2 and freeze the
	/// opponents under child 0. Any other levelno leaves totallaps and enemycars at 0.
	/// </summary>
	public void LevelNo(int index)
	{
		levelno = index;
		switch (levelno) {
		case 0: 
			{
				levels [levelno].gameObject.SetActive (true);
				CarDetails.counter = 0;
				CarDetails.e_counter = 0;
				currentlap = 0;
				totallapstext.text = levels [levelno].transform.GetChild (2).GetComponent<Text> ().text;
				// Throws if the lap text is not an integer.
				totallaps=int.Parse( levels [levelno].transform.GetChild (2).GetComponent<Text> ().text);
				enemycars = levels [levelno].transform.GetChild (0).childCount;
				
				for (int i = 0; i < enemycars; i++) {
					levels [levelno].transform.GetChild (0).GetChild (i).GetComponent<RCC_CarControllerV3> ().SetCanControl (false);
				}
				break;
			}
		case 1: 
			{
				levels [levelno].gameObject.SetActive (true);
				CarDetails.counter = 0;
				CarDetails.e_counter = 0;
				currentlap = 0;
				totallapstext.text = levels [levelno].transform.GetChild (2).GetComponent<Text> ().text;
				totallaps=int.Parse( levels [levelno].transform.GetChild (2).GetComponent<Text> ().text);
				enemycars = levels [levelno].transform.GetChild (0).childCount;
				
				for (int i = 0; i < enemycars; i++) {
					levels [levelno].transform.GetChild (0).GetChild (i).GetComponent<RCC_CarControllerV3> ().SetCanControl (false);
				}
				break;
			}

		case 2: 
			{
				levels [levelno].gameObject.SetActive (true);
				CarDetails.counter = 0;
				CarDetails.e_counter = 0;
				currentlap = 0;
				totallapstext.text = levels [levelno].transform.GetChild (2).GetComponent<Text> ().text;
				totallaps=int.Parse( levels [levelno].transform.GetChild (2).GetComponent<Text> ().text);
				enemycars = levels [levelno].transform.GetChild (0).childCount;
				
				for (int i = 0; i < enemycars; i++) {
					levels [levelno].transform.GetChild (0).GetChild (i).GetComponent<RCC_CarControllerV3> ().SetCanControl (false);
				}
				break;
			}
		case 3: 
			{
				levels [levelno].gameObject.SetActive (true);
				CarDetails.counter = 0;
				CarDetails.e_counter = 0;
				currentlap = 0;
				totallapstext.text = levels [levelno].transform.GetChild (2).GetComponent<Text> ().text;
				totallaps=int.Parse( levels [levelno].transform.GetChild (2).GetComponent<Text> ().text);
				enemycars = levels [levelno].transform.GetChild (0).childCount;
				
				for (int i = 0; i < enemycars; i++) {
					levels [levelno].transform.GetChild (0).GetChild (i).GetComponent<RCC_CarControllerV3> ().SetCanControl (false);
				}
				break;
			}
		case 4: 
			{
				levels [levelno].gameObject.SetActive (true);
				CarDetails.counter = 0;
				CarDetails.e_counter = 0;
				currentlap = 0;
				totallapstext.text = levels [levelno].transform.GetChild (2).GetComponent<Text> ().text;
				totallaps=int.Parse( levels [levelno].transform.GetChild (2).GetComponent<Text> ().text);
				enemycars = levels [levelno].transform.GetChild (0).childCount;
				
				for (int i = 0; i < enemycars; i++) {
					levels [levelno].transform.GetChild (0).GetChild (i).GetComponent<RCC_CarControllerV3> ().SetCanControl (false);
				}
				break;
			}
	
		}
	}
	/// <summary>
	/// Half a second, then three one-second countdown frames. The opponents are released before the
	/// timer starts and the player last; pausing stops these scaled waits.
	/// </summary>
	IEnumerator Ready()
	{ 
		yield return new WaitForSeconds (0.5f);
		countdownimg.sprite = countdown_num [0];
		cars [PlayerPrefs.GetInt ("Selectedcar")].GetComponent<RCC_CarControllerV3> ().SetCanControl (false);
		countdownimg.gameObject.SetActive (true);
		yield return new WaitForSeconds (1f);
		countdownimg.sprite = countdown_num [1];
		yield return new WaitForSeconds (1f);
		countdownimg.sprite = countdown_num [2];
		yield return new WaitForSeconds (1f);
		countdownimg.gameObject.SetActive (false);
		siren.Play ();
		for (int i = 0; i < enemycars; i++) {
			levels [levelno].transform.GetChild (0).GetChild (i).GetComponent<RCC_CarControllerV3> ().SetCanControl (true);
		}
		TC.timeStart = true;
		cars [PlayerPrefs.GetInt ("Selectedcar")].GetComponent<RCC_CarControllerV3> ().SetCanControl (true);	

	}

	public void RewardGiver()
	{
		// First to third place earn 5000, 4000 and 3000 coins and an unlock, while fourth and
		// fifth get only the rating check. A player not yet among the five slots leaves the flag
		// set for the next frame.
		if (car_pos [0] != null && car_pos [0].name == cars [PlayerPrefs.GetInt ("Selectedcar")].name) {
			if (reward) {
				PlayerPrefs.SetInt ("numbercoins", PlayerPrefs.GetInt ("numbercoins") + 5000);
				UnlockNext ();
				rewardstext.text = "5000";
				CheckForDlgShow ();
				TrackAnalytics ();
				reward = false;
			}

		} else if (car_pos [1] != null && car_pos [1].name == cars [PlayerPrefs.GetInt ("Selectedcar")].name) {
			if (reward) {
				PlayerPrefs.SetInt ("numbercoins", PlayerPrefs.GetInt ("numbercoins") + 4000);		
				UnlockNext ();
				rewardstext.text = "4000";
				CheckForDlgShow ();
				TrackAnalytics ();
				reward = false;
			}
		} else if (car_pos [2] != null && car_pos [2].name == cars [PlayerPrefs.GetInt ("Selectedcar")].name) {
			if (reward) {
				PlayerPrefs.SetInt ("numbercoins", PlayerPrefs.GetInt ("numbercoins") + 3000);		
				UnlockNext ();
				rewardstext.text = "3000";
				CheckForDlgShow ();
				TrackAnalytics ();
				reward = false;
			}
		} else if (car_pos [3] != null && car_pos [3].name == cars [PlayerPrefs.GetInt ("Selectedcar")].name) {
			if (reward) {
				CheckForDlgShow ();
				reward = false;
			}
		} else if (car_pos [4] != null && car_pos [4].name == cars [PlayerPrefs.GetInt ("Selectedcar")].name) {
			if (reward) {
				CheckForDlgShow ();
				reward = false;
			}
		} 

	}
	/// <summary>
	/// Passing 1 shows an interstitial first. The statics are cleared because a scene reload leaves
	/// them as they are.
	/// </summary>
	public void RestartLevel(int check)
	{
		if(check==1)
		{
			AdsManager.Instance.showInterstatial();

		}
		CarDetails.counter = 0;
		CarDetails.e_counter = 0;
		loading.gameObject.SetActive(true);
		btn_sound.Play();
		currentlap = 0;
		PauseDlgOff ();
		completedlg.gameObject.SetActive(false);
		SceneManager.LoadScene ("Stage3");
	}

	public void UnlockNext()
	{
		// Unlocks only from the newest level, and never past 15. For levelno 3 the sum is 14, so a
		// levelUnlock of 14 becomes 15; at 15 nothing changes, even from levelno 4.
		if((PlayerPrefs.GetInt("levelno")+1+leveloffset)==PlayerPrefs.GetInt("levelUnlock") && PlayerPrefs.GetInt ("levelUnlock")<15)
		{
			PlayerPrefs.SetInt("levelUnlock",(PlayerPrefs.GetInt("levelUnlock")+1));
		}

	}
	public void  Continue()
	{
		btn_sound.Play();
		// At 15 the last level of this stage is cleared and play returns to stage selection;
		// unlike stage 2, no StageUnlock value is written.
		if(PlayerPrefs.GetInt("levelUnlock")==15)
		{
		currentlap = 0;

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
		// Freezes physics and scaled waits, including the countdown; PauseDlgOff and RestartLevel
		// set it back.
		Time.timeScale = 0;
		pausedlg.SetActive (true);

	}
	public void PauseDlgOff()
	{
		btn_sound.Play();
		Time.timeScale = 1;
		pausedlg.SetActive (false);

	}

	public void SoundChecker()
	{
		// A saved 1 silences the button sound and every AudioSource under the selected car.
		if(PlayerPrefs.GetInt("btn_sound")==1)
		{
			btn_sound.gameObject.SetActive(false);
			AudioSource[] audios= cars[PlayerPrefs.GetInt("Selectedcar")].GetComponentsInChildren<AudioSource>();
			foreach(AudioSource x in audios)
			{
				x.mute=true;

			}
		}
		else
		{
			btn_sound.gameObject.SetActive(true);
			AudioSource[] audios= cars[PlayerPrefs.GetInt("Selectedcar")].GetComponentsInChildren<AudioSource>();
			foreach(AudioSource x in audios)
			{
				x.mute=false;

			}
		}
	}
	public void GoBack()
	{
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
	/// Persists gyro control, leaves only the touch button pressable, and switches the shared RCC
	/// settings.
	/// </summary>
	public void SetGyro()
	{
		PlayerPrefs.SetInt("controller",1);
		gyrobtn.interactable=false;
		touchscreenbtn.interactable=true;
		rcc.mobileController = RCC_Settings.MobileController.Gyro;
	}
	public void SetTouchScreen()
	{

		PlayerPrefs.SetInt("controller",0);
		gyrobtn.interactable=true;
		touchscreenbtn.interactable=false;
		rcc.mobileController = RCC_Settings.MobileController.TouchScreen;
	}


	#region dlgshowers

	public void CheckForDlgShow()
	{
		// Levels 1 and 3 of the stage are the only ones that open the rating prompt.
		if (PlayerPrefs.GetInt ("levelno") == 1 || PlayerPrefs.GetInt ("levelno") == 3) {
			RateUsDlg ();

		}
	}

	public void RateUsDlg()
	{
		rateusdlg.SetActive (true);

	}
	/// <summary>
	/// Yes goes on to the rating dialog and no to feedback; each yes there opens the same fixed
	/// store page.
	/// </summary>
	public void RateUsYesBtn()
	{
		rateusdlg.SetActive (false);
		ratingdlg.SetActive(true);
	}
	public void RateUsNoBtn()
	{
		rateusdlg.SetActive (false);
		feedback.SetActive (true);

	}
	public void FeedBackYesBtn()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.racinggame");
		feedback.SetActive (false);
	}
	public void FeedbackNobtn()
	{
		feedback.SetActive (false);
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

	#endregion

	public void TrackAnalytics()
	{
		// Fires the level's AnalyticsTracker; only top-three finishes reach it.
		levels [levelno].GetComponent<UnityEngine.Analytics.AnalyticsTracker> ().TriggerEvent ();
	}
}
