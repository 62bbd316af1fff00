/*
 * Runs one race of a five-level stage. On start it reads the saved choices for car, level,
 * controls, sound and ads, enables the chosen level object and car, and holds every car still
 * until a countdown coroutine releases them and starts the timer. Each frame it refreshes the lap
 * label and checks whether the lap count has passed the level's lap total. Finishers reported
 * through PostionSaver fill the result rows, and once the race ends RewardGiver grants the
 * player's placing reward a single time. The lap counter and the CarDetails counters are static,
 * so scene changes reset them explicitly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class stage_controller_2 : MonoBehaviour {


	public RCC_Settings rcc;
	/// <summary>
	/// Finishers in order of arrival, with slot 0 as first place; RewardGiver looks for the player
	/// by name in slots 0 to 4.
	/// </summary>
	public CarDetails[] car_pos;
	public GameObject[] cars;
	public TimeCounter TC;
	public GameObject[] levels;
	/// <summary>
	/// Level index within this stage, set by LevelNo from the saved levelno and used afterwards to
	/// reach the active level object.
	/// </summary>
	int levelno;
	public Text totallapstext;
	public int totallaps;
	public Text currentlaptext;
	/// <summary>
	/// Number of opponents, taken from the child count of the level's first child; it stays 0 if
	/// LevelNo matches no case.
	/// </summary>
	int enemycars;
	public GameObject completedlg;
	/// <summary>
	/// Static, so UpdateLapNum can set it without a reference to this instance. It also outlives
	/// scene loads, which is why RestartLevel and Continue set it back to 0.
	/// </summary>
	public static int currentlap=0;
	public Text[]name;
	public Text[]time;
	public Text[]pos;
	/// <summary>
	/// Next result row for Display to fill; PostionSaver advances it after each accepted finisher.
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
	/// One-shot guard: LevelEnd runs every frame after the finish, and this flag keeps coins and
	/// unlocks from being granted more than once.
	/// </summary>
	bool reward=true;
	/// <summary>
	/// Added to the stage-local level number to get the global level number kept in levelUnlock.
	/// </summary>
	int leveloffset=5;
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
		// The car is renamed to the saved player name so that RewardGiver can find the player
		// among the finishers by comparing names.
		cars[PlayerPrefs.GetInt("Selectedcar")].SetActive(true);
		cars[PlayerPrefs.GetInt("Selectedcar")].name=PlayerPrefs.GetString("Player_name");
		// Must run before the row loop below, because it sets enemycars.
		LevelNo (PlayerPrefs.GetInt ("levelno"));
		// Ready yields first, so nothing of the countdown happens until half a second has passed.
		StartCoroutine (Ready ());
		// One row per opponent plus one for the player: with 3 opponents, rows 0 to 3 are shown.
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

		// Uses the lap text taken from the level, so lap 2 of "3" reads "2 / 3".
		currentlaptext.text = currentlap.ToString () + " / " + totallapstext.text;
		// Checked every frame. After the finish it keeps re-enabling the dialog, and the reward
		// flag stops repeated payouts.
		LevelEnd ();
	}

	public void PostionSaver(CarDetails obj,int count)
	{

		// Only an empty slot takes the finisher, so a slot once filled is never overwritten.
		if (car_pos [count] == null) {
			car_pos [count] = obj;	
			// Display writes row index from car_pos[index], so the row shown is the slot just
			// filled when count equals index.
			Display ();
			index++;
		}
	}
	public void LevelEnd()
	{

		// With totallaps 3, the race ends once currentlap reaches 4, that is, after the third lap
		// is completed.
		if (currentlap > totallaps) {
			TC.timebar.gameObject.SetActive(false);
			completedlg.SetActive(true);
			RewardGiver ();
		} 


	}

	public	void Display()
	{
		name [index].text =car_pos[index].name;
		// Minutes are printed as given, while seconds and milliseconds are rounded to whole
		// numbers by "F0": a minute of 1, 5.6 s and 230.4 ms give "1:6:230".
		time[index].text = car_pos [index].min.ToString () + ":" + car_pos [index].sec.ToString ("F0")+":" + car_pos [index].millisec.ToString ("F0");

	}
	public static void UpdateLapNum(int num)
	{
		currentlap = num;
	}
	/// <summary>
	/// Every case does the same setup for its level. Child 2 of the level holds a Text with the lap
	/// total, and child 0 holds the opponent cars, which stay frozen until Ready frees them. A
	/// levelno outside 0 to 4 matches no case, leaving no level enabled and totallaps and enemycars
	/// at 0.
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
				// int.Parse throws if the text is not a whole number.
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
	/// The countdown takes 3.5 seconds: half a second, then three one-second sprites. After that
	/// the siren plays, the opponents and then the player gain control, and the timer starts.
	/// WaitForSeconds uses scaled time, so pausing with timeScale 0 halts it.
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

		// Only the first five slots are checked; if the player is in none of them yet, the flag
		// stays true and the check repeats next frame. First, second and third place pay 5000,
		// 4000 and 3000 coins and unlock the next level; fourth and fifth only offer the rating
		// dialog.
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
	/// A check of 1 shows an interstitial ad first, while GoBack always shows one. The static
	/// counters and lap are cleared because a scene reload does not reset static fields, and
	/// PauseDlgOff restores timeScale before the scene changes.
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
		SceneManager.LoadScene ("Stage2");
	}

	/// <summary>
	/// Levels are numbered globally, this stage's first level being leveloffset+1 (levelno 0 here maps
	/// to 6). Only the newest unlocked level unlocks the next one, so replays never skip ahead.
	/// </summary>
	public void UnlockNext()
	{
		// For levelno 2 the sum is 8, so a levelUnlock of 8 becomes 9 and any other value is left
		// as it is.
		if((PlayerPrefs.GetInt("levelno")+1+leveloffset)==PlayerPrefs.GetInt("levelUnlock"))
		{
			PlayerPrefs.SetInt("levelUnlock",(PlayerPrefs.GetInt("levelUnlock")+1));
		}

	}
	public void  Continue()
	{
		btn_sound.Play();
		// 11 means every level of this stage is cleared, so the next stage unlocks: StageUnlock is
		// 3 however often a cleared level is continued.
		if(PlayerPrefs.GetInt("levelUnlock")==11)
		{
		currentlap = 0;
			PlayerPrefs.SetInt("StageUnlock",3);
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
		// A timeScale of zero stops physics and scaled waits, while Update and UI buttons keep
		// running.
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
		// A saved 1 means sound off: the button sound object is disabled and every AudioSource
		// under the selected car is muted. The siren is not touched here.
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
	/// Saves the choice, disables the button of the active mode so only the other one can be
	/// pressed, and sets the mode on the shared RCC settings. SetTouchScreen mirrors it.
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
		// The rating prompt appears only after a reward check in levels 1 and 3 of the stage.
		if (PlayerPrefs.GetInt ("levelno") == 1 || PlayerPrefs.GetInt ("levelno") == 3) {
			RateUsDlg ();

		}
	}

	public void RateUsDlg()
	{
		rateusdlg.SetActive (true);

	}
	/// <summary>
	/// Yes leads to the rating dialog and no to the feedback dialog; the yes buttons of both open
	/// the same fixed store page.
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
		// Needs an AnalyticsTracker on the active level object, and is fired only for a top-three
		// finish.
		levels [levelno].GetComponent<UnityEngine.Analytics.AnalyticsTracker> ().TriggerEvent ();
	}
}
