using UnityEngine;
using UnityEngine.UI;

public class MyCoinUI : MonoBehaviour
{
    private int oldCoinsValue;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void UpdateCoins_UI()
    {
        if (GetComponent<Text>())
        {
            GetComponent<Text>().text = PlayerPrefs.GetInt("numbercoins").ToString();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Read every frame, so coin changes from purchases or spending show up without any notice.
        // Does nothing if there is no Text.
        UpdateCoins_UI();
    }
}
