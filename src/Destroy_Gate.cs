/*
 * Tracks a gate's health and ends the level when it falls. A Player-tagged gate reaching zero
 * marks the level lost, and an Enemy-tagged one marks it completed. Each hit is mirrored on the
 * child ProgressBar.
 */
using UnityEngine;

public class Destroy_Gate : MonoBehaviour
{
    public Transform Effect;
    int _health;
    public int Health = 100;
    void Start()
    {
        // Keeps the inspector base value so RestartLevel can rescale from it; before Start runs,
        // _health is 0.
        _health = Health;
    }
    public void RestartLevel()
    {
        if (transform.tag == "Enemy")
        {
            // Base 100 at level 3 gives 100 + 3 * 10 = 130.
            Health = _health + GPManager.LevelNum * 10;
        }
        else
        {
            Health = _health + GPManager.LevelNum * 10;
        }

        transform.Find("ProgressBar").GetComponent<ProgressBar>().StartHealth(Health);
        transform.Find("ProgressBar").GetComponent<ProgressBar>().Reset();
    }

    void Damage(int damage)
    {
        // The Health > 0 guard makes the explosion and end-of-level calls fire once; later hits
        // are ignored.
        if (Health > 0)
        {
            Health -= damage;
            transform.Find("ProgressBar").GetComponent<ProgressBar>().GetDamaged(damage);
            if (Health <= 0)
            {
                if (Effect != null)
                {
                    Instantiate(Effect, transform.position, Quaternion.identity);
                }
                if (transform.tag == "Player")
                {
                    GPManager.LevelLost = true;
                    GPManager.instance.Level_Lost();
                }
                else if (transform.tag == "Enemy")
                {
                    GPManager.LevelCompleted = true;
                    GPManager.instance.Level_Completed();
                }
            }
        }
    }
}
