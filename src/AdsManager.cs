using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance { set; get; }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Shows an interstitial unless the player has bought ads away (IAPManager sets "ads" to 1)
    public void showInterstatial()
    {
        if (PlayerPrefs.GetInt("ads") == 1)
        {
            return;
        }
        Advertisement.Show();
    }
}
