/*
 * Moves a combat plane forward and stops it to fight when its trigger child reports a hostile
 * object. CheckCollision_Plane sets objectHit, and clears it together with currentTarget on exit.
 * Each active frame, TheCollisionObject reads objectHit and either locks a target, turns the model
 * and fires, or resumes flying. Speed ramps up while flying. Every call to Shooting shares
 * FiringTimer, so firingRate caps the shot rate. Projectiles aimed at units carry a homing Target.
 */
using UnityEngine;

public class PlanesController : MonoBehaviour
{
    public bool Stop = false;
    public int Health = 10;

    public float enginePower = 10f;
    public Transform currentTarget;

    public Transform Model;
    public AudioClip DestroyedSound;

    [System.Serializable]
    public struct weapons
    {
        public string weaponName;
        public Transform fringPointer;
        public float firingRate;
        public float firingPower;
        public int damage;
        public float damageRange;
        public Transform ShootEffect;
    }
    public weapons Weapon;
    /// <summary>
    /// False while engaged. It is cleared when a target is locked, and set again whenever objectHit
    /// is gone or friendly.
    /// </summary>
    bool Drive = true;
    /// <summary>
    /// Current speed. It starts from zero only when the object is created, not after each stop.
    /// </summary>
    float power;
    public Transform PointerR;
    public Transform PointerL;
    [HideInInspector]
    public bool CollisionWithThing;
    [HideInInspector]
    public Transform objectHit;
    /// <summary>
    /// Model pose at start. Its x and z angles are restored whenever the model is turned.
    /// </summary>
    Vector3 StartingRotation;
    float FiringTimer;

    void Start()
    {
        transform.Find("ProgressBar_Army").GetComponent<ProgressBar>().StartHealth(Health);
        StartingRotation = Model.localEulerAngles;

        // With two pointers, the heading picks the one used for projectiles: facing yaw 90 picks
        // the left one. eulerAngles reports 0 to 360, so a plane facing -90 reads 270 and picks
        // the right one.
        if(PointerR != null && PointerL != null){
            if(Mathf.Approximately(transform.eulerAngles.y, 90)){
                Weapon.fringPointer = PointerL;
            }else{
                Weapon.fringPointer = PointerR;
            }
        }
    }

    void Update()
    {
        if (!Stop && GPManager.StartBattle && !GPManager.LevelCompleted && !GPManager.LevelLost)
        {
            TheCollisionObject();

            if (Drive)
            {
                if (power < enginePower)
                {
                    // Adds 0.1 per frame, not per second. An enginePower of 10 is reached after
                    // 100 frames and may be overshot by less than 0.1.
                    power += 0.1f;
                }

                transform.position += transform.forward * power * Time.deltaTime;
            }
        }
    }

    void TheCollisionObject()
    {
        if (objectHit != null)
        {
            if ((objectHit.tag == "Enemy" && transform.tag != "Enemy") || (objectHit.tag == "Player" && transform.tag != "Player"))
            {
                if (currentTarget == null)
                {
                    // A hit on a unit's Attack child targets the unit itself.
                    if (objectHit.name == "Attack")
                    {
                        currentTarget = objectHit.parent;
                    }
                    else {
                        currentTarget = objectHit;
                    }
                    Drive = false;
                }
                else {

                    // Gates are shot at with the model facing straight ahead.
                    if (currentTarget.name == "Enemy_Gate" || currentTarget.name == "Player_Gate")
                    {
                        Model.localEulerAngles = new Vector3(StartingRotation.x, 0, StartingRotation.z);

                    }
                    else {
                        RotateToTheTarget();
                    }

                    // Shooting needs currentTarget to be set. The trigger exit clears both fields
                    // together.
                    Shooting();
                }
            }
            else {
                Model.localEulerAngles = new Vector3(StartingRotation.x, 0, StartingRotation.z);
                Drive = true;
            }
        }
        else {
            Model.localEulerAngles = new Vector3(StartingRotation.x, 0, StartingRotation.z);
            Drive = true;
        }
    }

    void RotateToTheTarget()
    {
        // Keeps only the yaw from LookAt, so the model does not tilt.
        Model.LookAt(currentTarget.position);
        Model.localEulerAngles = new Vector3(StartingRotation.x, Model.localEulerAngles.y, StartingRotation.z);
    }

    void Shooting()
    {
        if (Time.time > FiringTimer)
        {
            FiringTimer = Time.time + Weapon.firingRate;

            Transform missle = Instantiate(Resources.Load("Weapons/" + Weapon.weaponName, typeof(Transform)), Weapon.fringPointer.position, Weapon.fringPointer.rotation) as Transform;
            if (currentTarget.name == "Enemy_Gate" || currentTarget.name == "Player_Gate")
            {
                // Gate shots fly straight along the projectile's forward direction, with no homing
                // target.
                missle.GetComponent<Rigidbody>().AddForce(missle.forward * Weapon.firingPower);
            }
            else {
                Vector3 direction = (currentTarget.position - missle.position).normalized;
                missle.GetComponent<Rigidbody>().AddForce(direction * Weapon.firingPower);
                missle.GetComponent<Bullets>().Target = currentTarget;
                // Unit shots home on the target and get a three-second lifetime.
                missle.GetComponent<Bullets>().DestroyedTime = 3f;
            }
            missle.GetComponent<Bullets>().ShooteTag = transform.tag;
            missle.GetComponent<Bullets>().Damage = Weapon.damage;
            missle.GetComponent<Bullets>().DamageRange = Weapon.damageRange;
            
            if (Weapon.ShootEffect != null)
            {

                // With two pointers the muzzle flash shows at both, although only one projectile
                // is spawned.
                if(PointerR != null && PointerL != null){
                    Instantiate(Weapon.ShootEffect, PointerL.position, Weapon.fringPointer.rotation);
                    Instantiate(Weapon.ShootEffect, PointerR.position, Weapon.fringPointer.rotation);
                }else{
                    Instantiate(Weapon.ShootEffect, Weapon.fringPointer.position, Weapon.fringPointer.rotation);
                }

            }
        }
    }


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
        // Only player planes are reported, by object name.
        if (transform.tag == "Player")
        {
            ArmyManager.instance.DestroyedFighter(transform.name);

        }
    }
}
