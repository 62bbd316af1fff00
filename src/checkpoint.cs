/*
 * Moves a chain of checkpoints forward as the player passes through them. Each checkpoint reports
 * its lap number to the static UpdateLapNum of the stage controller that StageNo selects. An
 * ordinary checkpoint turns on the next checkpoint and turns itself off. The checkpoint named
 * finishpoint stays active and only reports the lap.
 */
using UnityEngine;

public class checkpoint : MonoBehaviour
{
    public int lap_no;

    public GameObject next_check_point;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnTriggerEnter(Collider Obj)
    {
        if (Obj.tag == "Player")
        {
            // Keeping finishpoint active lets it report on every pass. FinishTimeCalculator also
            // matches that name on exit.
            if (gameObject.name != "finishpoint")
            {
                next_check_point.SetActive(true);
                gameObject.SetActive(false);
            }
            if (PlayerPrefs.GetInt("StageNo") == 1) // Stage 2
            {
                stage_controller_2.UpdateLapNum(lap_no);

            }
            else if (PlayerPrefs.GetInt("StageNo") == 2) // Stage 3
            {
                stage_controller_3.UpdateLapNum(lap_no);

            }

            else if (PlayerPrefs.GetInt("StageNo") == 0) // Stage 1
            {
                Stage_controller_1.UpdateLapNum(lap_no);

            }

        }
    }
}
