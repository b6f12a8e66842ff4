/*
 * Scales the child ValueBar along x to show remaining health as a share of the maximum kept in
 * _health. GetDamaged shrinks the bar and Reset restores its starting scale and position.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    Transform ValueBar;
    float StartScaleX;
    float StartPositionX;

    public int Health = 100;
    int _health;
    // Start is called before the first frame update
    void Start()
    {
        ValueBar = transform.Find("ValueBar");
        StartScaleX = ValueBar.localScale.x;
        StartPositionX = ValueBar.localPosition.x;

        _health = Health;
    }

    public void StartHealth(int value)
    {
        Health = value;
        _health = value;
    }
    public void GetDamaged(int damage)
    {
        Health = Health - damage;
        if (Health > 0)
        {
            // Integer division truncates before the float cast. Health 2 of 3 gives 66, so the bar
            // is drawn at 0.66 of StartScaleX with a negative x scale.
            float percentHealth = ((Health * 100) / _health);
            float newScaleX = (StartScaleX / 100) * percentHealth;
            ValueBar.localScale = new Vector3(-newScaleX, ValueBar.localScale.y, ValueBar.localScale.z);
        }
        else
        {
            ValueBar.localScale = new Vector3(0, ValueBar.localScale.y, ValueBar.localScale.z);
        }
    }

    public void Reset()
    {
        Health = _health;
        ValueBar.localScale = new Vector3(StartScaleX, ValueBar.localScale.y, ValueBar.localScale.z);
        ValueBar.localPosition = new Vector3(StartPositionX, ValueBar.localPosition.y, ValueBar.localPosition.z);
    }
}
