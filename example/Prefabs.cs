// Builds the Resources prefabs: Army/<fighter> for the fifteen fighters, Army/FPlane_1, Weapons/<weapon>, Effects/TankDestroied.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds template objects in code and registers each with Host under a path such as
    /// "Army/Tank_1", "Weapons/Shell" or "Effects/TankDestroied". The controller each fighter gets
    /// depends only on its name prefix.
    /// </summary>
    static class Prefabs
    {
        /// <summary>One fighter's plain values: health, engine power, search range, seconds between shots, damage, area.</summary>
        struct Stat
        {
            public string Name;
            public int Health;
            /// <summary>
            /// Power is 0 for the cannons, and Range is 0 for the planes, which find targets
            /// through their Attack trigger instead.
            /// </summary>
            public float Power, Range, Rate;
            public int Damage;
            public float Area;

            /// <summary>
            /// area defaults to 0. Only the cannon rows give it, and it becomes their damageRange.
            /// </summary>
            public Stat(string name, int health, float power, float range, float rate, int damage, float area = 0)
            {
                Name = name;
                Health = health;
                Power = power;
                Range = range;
                Rate = rate;
                Damage = damage;
                Area = area;
            }
        }

        // In the unlock order of GPManager.Active_Army_Button; ArmyManager.fighter[] and its rows follow it.
        static readonly Stat[] Stats =
        {
            new Stat("Tank_1", 20, 3, 5, 1, 3),
            new Stat("Car_1", 14, 4, 5, 0.8f, 2),
            new Stat("Tank_2", 24, 3, 5, 1, 3),
            new Stat("Car_2", 16, 4, 5, 0.8f, 3),
            new Stat("Tank_3", 26, 3, 5.5f, 1, 4),
            new Stat("Cannon_2", 18, 0, 8, 1.5f, 4, 1.5f),
            new Stat("Car_3", 18, 4, 5.5f, 0.8f, 3),
            new Stat("Tank_4", 28, 3, 6, 1, 4),
            new Stat("Cannon_3", 20, 0, 8, 1.5f, 5, 1.5f),
            new Stat("Tank_5", 30, 3, 6, 1, 5),
            new Stat("Cannon_1", 16, 0, 7, 1.5f, 3, 1.5f),
            new Stat("Tank_6", 30, 3, 6, 1, 5),
            new Stat("Plane_1", 16, 3, 0, 1, 4),
            new Stat("Tank_7", 30, 3, 6, 0.9f, 5),
            new Stat("Plane_2", 20, 3, 0, 1, 5),
        };

        /// <summary>
        /// Holds the names in Stats order. WarScene builds its roster from this array, so index i
        /// there is row i here, and indices 0 and 1 (Tank_1, Car_1) are the free fighters.
        /// </summary>
        public static readonly string[] Fighters = new string[Stats.Length];

        /// <summary>
        /// Stats is declared above Fighters, so its initializer has already run when new
        /// string[Stats.Length] is evaluated. This constructor then copies the fifteen names in
        /// order.
        /// </summary>
        static Prefabs()
        {
            for (int i = 0; i < Stats.Length; i++)
            {
                Fighters[i] = Stats[i].Name;
            }
        }

        /// <summary>The explosion effect, also used by the gates and the air-strike missile.</summary>
        public static Transform Effect;

        public static void Register()
        {
            // The effect is built first because the Missile weapon below and the gates built later
            // by WarScene both refer to it.
            GameObject fx = Ui.Obj("TankDestroied");
            fx.AddComponent<ParticleSystem>();
            fx.AddComponent<ParticleSystemRenderer>().mesh = Ui.Quad();
            fx.AddComponent<Light>();
            fx.AddComponent<WFX_AutoDestructShuriken>();
            fx.AddComponent<WFX_LightFlicker>();
            fx.AddComponent<WFX_ParticleMeshBillboard>();
            // Effect keeps this one registered object's transform. Every later reference points to
            // that same instance.
            Effect = fx.transform;
            Host.AddResource("Effects/TankDestroied", fx);

            // Shell and Rocket carry no explosion effect; only Missile does.
            Weapon("Shell", null);
            Weapon("Rocket", null);
            Weapon("Missile", Effect);

            // Each Stat row becomes one prefab at "Army/" + Name, giving fifteen entries.
            foreach (Stat s in Stats)
            {
                Host.AddResource("Army/" + s.Name, Fighter(s));
            }

            // FPlane_1 is not in Stats, so its values are fixed here. WarScene's strike button
            // selects it by this name.
            GameObject plane = Ui.Obj("FPlane_1");
            Transform model = Ui.Obj("Model", plane.transform).transform;
            FighterPlanesController fp = plane.AddComponent<FighterPlanesController>();
            fp.Health = 10;
            fp.enginePower = 10;
            fp.Model = model;
            // The two firing pointers mirror each other at x -0.8 and 0.8, both 0.6 forward on the
            // model.
            fp.Weapon = new FighterPlanesController.weapons
            {
                weaponName = "Missile",
                fringPointerL = Ui.Obj("PointerL", model, -0.8f, 0, 0.6f).transform,
                fringPointerR = Ui.Obj("PointerR", model, 0.8f, 0, 0.6f).transform,
                firingPower = 1000,
                damage = 6,
                damageRange = 2.5f,
            };
            Host.AddResource("Army/FPlane_1", plane);
        }

        static void Weapon(string name, Transform effect)
        {
            GameObject go = Ui.Obj(name);
            go.tag = "Bullet";
            go.AddComponent<Bullets>().Effect = effect;
            // Without gravity the projectile keeps its launch direction. The trigger sphere of
            // radius 0.2 reports hits as trigger events rather than physical collisions.
            go.AddComponent<Rigidbody>().useGravity = false;
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.radius = 0.2f;
            c.isTrigger = true;
            Host.AddResource("Weapons/" + name, go);
        }

        static GameObject Fighter(Stat s)
        {
            GameObject go = Ui.Obj(s.Name);
            // Small, so a unit on a tile does not hide the tile from the battle camera's click ray.
            go.AddComponent<SphereCollider>().radius = 0.35f;
            // The health bar sits one unit above the fighter, with its ValueBar scaled to 1 × 0.1
            // × 0.1.
            GameObject bar = Ui.Obj("ProgressBar_Army", go.transform, 0, 1, 0);
            bar.AddComponent<ProgressBar>();
            Ui.Obj("ValueBar", bar.transform).transform.localScale = new Vector3(1, 0.1f, 0.1f);

            // Names starting with "Plane" get a PlanesController and "Cannon" a CannonController.
            // All the others (the Tank_ and Car_ rows) fall through to a VehiclesController with
            // an engine sound.
            if (s.Name.StartsWith("Plane"))
            {
                Transform model = Ui.Obj("Model", go.transform).transform;
                // The plane's sight: a trigger reaching down to the ground units (not up to the plane's own
                // collider), seen by its CheckCollision_Plane.
                GameObject attack = Ui.Obj("Attack", go.transform, 0, -2.5f, 0);
                BoxCollider sight = attack.AddComponent<BoxCollider>();
                // Centred 2.5 below the plane, the 6 × 4 × 2 box spans local y from -4.5 to -0.5.
                sight.size = new Vector3(6, 4, 2);
                sight.isTrigger = true;
                attack.AddComponent<CheckCollision_Plane>();
                PlanesController pc = go.AddComponent<PlanesController>();
                pc.Health = s.Health;
                pc.enginePower = s.Power;
                pc.Model = model;
                pc.PointerL = Ui.Obj("PointerL", model, -0.8f, 0, 0.6f).transform;
                pc.PointerR = Ui.Obj("PointerR", model, 0.8f, 0, 0.6f).transform;
                // Planes fire only from the right pointer. Rate sets the seconds between missiles
                // and Damage the damage per hit.
                pc.Weapon = new PlanesController.weapons { weaponName = "Missile", fringPointer = pc.PointerR, firingRate = s.Rate, firingPower = 1000, damage = s.Damage };
                return go;
            }

            Transform turret = Ui.Obj("Turret", go.transform).transform;
            Transform fire = Ui.Obj("FirePoint", turret, 0, 0, 0.6f).transform;
            if (s.Name.StartsWith("Cannon"))
            {
                CannonController cc = go.AddComponent<CannonController>();
                cc.Health = s.Health;
                // Both distances take the row's Range, for example 8 for Cannon_2. damageRange
                // comes from Area.
                cc.FireDistance = s.Range;
                cc.RangeFireDistance = s.Range;
                cc.Weapon = new CannonController.weapons
                {
                    weaponName = "Rocket", fringPointer = fire, weaponAix = turret, firingRate = s.Rate,
                    firingPower = 1000, damage = s.Damage, damageRange = s.Area, missleMass = 2,
                };
                return go;
            }

            AudioSource engine = go.AddComponent<AudioSource>();
            // A one-second clip (1000 samples at 1000 Hz), looped.
            engine.clip = Ui.Clip("Engine", 1);
            engine.loop = true;
            VehiclesController vc = go.AddComponent<VehiclesController>();
            vc.Health = s.Health;
            vc.enginePower = s.Power;
            // FireDistance is 6 for every vehicle, while RangeFireDistance comes from the row (5
            // to 6).
            vc.FireDistance = 6;
            vc.RangeFireDistance = s.Range;
            bool car = s.Name.StartsWith("Car");
            vc.Weapon = new VehiclesController.weapons
            {
                weaponName = car ? "Rocket" : "Shell",
                // Tank_6 and Tank_7 shoot planes down with homing shells.
                FollowTarget = s.Name == "Tank_6" || s.Name == "Tank_7",
                fringPointer = fire, weaponAix = turret, firingRate = s.Rate, firingPower = 1000, damage = s.Damage,
            };
            vc.Rockets = new List<Transform>();
            // Only cars get rockets. i = 1 and 2 give turret x offsets 0.3 × 1 − 0.45 = −0.15 and
            // 0.3 × 2 − 0.45 = 0.15.
            for (int i = 1; car && i <= 2; i++)
            {
                vc.Rockets.Add(Ui.Obj("Rocket_" + i, turret, 0.3f * i - 0.45f, 0.2f, 0).transform);
            }
            return go;
        }
    }
}
