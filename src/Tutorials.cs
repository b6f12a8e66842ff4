/*
 * Pages through tutorial images with wrap-around and a 1-based page counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorials : MonoBehaviour
{
    public RawImage ImagePrev;
    public Text IndexPage;
    public Texture2D[] Images;
    int Index_gameplay;

    void Start()
    {
        // Images needs at least one entry, or this index throws.
        ImagePrev.texture = Images[Index_gameplay];
        IndexPage.text = "1/" + Images.Length.ToString();
    }
    public void GamePlay_Tutorials(int num)
    {
        // With 4 images, +1 from index 3 wraps to 0 and -1 from 0 wraps to 3; any step past the
        // end lands on 0 rather than wrapping by remainder.
        Index_gameplay += num;
        if (Index_gameplay > Images.Length - 1)
        {
            Index_gameplay = 0;
        }
        else if (Index_gameplay < 0)
        {
            Index_gameplay = Images.Length - 1;
        }
        ImagePrev.texture = Images[Index_gameplay];
        IndexPage.text = (Index_gameplay + 1).ToString() + "/" + Images.Length.ToString();
    }
}
