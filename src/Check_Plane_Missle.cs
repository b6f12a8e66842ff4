/*
 * Hides this object's own renderer when a Bullet-tagged collider enters its trigger.
 */
using UnityEngine;

public class Check_Plane_Missle : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bullet")
        {
            transform.GetComponent<Renderer>().enabled = false;
        }
    }
}
