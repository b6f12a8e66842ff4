/*
 * Flies a one-shot strike plane at a ground target. StartMoving places the plane at one edge of
 * the field at height 10, level with the target's z, and faces it across the field. Update moves
 * it forward and sinks it toward height 5. Within 12 units of currentTarget it fires a pair of
 * projectiles once, then climbs away and destroys itself 4.5 seconds later. currentTarget must be
 * set before StartMoving, because both methods read its position.
 */
using UnityEngine;

public class FighterPlanesController : MonoBehaviour
{
    /// <summary>
    /// Starts stopped, so nothing moves until StartMoving is called.
    /// </summary>
    public bool Stop = true;
    public int Health = 10;

    public float enginePower = 10f;
    public Transform currentTarget;

    public Transform Model;

    [System.Serializable]
    public struct weapons
    {
        public string weaponName;
        public Transform fringPointerL;
        public Transform fringPointerR;
        public float firingPower;
        public int damage;
        public float damageRange;
        public Transform ShootEffect;
    }
    public weapons Weapon;
    float power;
    /// <summary>
    /// Set on the single attack run. It switches the plane from descending to climbing and keeps it
    /// from firing again.
    /// </summary>
    bool shooted;

    public void StartMoving()
    {
        Stop = false;

        if (transform.tag == "Player")
        {
            transform.eulerAngles = new Vector3(0, 90f, 0);
            transform.position = new Vector3(-30f, 10f, currentTarget.position.z);
        }
        else
        {
            transform.eulerAngles = new Vector3(0, -90f, 0);
            transform.position = new Vector3(40f, 10f, currentTarget.position.z);
        }
    }

    void Update()
    {
        if (!Stop && GPManager.StartBattle && !GPManager.LevelCompleted && !GPManager.LevelLost)
        {
            transform.position += transform.forward * enginePower * Time.deltaTime;


             if (transform.position.y > 5f && !shooted)
            {
                // Vertical steps are per frame, not per second: at 60 frames a second the plane
                // sinks 3 units a second.
                transform.position -= new Vector3(0f, 0.05f, 0f);
            }
            else if (shooted)
            {
                transform.position += new Vector3(0f, 0.05f, 0f);

            }

            if (Vector3.Distance(transform.position, currentTarget.position) <= 12f && !shooted)
            {
                shooted = true;
                Shooting();
                // After firing, the plane keeps flying and climbing for 4.5 seconds before it is
                // removed.
                Destroy(gameObject, 4.5f);
            }
        }
    }

    void Shooting()
    {
        // Both pointers aim at the target, so the spawned projectiles start rotated toward it.
        Weapon.fringPointerL.LookAt(currentTarget.position);
        Weapon.fringPointerR.LookAt(currentTarget.position);

        Transform missle = Instantiate(Resources.Load("Weapons/" + Weapon.weaponName, typeof(Transform)), Weapon.fringPointerL.position, Weapon.fringPointerL.rotation) as Transform;
        Transform missle2 = Instantiate(Resources.Load("Weapons/" + Weapon.weaponName, typeof(Transform)), Weapon.fringPointerR.position, Weapon.fringPointerR.rotation) as Transform;


        // Force is applied along the line from each projectile to the target, so both projectiles
        // converge on it.
        Vector3 direction_1 = (currentTarget.position - missle.position).normalized;
        Vector3 direction_2 = (currentTarget.position - missle2.position).normalized;

        missle.GetComponent<Rigidbody>().AddForce(direction_1 * Weapon.firingPower);
        missle2.GetComponent<Rigidbody>().AddForce(direction_2 * Weapon.firingPower);

        missle.GetComponent<Bullets>().ShooteTag = transform.tag;
        missle.GetComponent<Bullets>().Damage = Weapon.damage;
        missle.GetComponent<Bullets>().DamageRange = Weapon.damageRange;
        // Only the left projectile sets NoiseCamera.
        missle.GetComponent<Bullets>().NoiseCamera = true;

        missle2.GetComponent<Bullets>().ShooteTag = transform.tag;
        missle2.GetComponent<Bullets>().Damage = Weapon.damage;
        missle2.GetComponent<Bullets>().DamageRange = Weapon.damageRange;

        if (Weapon.ShootEffect != null)
        {
            Instantiate(Weapon.ShootEffect, Weapon.fringPointerL.position, Weapon.fringPointerL.rotation);
            Instantiate(Weapon.ShootEffect, Weapon.fringPointerR.position, Weapon.fringPointerR.rotation);
        }
    }


    void Damage(int damage)
    {
        // A unit already at zero is only waiting for its deferred Destroy, so it dies once.
        if (Health <= 0)
            return;
        Health -= damage;

        if (Health <= 0)
        {
            Instantiate(Resources.Load("Effects/TankDestroied", typeof(Transform)), transform.position, transform.rotation);
            DecreaseArmyCount();

            Destroy(gameObject);


        }
    }

    void DecreaseArmyCount()
    {
        if (transform.tag == "Player")
        {
            ArmyManager.instance.DestroyedFighter(transform.name);

        }
    }
}
