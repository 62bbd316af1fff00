/*
 * Race clock. Stage_controller_1 sets timeStart after the countdown, and while it is true, Update
 * advances the time each frame and writes it to timebar.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCounter : MonoBehaviour
{
    public bool timeStart;
    private float timeLeft;
    private float leveltime;
    public float minutes;
    public float seconds;
    public float milliseconds;
    public Text timebar;
    void Start()
    {
        
    }
    void Update()
    {
        if (timeStart)
        {
            countDownTimer();
        }
    }

    public void countDownTimer()
    {
        // timeLeft grows 25 units per second of scaled time. A value of 67.4 shows as 01:07:040,
        // where the last field is the fractional part times 100.
        timeLeft = timeLeft + (25 * Time.deltaTime);
        minutes = Mathf.Floor(timeLeft / 60);
        seconds = Mathf.Floor(timeLeft % 60);
        milliseconds = timeLeft * 100 % 100;
        timebar.text = string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);
    }

    public void stopCountDownTimer()
    {
        timeStart = false;
    }
    public void resumeCountDownTimer()
    {
        timeStart = true;
    }
    public void countdowntimeSet()
    {
        leveltime = 0;
        timeLeft = leveltime;
    }



}
