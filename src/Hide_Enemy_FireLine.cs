/*
 * Hides this object's renderer 1.5 seconds after something enables it. The first enabled frame
 * starts the timer, and hiding clears Showed so the next enable starts a fresh countdown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ArabicSupport;
using UnityEngine.UI;

public class Hide_Enemy_FireLine : MonoBehaviour
{
    private bool Showed;
    private float timer;
    private float HideAfter = 1.5f;

    private void Update()
    {
        if (transform.GetComponent<Renderer>().enabled)
        {
            if (!Showed)
            {
                Showed = true;
                timer = Time.time + HideAfter;
            }
            if (Time.time > timer)
            {
                transform.GetComponent<Renderer>().enabled = false;
                Showed = false;
            }
        }
    }
}
