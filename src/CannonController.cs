/*
 * Drives a stationary gun unit for either side. Each frame of an active battle it either fires
 * blindly on its timer, or looks for a hostile target: first along a forward raycast, then, if
 * RangeFireDistance is positive, inside a sphere around it. The chosen Transform is kept in
 * currentTarget, and the weapon axis turns toward it by yaw only. Shooting spawns a physics
 * projectile from Resources, and its Bullets component carries this unit's tag, damage and blast
 * range. Every firing path shares FiringTimer, so firingRate caps the shot rate however Shooting
 * is reached.
 */
using UnityEngine;

public class CannonController : MonoBehaviour
{
    public bool Stop = false;
    public int Health = 10;

    public float FireDistance = 6f; 
    public bool ShootRandomly = false;
    public Transform currentTarget;

    public float RangeFireDistance = 0f;
    public AudioClip DestroyedSound;

    [System.Serializable]
    public struct weapons
    {
        public string weaponName;
        public Transform fringPointer;
        public Transform weaponAix;
        public float firingRate;
        public float firingPower;
        public int damage;
        public float damageRange;
        public float missleMass;
        public Transform ShootEffect;
    }
    public weapons Weapon;

    /// <summary>
    /// Earliest Time.time of the next shot. It starts at zero, so the first call to Shooting fires
    /// at once.
    /// </summary>
    float FiringTimer;

    void Start()
    {
        // Requires a child named ProgressBar_Army with a ProgressBar component. The bar is seeded
        // with the Inspector Health before any damage arrives.
        transform.Find("ProgressBar_Army").GetComponent<ProgressBar>().StartHealth(Health);
    }

    void Update()
    {
        if (!Stop && GPManager.StartBattle && !GPManager.LevelCompleted && !GPManager.LevelLost)
        {
            if (!ShootRandomly)
            {
                CheckCarNear();
            }
            else {
                // Random mode skips all targeting and only fires on the timer, along the firing
                // point's forward direction.
                Shooting();
            }
        }
    }

    void CheckCarNear()
    {
        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        RaycastHit hit;
        if (Physics.Raycast(transform.position, fwd, out hit, FireDistance))
        {
            // A hit counts only when it carries the other side's tag, so a unit never aims at its
            // own side.
            if ((hit.collider.tag == "Enemy" && transform.tag != "Enemy") || (hit.collider.tag == "Player" && transform.tag != "Player"))
            {
                // The first hostile hit only stores the target. Firing starts on a later frame in
                // which the ray still meets a hostile collider.
                if (currentTarget == null)
                {
                    currentTarget = hit.collider.transform;
                }
                else {
                    // A ray hit on a collider named Attack keeps the target but fires no shot.
                    if (hit.collider.transform.name != "Attack")
                    {
                        Shooting();
                    }
                }
            }
        }
        else {
            // When the ray misses, a positive RangeFireDistance switches the cannon to area
            // targeting. With zero it stays idle.
            if (RangeFireDistance > 0)
            {
                if (currentTarget == null)
                {
                    if (Weapon.weaponAix != null)
                    {
                        Weapon.weaponAix.localEulerAngles = new Vector3(0, 0, 0);
                    }

                    // Picks the first hostile, non-gate collider in whatever order OverlapSphere
                    // returns them.
                    Collider[] hitColliders = Physics.OverlapSphere(transform.position, RangeFireDistance);

                    foreach (Collider el in hitColliders)
                    {
                        if (!el) continue;
                        if ((el.tag == "Enemy" && transform.tag != "Enemy") || (el.tag == "Player" && transform.tag != "Player"))
                        {
                            if (el.name != "Enemy_Gate" && el.name != "Player_Gate")
                            {
                                currentTarget = el.transform;
                                break;
                            }
                        }
                    }
                }
                else {

                    // Gates are fired at without turning the weapon axis.
                    if (currentTarget.name != "Enemy_Gate" && currentTarget.name != "Player_Gate")
                    {
                        if (Weapon.weaponAix != null)
                        {
                            RotateToTheTarget();
                        }
                    }


                    // A target that moves out of range stays stored; it is just not fired at.
                    if (Vector3.Distance(transform.position, currentTarget.position) < RangeFireDistance)
                    {
                        Shooting();
                    }
                }
            }
        }
    }


    void RotateToTheTarget()
    {
        // Faces the target, then keeps only the local yaw so the barrel stays level.
        Weapon.weaponAix.LookAt(currentTarget.position);
        Weapon.weaponAix.localEulerAngles = new Vector3(0, Weapon.weaponAix.localEulerAngles.y, 0);
    }

    void Shooting()
    {
        if (Time.time > FiringTimer)
        {
            // With firingRate 0.5 and a shot at Time.time 3.0, the next shot can fire after 3.5.
            FiringTimer = Time.time + Weapon.firingRate;

            Transform missle = Instantiate(Resources.Load("Weapons/" + Weapon.weaponName, typeof(Transform)), Weapon.fringPointer.position, Weapon.fringPointer.rotation) as Transform;

            if (!ShootRandomly)
            {
                missle.GetComponent<Rigidbody>().mass = Weapon.missleMass;
            }
            else {
                // Random mode varies the mass, so the same force throws shots to different
                // distances. The float Random.Range can return either end of its range.
                missle.GetComponent<Rigidbody>().mass = Random.Range(1.5f, Weapon.missleMass);
            }

            missle.GetComponent<Rigidbody>().AddForce(Weapon.fringPointer.forward * Weapon.firingPower);
            // The tag tells the projectile which side fired it.
            missle.GetComponent<Bullets>().ShooteTag = transform.tag;
            missle.GetComponent<Bullets>().Damage = Weapon.damage;
            missle.GetComponent<Bullets>().DamageRange = Weapon.damageRange;
            if (Weapon.ShootEffect != null)
            {
                Instantiate(Weapon.ShootEffect, Weapon.fringPointer.position, Weapon.fringPointer.rotation);

            }
        }
    }


    /// <summary>
    /// Damage has no caller in this class. The hit that takes Health to zero or below spawns the
    /// effect, reports player losses, then destroys this unit.
    /// </summary>
    void Damage(int damage)
    {
        // A unit already at zero is only waiting for its deferred Destroy, so it dies once.
        if (Health <= 0)
            return;
        Health -= damage;

        transform.Find("ProgressBar_Army").GetComponent<ProgressBar>().GetDamaged(damage);

        if (Health <= 0)
        {
            Instantiate(Resources.Load("Effects/TankDestroied", typeof(Transform)), transform.position, transform.rotation);

            DecreaseArmyCount();
            Destroy(gameObject);
        }

    }

    void DecreaseArmyCount()
    {
        // Only player units are reported to ArmyManager, by object name.
        if(transform.tag == "Player")
        {
            ArmyManager.instance.DestroyedFighter(transform.name);
        }
    }
}
