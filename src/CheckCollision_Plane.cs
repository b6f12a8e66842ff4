/*
 * Relays trigger contacts from a plane's child collider to the parent PlanesController. An
 * entering unit is recorded as objectHit only during an active battle. A leaving unit clears both
 * objectHit and currentTarget at any time.
 */
using UnityEngine;

public class CheckCollision_Plane : MonoBehaviour
{
    PlanesController PlaneControl;
    void Start()
    {
        PlaneControl = transform.parent.GetComponent<PlanesController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Enemy" || other.tag == "Player")
        {
            if (GPManager.StartBattle && !GPManager.LevelCompleted && !GPManager.LevelLost)
            {
                PlaneControl.objectHit = other.transform;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Enemy" || other.tag == "Player")
        {
            PlaneControl.objectHit = null;
            PlaneControl.currentTarget = null;
        }
    }

}
