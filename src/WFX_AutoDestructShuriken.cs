/*
 * Removes a finished particle effect: while the object is enabled, a coroutine checks the particle
 * system every half second and, once nothing is left alive, deactivates or destroys the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour
{

    /// <summary>
    /// When true the object is only deactivated, so it can be enabled and reused; otherwise it is
    /// destroyed.
    /// </summary>
    public bool OnlyDeactivate;

    void OnEnable()
    {
        // Started in OnEnable, so each reactivation of a reused object begins a new check.
        StartCoroutine("CheckIfAlive");
    }
	
    IEnumerator CheckIfAlive ()
    {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            // Passing true also counts child particle systems, so the object stays until all of
            // them are done.
            if(!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if(OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                    Destroy(gameObject);
                // Ends the coroutine after the first removal, so the object is never deactivated
                // or destroyed twice.
                break;
            }
        }
    }
}
