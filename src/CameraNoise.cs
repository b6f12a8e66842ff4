using UnityEngine;

/// <summary>
/// Sits on the battle's main camera. StartNoising shakes the camera around where it stands for
/// Duration seconds, then puts it back where it stood.
/// </summary>
public class CameraNoise : MonoBehaviour
{
    public static CameraNoise instance;

    public float Duration = 0.5f;
    public float Amount = 0.3f;

    bool Noising;
    float timer;
    Vector3 StartPosition;

    private void Awake()
    {
        instance = this;
    }

    public void StartNoising()
    {
        // A call during a shake only lengthens it, so the resting point is never a shaken one.
        if (!Noising)
        {
            StartPosition = transform.position;
            Noising = true;
        }
        timer = Time.time + Duration;
    }

    void Update()
    {
        if (Noising)
        {
            if (Time.time < timer)
            {
                transform.position = StartPosition + new Vector3(Random.Range(-Amount, Amount), Random.Range(-Amount, Amount), 0);
            }
            else
            {
                transform.position = StartPosition;
                Noising = false;
            }
        }
    }
}
