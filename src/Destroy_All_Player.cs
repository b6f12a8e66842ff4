/*
 * Once this object's AudioSource stops, sends 500 damage to each direct child of PlaersContainer,
 * starts CameraNoise, shows FlashLigh and deactivates itself, so it fires once.
 */
using UnityEngine;

public class Destroy_All_Player : MonoBehaviour
{
    public Transform PlaersContainer;
    public GameObject FlashLigh;
    void Update()
    {
        if (!GetComponent<AudioSource>().isPlaying)
        {
            for (int i = 0; i < PlaersContainer.childCount; i++)
            {
                PlaersContainer.GetChild(i).SendMessage("Damage", 500, SendMessageOptions.DontRequireReceiver);
            }

            CameraNoise.instance.StartNoising();
            FlashLigh.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
