using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the white flash one alpha step per frame, about 220 frames in total.
/// </summary>
public class Flash_Luancher : MonoBehaviour
{
    byte Alpha;
    // Start is called before the first frame update
    void Start()
    {
        Alpha = 220;
        GetComponent<Image>().color = new Color32(255, 255, 255, Alpha);
    }

    // Update is called once per frame
    void Update()
    {
        if (Alpha > 0)
        {
            Alpha--;
            GetComponent<Image>().color = new Color32(255, 255, 255, Alpha);
        }
        else
        {
            gameObject.SetActive(false);
            // Start runs only once, so the alpha is restored here to make the next activation
            // start at full flash.
            Alpha = 220;
        }

    }
}
