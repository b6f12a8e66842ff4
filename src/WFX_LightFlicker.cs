/*
 * Toggles the attached Light on and off once per interval of time seconds for as long as the
 * object is active, counting the interval down frame by frame.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{
    public float time = 0.05f;
    private float timer;
    
    void Start ()
    {
        timer = time;
        StartCoroutine("Flicker");
    }

    IEnumerator Flicker()
    {
        while(true)
        {
            GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
            //Have to compensate because of WaitForSeconds' lack of accuracy, see http://forum.unity3d.com/threads/25618-delay-in-WaitForSeconds
            do
            {
                // Counts down by frame time: with time 0.05 and 0.016-second frames the timer
                // reads 0.034, 0.018, 0.002, then -0.014, so the light switches after the fourth
                // frame.
                timer -= Time.deltaTime;
                yield return null;
            }while(timer > 0);
            // Reset to the full interval; the overshoot below zero is dropped, not carried into
            // the next interval.
            timer = time;
        }
    }
}
