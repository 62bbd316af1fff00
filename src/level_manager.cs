using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Level selection screen for the chosen stage ("StageNo"): only levels whose global number,
/// StageNo * 5 + index + 1, is at most "levelUnlock" (default 1) lose their lock overlay.
/// </summary>
public class level_manager : MonoBehaviour {

	public GameObject[] levels;
	public Image loadingimg;
	public AudioSource loadingsound;
	public AudioSource btnsound;

	void Start () {
		SoundChecker();
		LockChecker ();
	
	}

	public void LockChecker()
	{
		PlayerPrefs.SetInt ("levelUnlock", PlayerPrefs.GetInt ("levelUnlock", 1));
		// Child 1 of each level is its lock overlay.
		for (int i = 0; i < levels.Length; i++) {
			if (PlayerPrefs.GetInt ("StageNo") * 5 + i + 1 <= PlayerPrefs.GetInt ("levelUnlock")) {
				levels [i].transform.GetChild (1).gameObject.SetActive (false);
			}
		}
	}


	public void Level_selected(int index)
	{
		// Locked levels ignore the press; the race controllers read "levelno" as the stage-local
		// level.
		if (!levels [index].transform.GetChild (1).gameObject.activeSelf) {
			btnsound.Play ();
			loadingsound.Play ();
			PlayerPrefs.SetInt("levelno",index);
			SceneManager.LoadScene ("Stage" + (PlayerPrefs.GetInt ("StageNo") + 1));
		}

	}
	public void Backbtn()
	{
		btnsound.Play();
		loadingsound.Play();
		loadingimg.gameObject.SetActive(true);
		SceneManager.LoadScene("Stage_selection");

	}
	public void SoundChecker()
	{
		// A value of 1 means sound off, matching the race controllers.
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
