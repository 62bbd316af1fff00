/*
 * Shows the car's NoS value on a fill image and refills it from pickups. Each frame, the fill
 * amount is NoS divided by 100. A nosfull pickup sets NoS to 100 and an onehalf pickup adds 25 to
 * it. Either pickup is hidden and then shown again two seconds later by the Ready coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class nos : MonoBehaviour
{

    public Image nos_img;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        nos_img.fillAmount = gameObject.GetComponent<RCC_CarControllerV3>().NoS / 100;
    }
    public void OnTriggerEnter(Collider obj)
    {
        if (obj.tag == "nosfull")
        {
            gameObject.GetComponent<RCC_CarControllerV3>().NoS = 100;
            obj.gameObject.SetActive(false);
            // The coroutine runs on this car and keeps a reference to the pickup, so it can turn
            // the pickup back on after the wait.
            StartCoroutine(Ready(obj));
        }

        if (obj.tag == "onehalf")
        {
            gameObject.GetComponent<RCC_CarControllerV3>().NoS = gameObject.GetComponent<RCC_CarControllerV3>().NoS + 25;
            obj.gameObject.SetActive(false);
            StartCoroutine(Ready(obj));
        }
    }
    IEnumerator Ready (Collider obj)
    {
        yield return new WaitForSeconds(2);
        obj.gameObject.SetActive(true);
    }
}
