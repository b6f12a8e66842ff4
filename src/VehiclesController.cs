/*
 * Drives a unit forward while the battle runs and looks for foes with a forward ray or, when
 * RangeFireDistance is positive, a surrounding sphere. When it finds one it stops, locks
 * currentTarget and fires prefabs loaded from Resources at Weapon.firingRate. Update calls
 * CheckCarNear, which sets the shared Drive and currentTarget state and calls RotateToTheTarget
 * and Shooting. Shooting configures a Bullets instance. Damage is reached by SendMessage from
 * bullets and mass strikes; it lowers Health, mirrors the change on the child ProgressBar and
 * destroys the unit at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class VehiclesController : MonoBehaviour
{
    /// <summary>
    /// weaponName picks the prefab under Resources/Weapons, firingRate is seconds between shots,
    /// and a damageRange of 0 gives Bullets a single-target hit.
    /// </summary>
    [Serializable]
    public struct weapons
    {
        public string weaponName;
        public bool FollowTarget;
        public Transform fringPointer;
        public Transform weaponAix;

        public float firingRate;
        public float firingPower;
        public int damage;
        public float damageRange;

        public Transform ShootEffect;
    }

    public bool Stop;

    /// <summary>
    /// This flag is cleared when a target is locked or the ray is blocked. It is set again when the
    /// ray finds nothing.
    /// </summary>
    private bool Drive = true;
    public int Health = 10;

    public Transform currentTarget;
    public float FireDistance = 6f;
    /// <summary>
    /// This is the radius of the sphere search. At zero or below, only the forward ray can find
    /// targets.
    /// </summary>
    public float RangeFireDistance;

    public float enginePower = 10f;
    public AudioClip DestroyedSound;
    private float power;

    public weapons Weapon;
    /// <summary>
    /// Holds the Time.time after which the next shot is allowed. It starts at 0, so the first shot
    /// is immediate.
    /// </summary>
    private float FiringTimer;

    public List<Transform> Rockets;

    void Start()
    {
        // A child named ProgressBar_Army must exist. Either Start order gives the bar the same
        // maximum, because StartHealth sets both of its values.
        transform.Find("ProgressBar_Army").GetComponent<ProgressBar>().StartHealth(Health);
    }

    void Update()
    {
        if (Stop)
            return;

        if (GPManager.StartBattle && !GPManager.LevelCompleted && !GPManager.LevelLost)
        {
            CheckCarNear();

            if (Drive)
            {
                if (power < enginePower)
                {
                    // Speed grows 0.1 per frame, not per second. From 0 it reaches an enginePower
                    // of 10 after about 100 frames and may end slightly above it.
                    power += 0.1f;
                }

                transform.position += transform.forward * power * Time.deltaTime;
            }
        }
    }

    void CheckCarNear()
    {
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        RaycastHit hit;
        if (Physics.Raycast(transform.position, forward, out hit, FireDistance))
        {
            // && binds tighter than ||, so this matches an Enemy collider when this unit is not
            // Enemy, or a Player collider when it is not Player.
            if (hit.collider.tag == "Enemy" && transform.tag != "Enemy" ||
                hit.collider.tag == "Player" && transform.tag != "Player")
            {
                if (currentTarget == null)
                {
                    // Only Tank_6 and Tank_7 clones lock onto Attack colliders, only within 5
                    // units, and they target the collider's parent.
                    if (hit.collider.transform.name == "Attack")
                    {
                        if (transform.name == "Tank_6(Clone)" || transform.name == "Tank_7(Clone)")
                        {
                            if (hit.distance < 5)
                            {
                                currentTarget = hit.collider.transform.parent;
                                Drive = false;
                                GetComponent<AudioSource>().Stop();
                            }
                        }
                    }
                    else
                    {
                        if (hit.collider.transform.name != "Attack")
                        {
                            currentTarget = hit.collider.transform;
                            Drive = false;
                            GetComponent<AudioSource>().Stop();
                        }
                    }
                }
                else if (currentTarget != null)
                {
                    if (Weapon.weaponAix != null)
                    {
                        if (currentTarget.name == "Enemy_Gate" || currentTarget.name == "Player_Gate")
                            Weapon.weaponAix.localEulerAngles = new Vector3(0, 0, 0);
                    }

                    // The frame that locks a target does not shoot. Later frames shoot while the
                    // ray still hits a hostile.
                    Shooting();
                }
            }
            else
            {
                // Any other collider not tagged Pathes halts the unit. Driving resumes on a frame
                // when the ray hits nothing.
                if (hit.collider.tag != "Pathes")
                {
                    Drive = false;
                    GetComponent<AudioSource>().Stop();
                }
            }
        }
        else
        {
            if (RangeFireDistance > 0)
            {
                if (currentTarget == null)
                {
                    Drive = true;

                    if (!GetComponent<AudioSource>().isPlaying)
                    {
                        GetComponent<AudioSource>().Play();
                    }

                    if (Weapon.weaponAix != null)
                        Weapon.weaponAix.localEulerAngles = new Vector3(0, 0, 0);

                    // Each qualifying collider overwrites currentTarget, so the last one in the
                    // returned array wins.
                    Collider[] Aroundhits = Physics.OverlapSphere(transform.position, RangeFireDistance);
                    foreach (Collider aroundHit in Aroundhits)
                    {
                        if (!aroundHit)
                            continue;

                        if (aroundHit.tag == "Enemy" && transform.tag != "Enemy" ||
                            aroundHit.tag == "Player" && transform.tag != "Player")
                        {
                            if (aroundHit.transform.name == "Attack")
                            {
                                if (transform.name == "Tank_6(Clone)" || transform.name == "Tank_7(Clone)")
                                {
                                    currentTarget = aroundHit.transform.parent;
                                    Drive = false;
                                    GetComponent<AudioSource>().Stop();
                                    continue;
                                }
                            }
                            // Plane clones are never chosen here.
                            if (aroundHit.transform.name != "Attack" &&
                                aroundHit.transform.name != "Plane_1(Clone)" &&
                                aroundHit.transform.name != "Plane_2(Clone)")
                            {
                                currentTarget = aroundHit.transform;
                                Drive = false;
                                GetComponent<AudioSource>().Stop();
                            }
                        }
                    }
                }
                else if (currentTarget != null)
                {
                    // Gate targets are kept at any distance; other targets are dropped once they
                    // move beyond RangeFireDistance.
                    if (Vector3.Distance(transform.position, currentTarget.position) > RangeFireDistance &&
                        currentTarget.name != "Enemy_Gate" &&
                        currentTarget.name != "Player_Gate")
                    {
                        currentTarget = null;
                        Drive = true;

                        if (!GetComponent<AudioSource>().isPlaying)
                        {
                            GetComponent<AudioSource>().Play();
                        }

                        // Range-firing units need weaponAix assigned, since this branch and
                        // RotateToTheTarget use it directly.
                        Weapon.weaponAix.localEulerAngles = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        if (currentTarget.name == "Enemy_Gate" || currentTarget.name == "Player_Gate")
                            Weapon.weaponAix.localEulerAngles = new Vector3(0, 0, 0);
                        else
                            RotateToTheTarget();

                        // Parsed as (target present and closer than range) or gate. In this branch
                        // the distance is already at most the range, so the unit fires unless the
                        // distance exactly equals it.
                        if (currentTarget != null &&
                            Vector3.Distance(transform.position, currentTarget.position) < RangeFireDistance ||
                            (currentTarget.name == "Enemy_Gate" || currentTarget.name == "Player_Gate"))
                        {
                            Shooting();
                        }
                    }
                }
            }
            else
            {
                // With no sphere search and a clear ray, the unit resumes driving and engine
                // sound.
                Drive = true;
                if (!GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Play();
                }
            }
        }
    }
    void RotateToTheTarget()
    {
        Weapon.weaponAix.LookAt(currentTarget.position);

        // Only yaw is kept after LookAt, so the turret turns flat even when the target is higher
        // or lower.
        Weapon.weaponAix.localEulerAngles = new Vector3(0,
            Weapon.weaponAix.localEulerAngles.y, 0);
    }
    void Shooting()
    {
        // With firingRate 0.5, a shot at 3.0 sets the timer to 3.5, and the next shot happens on
        // the first frame after 3.5.
        if (Time.time > FiringTimer)
        {
            HideRockets();

            FiringTimer = Time.time + Weapon.firingRate;

            // The prefab must exist under Resources/Weapons with both a Rigidbody and a Bullets
            // component.
            Transform bullet = Instantiate(Resources.Load("Weapons/" + Weapon.weaponName, typeof(Transform)), Weapon.fringPointer.position, Weapon.fringPointer.rotation) as Transform;
            bullet.GetComponent<Rigidbody>().AddForce(Weapon.fringPointer.forward * Weapon.firingPower);
            // The bullet uses this tag to ignore units on the shooter's own side.
            bullet.GetComponent<Bullets>().ShooteTag = transform.tag;

            // Homing is skipped for gates. Homing bullets live 3 seconds; the value is set before
            // Bullets.Start reads it.
            if (Weapon.FollowTarget && currentTarget.name != "Enemy_Gate" && currentTarget.name != "Player_Gate")
            {
                bullet.GetComponent<Bullets>().Target = currentTarget;
                bullet.GetComponent<Bullets>().DestroyedTime = 3f;
            }

            bullet.GetComponent<Bullets>().Damage = Weapon.damage;
            bullet.GetComponent<Bullets>().DamageRange = Weapon.damageRange;

            if (Weapon.ShootEffect != null)
            {
                Instantiate(Weapon.ShootEffect, Weapon.fringPointer.position,
                    Weapon.fringPointer.rotation);
            }
        }
    }

    void HideRockets()
    {
        // With three active rockets, each shot hides the first still-active one. The fourth shot
        // finds all three hidden, shows them again, then hides the first, so the rockets cycle.
        if (Rockets.Count > 0)
        {
            bool allHidden = true;
            for (int i = 0; i < Rockets.Count; i++)
            {
                if (Rockets[i].gameObject.activeSelf)
                {
                    allHidden = false;
                }
            }
            if (allHidden)
            {
                for (int i = 0; i < Rockets.Count; i++)
                {
                    Rockets[i].gameObject.SetActive(true);
                }
            }
            for (int i = 0; i < Rockets.Count; i++)
            {
                if (Rockets[i].gameObject.activeSelf)
                {
                    Rockets[i].gameObject.SetActive(false);
                    break;
                }
            }
        }
    }

    void Damage(int damage)
    {
        // A unit already at zero is only waiting for its deferred Destroy, so it dies once.
        if (Health <= 0)
            return;
        Health = Health - damage;

        // The bar gets the same damage, so its own Health tracks this one.
        transform.Find("ProgressBar_Army").GetComponent<ProgressBar>().GetDamaged(damage);
        if (Health <= 0)
        {
            Instantiate(Resources.Load("Effects/TankDestroied", typeof(Transform)),
                transform.position, transform.rotation);

            // Destroy is deferred to the end of the frame, so the count is updated while the unit
            // still exists.
            DecreaseArmyCount();
            Destroy(gameObject);
        }
    }

    void DecreaseArmyCount()
    {
        // Only Player-tagged units are reported to ArmyManager, by their object name.
        if (transform.tag == "Player")
        {
            ArmyManager.instance.DestroyedFighter(transform.name);
        }
    }

}
