/*
 * A projectile that, once spawned and set up by its shooter, can steer toward Target. On its first
 * trigger contact with something it does not ignore, it either damages the one collider it touched
 * or everything inside DamageRange, then spawns Effect and removes itself. Damage goes out by
 * SendMessage, so any component with a Damage(int) method on the hit object receives it.
 */
using UnityEngine;

public class Bullets : MonoBehaviour
{
    public Transform Effect;

    [HideInInspector]
    public Transform Target;
    [HideInInspector]
    public string ShooteTag;
    [HideInInspector]
    public int Damage;
    [HideInInspector]
    public float DamageRange;
    [HideInInspector]
    public bool NoiseCamera;

    Rigidbody rigidbody;

    /// <summary>
    /// Start reads this only once. A spawner that sets it right after Instantiate, as
    /// VehiclesController does with 3, still changes the lifetime.
    /// </summary>
    public float DestroyedTime = 2;
    private float RotationSpeed = 5;
    private float MovementSpeed = 10;

    // Use this for initialization
    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        Destroy(gameObject, DestroyedTime);
    }

    // Update is called once per frame
    void Update()
    {
        if(Target != null)
        {
            var lookPos = Target.position - transform.position;
            var rotation = Quaternion.LookRotation(lookPos, Vector3.up);
            // Each frame the bullet turns deltaTime*5 of the remaining angle, about 0.08 at 60
            // fps. Velocity is then overwritten to 10 along the new facing, which replaces any
            // launch force.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * RotationSpeed);
            rigidbody.velocity = transform.forward * MovementSpeed;

        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != ShooteTag && other.tag != "Bullet" && other.name != "Attack")
        {
            if (Effect != null)
            {
                Instantiate(Effect, transform.position,
                 Quaternion.FromToRotation(Vector3.up, transform.up));
            }

            // A DamageRange of zero means a direct hit on only this collider; any other value
            // explodes.
            if (DamageRange == 0)
            {
                other.transform.SendMessage("Damage", Damage, SendMessageOptions.DontRequireReceiver);

                Destroy(gameObject);
            }
            else
            {
                Explosion();
            }
        }
    }

    void Explosion()
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, DamageRange);
        foreach (Collider hit in hits)
        {
            if (!hit)
                continue;

            if (hit.tag != ShooteTag)
            {
                hit.transform.SendMessage("Damage", Damage, SendMessageOptions.DontRequireReceiver);
            }
        }


        if (Effect != null)
        {
            Instantiate(Effect, transform.position,
            Quaternion.FromToRotation(Vector3.up, transform.up));
        }

        Destroy(gameObject);

        GPManager.instance.PlaneTarget.GetComponent<Renderer>().enabled = false;

        if(NoiseCamera)
        {
            CameraNoise.instance.StartNoising();

        }
    }

  
}
