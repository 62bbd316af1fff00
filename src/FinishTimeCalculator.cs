/*
 * When the car leaves the trigger named finishpoint, takes the current TimeCounter reading, turns
 * off the car's control and passes that time to the car's CarDetails, which assigns the finishing
 * position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishTimeCalculator : MonoBehaviour
{
    public TimeCounter TC;

    private float min, sec, millisec;
    private int index;



    // Start is called before the first frame update
    void Start()
    {
        name = gameObject.name;
    }

    public void OnTriggerExit(Collider Obj)
    {
        if (Obj.name == "finishpoint")
        {
            min = TC.minutes;
            sec = TC.seconds;
            millisec = TC.milliseconds;
            index++;



            gameObject.GetComponent<RCC_CarControllerV3>().SetCanControl(false);


            gameObject.GetComponent<CarDetails>().Time(min, sec, millisec);


        }
    }
}
