/*
 * Drives the stage selection screen. At start it applies the sound setting and clears the lock
 * marker (child 1) on as many stages as StageUnlock allows; a tap on an unlocked stage then saves
 * its index and loads level selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class stage_manager : MonoBehaviour {

	public GameObject[] stages;
	public Image loadingimg;
	public AudioSource loadingsound;
	public AudioSource btnsound;

	void Start () {
		SoundChecker();
		LockChecker ();
	
	}


	void Update () {
	
	}

	public void LockChecker()
	{
		// StageUnlock defaults to 1, so only stage 0 opens on a fresh save, while a value of 3
		// opens stages 0 to 2.
		for (int i = 0; i < PlayerPrefs.GetInt ("StageUnlock",1); i++) {
			stages [i].transform.GetChild (1).gameObject.SetActive (false);
		}
	}


	public void Stage_selected(int index)
	{
		// A stage whose child 1 is still active counts as locked, and the tap does nothing.
		if (!stages [index].transform.GetChild (1).gameObject.activeSelf) {
			btnsound.Play ();
			loadingsound.Play ();
			PlayerPrefs.SetInt("StageNo",index);
			SceneManager.LoadScene ("level_selection");
		}

	}
	public void Backbtn()
	{
		btnsound.Play();
		loadingsound.Play();
		loadingimg.gameObject.SetActive(true);
		SceneManager.LoadScene("vehicle_selection");

	}
	public void SoundChecker()
	{
		if(PlayerPrefs.GetInt("btn_sound")==1)
		{
			btnsound.gameObject.SetActive(false);
			loadingsound.gameObject.SetActive(false);
		}
		else
		{
			btnsound.gameObject.SetActive(true);
			loadingsound.gameObject.SetActive(true);
		}
	}
}
