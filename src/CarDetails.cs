/*
 * Records a car's finish time and hands the car, with a finishing position, to the controller of
 * the current stage. Player cars report through Time, which FinishTimeCalculator calls with the
 * times it read. Opponent cars report through EnemyCar, which reads the shared TimeCounter itself
 * and also turns off the car's driving. Both paths choose the stage controller from the StageNo
 * preference, then advance a static counter shared by every car, so the order in which cars report
 * decides their position.
 */
using UnityEngine;

public class CarDetails : MonoBehaviour
{

    public TimeCounter TC;

    public int id;

    /// <summary>
    /// Shared by all cars: the first car to report passes 0, the next passes 1, and so on. It
    /// advances even when StageNo matches none of the three stages.
    /// </summary>
    public static int counter = 0;
    public string name;
    public float min;
    public float sec;
    public float millisec;

    public static int e_counter = 0;


    public void Time(float minutes , float seconds , float milliseconds)
    {
        name = gameObject.name;
        min = minutes;
        sec = seconds;
        millisec = milliseconds;

        if(PlayerPrefs.GetInt("StageNo") == 1) // Stage 2
        {
            GameObject.Find("Stage_controller").GetComponent<stage_controller_2>().PostionSaver(this , counter);

        }
        else if (PlayerPrefs.GetInt("StageNo") == 2) // Stage 3
        {
            GameObject.Find("Stage_controller").GetComponent<stage_controller_3>().PostionSaver(this, counter);

        }
        else if (PlayerPrefs.GetInt("StageNo") == 0) // Stage 1
        {
            GameObject.Find("Stage_controller").GetComponent<Stage_controller_1>().PostionSaver(this, counter);

        }

        counter++;
    }


    public void EnemyCar()
    {
        name = gameObject.name;

        min = TC.minutes;
        sec = TC.seconds;
        millisec = TC.milliseconds;

        if (PlayerPrefs.GetInt("StageNo") == 1) // Stage 2
        {
            GameObject.Find("Stage_controller").GetComponent<stage_controller_2>().PostionSaver(this , counter);

        }
        else if (PlayerPrefs.GetInt("StageNo") == 2) // Stage 3
        {
            GameObject.Find("Stage_controller").GetComponent<stage_controller_3>().PostionSaver(this, counter);

        }
        else if (PlayerPrefs.GetInt("StageNo") == 0) // Stage 1
        {
            GameObject.Find("Stage_controller").GetComponent<Stage_controller_1>().PostionSaver(this, counter);

        }

        gameObject.GetComponent<RCC_CarControllerV3>().SetCanControl(false);


        counter++;
    }
}
