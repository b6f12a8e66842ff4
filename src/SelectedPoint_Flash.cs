/*
 * Blinks this object's renderer on and off every 0.3 seconds until the battle starts.
 */
using UnityEngine;

public class SelectedPoint_Flash : MonoBehaviour
{
    float timer;
    float invoke = 0.3f;
    void Start()
    {
        
    }

    void Update()
    {
        // Once the battle starts, the toggling stops and the renderer keeps its last state.
        if (!GPManager.StartBattle)
        {
            if (Time.time > timer)
            {
                timer = Time.time + invoke;
                if (GetComponent<Renderer>().enabled)
                {
                    GetComponent<Renderer>().enabled = false;
                }
                else {
                    GetComponent<Renderer>().enabled = true;
                }
            }
        }
    }
}
