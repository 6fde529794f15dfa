/*
 * Counts a remaining time down by one second per second after RunTimer is called, and rewrites the
 * text every frame as hours, minutes and seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BackTimer : MonoBehaviour
{
    public TextMeshProUGUI TimerText;
    private float timeRemainig;
    void Start()
    {

    }

    public void RunTimer(float timeLeft)
    {
        timeRemainig = timeLeft;
        StartCoroutine(LoseTime());
    }
    void Update()
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(timeRemainig);
        // TotalHours is floored so that times over a day still show as hours; e.g. 3725 s shows
        // "1h.2m.5s.".
        TimerText.text = Math.Floor(timeSpan.TotalHours) + "h." + timeSpan.Minutes + "m." + timeSpan.Seconds + "s.";
    }

    IEnumerator LoseTime()
    {
        // The decrement runs before each wait, so the first second comes off at once; e.g.
        // RunTimer(3) shows 2, then 1 a second later, then 0.
        while (--timeRemainig > 0)
        {
            yield return new WaitForSeconds(1);
        }
    }
}
