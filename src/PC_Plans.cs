/*
 * Runs the computer side of a level. PCFightersPlanes fills the Levels table with unit counts
 * scaled by level number. StartLevel then turns the current level's row into ListOfCounts and
 * resets the spawn timers. During an active battle, Update spawns one randomly chosen enemy unit
 * at a random spawn point every CreatingTime seconds, and launches a fighter plane on a slower,
 * random timer. Spawning stops once every count in ListOfCounts is used up. From level 30,
 * StartLevel also schedules DestroyAllPlayers to be activated after a random delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class PC_Plans : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last object to wake becomes the shared instance.
    /// </summary>
    public static PC_Plans instance;
    /// <summary>
    /// Postions holds the spawn points. Postions_fireLine needs a child at every index Postions
    /// has, because both are read with the same index.
    /// </summary>
    public Transform Postions, Postions_fireLine;
    public Transform EnemiesContainer, PlaneTarget;
    public GameObject DestroyAllPlayers;
    [System.Serializable]
    public struct LevelsPlans {
        public string Name;
        public float CreatingTime;
        public int Tank1, Car1;
        public int Tank2, Car2;
        public int Tank3, Cannon2, Car3;
        public int Tank4, Cannon3;
        public int Tank5, Cannon1;
        public int Tank6, Plane1;
        public int Tank7, Plane2;
    }
    public List<LevelsPlans> Levels = new List<LevelsPlans>();

    [HideInInspector]
    public List<ObjectDetails> ListOfCounts = new List<ObjectDetails>();
    [System.Serializable]
    public struct ObjectDetails {
        public string ObjectName;
        public int ObjectCount;
    }

    /// <summary>
    /// Index of the last spawn point used, or of a point found occupied by a cannon. The next pick
    /// avoids it.
    /// </summary>
    int oldRandom;
    float invoke, timer;
    float invoke_shelling, timer_shelling;

    private void Awake()
    {
        instance = this;
    }

    public void PrapierPcPlanesForOfflilneBattle()
    {
        // Level 0 leaves the table as it was set in the Inspector.
        if (GPManager.LevelNum > 0)
        {
            PCFightersPlanes(GPManager.LevelNum);
        }
    }

    /// <summary>
    /// Returns MaxArmyCount divided by a divisor that starts at 2 and gains one at each level step.
    /// Level 5 gives 3 and level 10 gives 5. Above level 10 the base drops to 0, so level 11 gives
    /// 3, and level 20 gives 6 because the 12-to-19 step no longer applies.
    /// </summary>
    private int NumberToCreate(int lvl)
    {
        int x = 2;
        if (lvl > 10)
            x = 0;

        if (lvl >= 4)
            x++;

        if (lvl >= 7)
            x++;

        if (lvl >= 10)
            x++;

        if (lvl >= 12 && lvl < 20)
            x++;

        if (lvl >= 15)
            x++;

        if (lvl >= 17)
            x++;

        if (lvl >= 20)
            x++;

        if (lvl >= 22)
            x++;

        if (lvl >= 25)
            x++;

        if (lvl >= 28)
            x++;

        if (lvl >= 30)
            x++;

        if (lvl >= 35)
            x++;

        if (lvl >= 40)
            x++;

        // Integer division truncates the result. With MaxArmyCount 30 and x = 4 the result is 7,
        // not 8.
        return ArmyManager.MaxArmyCount / x;
    }

    public void PCFightersPlanes(int level)
    {
        // Integer Random.Range excludes its upper bound. So Num is the quotient plus 5 to 14, and
        // each later Random.Range(Num2, Num) gives Num - 3 to Num - 1.
        int Num = NumberToCreate(level) + Random.Range(5, 15);
        int Num2 = Num - 3;

        // Row 0 is skipped and keeps its Inspector values. Every other row gets the same pattern
        // of counts with fresh random draws.
        for (int i = 1; i < Levels.Count; i++)
        {

            // Rows are structs, so this copy is edited and then written back at the end of the
            // loop.
            LevelsPlans obj = Levels[i];

            obj.Name = "Level " + i;
            // The spawn interval shrinks by 0.02 per row: row 10 gets 2.3 - 0.2 = 2.1 seconds.
            obj.CreatingTime = 2.3f - (i * 0.02f);

            if (level >= 30)
                obj.CreatingTime = 1.5f;

            // From level 10 the two basic units are fixed at 5 each.
            if (level < 10)
            {
                obj.Tank1 = Num;
                obj.Car1 = Num;
            }
            else
            {
                obj.Tank1 = 5;
                obj.Car1 = 5;
            }

            // Each unit type joins at the same level thresholds that raise the divisor in
            // NumberToCreate. A threshold not yet reached leaves its field at the row's previous
            // value.
            if (level >= 4)
                obj.Tank2 = Random.Range(Num2, Num);

            if (level >= 7)
                obj.Car2 = Random.Range(Num2, Num);

            if (level >= 10)
                obj.Tank3 = Random.Range(Num2, Num);

            if (level >= 12 && level < 20)
                obj.Cannon2 = Random.Range(Num2, Num);

            if (level >= 15)
                obj.Car3 = Random.Range(Num2, Num);

            if (level >= 17)
                obj.Tank4 = Random.Range(Num2, Num);

            if (level >= 20)
                obj.Cannon3 = Random.Range(Num2, Num);

            if (level >= 22)
                obj.Tank5 = Random.Range(Num2, Num);

            if (level >= 25)
                obj.Cannon1 = Random.Range(Num2, Num);

            if (level >= 28)
                obj.Tank6 = Random.Range(Num2, Num);

            if (level >= 30)
                obj.Plane1 = Random.Range(Num2, Num);

            if (level >= 35)
                obj.Tank7 = Random.Range(Num2, Num);

            if (level >= 40)
                obj.Plane2 = Random.Range(Num2, Num);

            Levels[i] = obj;
        }
    }

    void AddWeaponToTheList(string name, int count)
    {
        // Zero or negative counts are left out, so ListOfCounts only holds types that can still be
        // spawned.
        if (count > 0)
        {
            ObjectDetails obj = new ObjectDetails();
            obj.ObjectName = name;
            obj.ObjectCount = count;
            ListOfCounts.Add(obj);
        }
    }

    public void StartLevel(int level)
    {
        // Timers are read from the row for level. The counts below use the row for
        // GPManager.LevelNum.
        invoke = Levels[level].CreatingTime;
        timer = Time.time + invoke;

        // Planes come five times less often than units: a 2.1-second interval gives the first
        // plane after 10.5 seconds.
        invoke_shelling = Levels[level].CreatingTime * 5;
        timer_shelling = Time.time + invoke_shelling;

        // A fresh list drops anything left over from an earlier level.
        ListOfCounts = new List<ObjectDetails>();

        AddWeaponToTheList("Tank_1", Levels[GPManager.LevelNum].Tank1);
        AddWeaponToTheList("Tank_2", Levels[GPManager.LevelNum].Tank2);
        AddWeaponToTheList("Tank_3", Levels[GPManager.LevelNum].Tank3);
        AddWeaponToTheList("Tank_4", Levels[GPManager.LevelNum].Tank4);
        AddWeaponToTheList("Tank_5", Levels[GPManager.LevelNum].Tank5);
        AddWeaponToTheList("Tank_6", Levels[GPManager.LevelNum].Tank6);
        AddWeaponToTheList("Tank_7", Levels[GPManager.LevelNum].Tank7);

        AddWeaponToTheList("Car_1", Levels[GPManager.LevelNum].Car1);
        AddWeaponToTheList("Car_2", Levels[GPManager.LevelNum].Car2);
        AddWeaponToTheList("Car_3", Levels[GPManager.LevelNum].Car3);

        AddWeaponToTheList("Cannon_1", Levels[GPManager.LevelNum].Cannon1);
        AddWeaponToTheList("Cannon_2", Levels[GPManager.LevelNum].Cannon2);
        AddWeaponToTheList("Cannon_3", Levels[GPManager.LevelNum].Cannon3);

        AddWeaponToTheList("Plane_1", Levels[GPManager.LevelNum].Plane1);
        AddWeaponToTheList("Plane_2", Levels[GPManager.LevelNum].Plane2);

        if (level >= 30)
        {
            // Integer Random.Range excludes the top value, so level 30 gives maxDelay 50 and a
            // delay of 30 to 49 seconds.
            int maxDelay = 80 - GPManager.LevelNum;
            Invoke("Destroy_All_Player_Army", Random.Range(maxDelay - 20, maxDelay));
        }

    }

    void Destroy_All_Player_Army()
    {
        DestroyAllPlayers.SetActive(true);
    }




    private void Update()
    {
        // An empty ListOfCounts ends both unit spawning and plane launches for the level.
        if (GPManager.StartBattle && !GPManager.LevelCompleted && !GPManager.LevelLost && ListOfCounts.Count > 0)
        {
            if (Time.time > timer_shelling)
            {
                // After the first plane, the gap is drawn between 5 seconds and the full shelling
                // interval.
                timer_shelling = Time.time + Random.Range(5, invoke_shelling);
                UseFighterPlane();
            }

            if (Time.time > timer) {
                // The unit is chosen first so that the point check below can treat cannons
                // differently.
                string unitToSpawn = ChoseOneToCreate();
                timer = Time.time + invoke;
                int r = Random.Range(0, Postions.childCount);

                //Scan objects before targeting the point
                for (int i = 0; i < EnemiesContainer.childCount; i++)
                {
                    // A point counts as taken when an enemy stands exactly at its x and z at
                    // height 0.75, which is the height Create gives ground units. Only a cannon
                    // marks such a point as one to avoid.
                    Vector3 spawnPoint = new Vector3(Postions.GetChild(r).position.x, 0.75f, Postions.GetChild(r).position.z);
                    if (EnemiesContainer.GetChild(i).position == spawnPoint)
                    {
                        if (unitToSpawn == "Cannon_1" || unitToSpawn == "Cannon_2" || unitToSpawn == "Cannon_3")
                        {
                            oldRandom = r;
                        }
                    }
                }

                int rerollsLeft = 5;
                // Rerolls up to six times to avoid the last used or blocked point. If every reroll
                // fails, r is still that point and nothing is spawned.
                while (r == oldRandom && rerollsLeft > -1)
                {
                    r = Random.Range(0, Postions.childCount);
                    rerollsLeft--;
                    for (int i = 0; i < EnemiesContainer.childCount; i++)
                    {
                        Vector3 spawnPoint = new Vector3(Postions.GetChild(r).position.x, 0.75f, Postions.GetChild(r).position.z);
                        if (EnemiesContainer.GetChild(i).position == spawnPoint)
                        {
                            if (unitToSpawn == "Cannon_1" || unitToSpawn == "Cannon_2" || unitToSpawn == "Cannon_3")
                            {
                                oldRandom = r;
                            }
                        }
                    }
                }

                // Spawning at r also lights the fire-line marker with the same index.
                if (r != oldRandom)
                {
                    oldRandom = r;

                    Create(unitToSpawn, Postions.GetChild(r).position);
                    Postions_fireLine.GetChild(r).GetComponent<Renderer>().enabled = true;
                }
            }
        }
    }

    private string ChoseOneToCreate()
    {
        // The type is picked uniformly among the remaining entries, not weighted by its count.
        int R = Random.Range(0, ListOfCounts.Count);
        string itemName = ListOfCounts[R].ObjectName;
        ObjectDetails a = ListOfCounts[R];
        a.ObjectCount--;
        // A count of 1 drops to 0 and its entry is removed. Otherwise the changed struct copy must
        // be written back.
        if (a.ObjectCount <= 0)
        {
            ListOfCounts.RemoveAt(R);
        }
        else {
            ListOfCounts[R] = a;
        }

        return itemName;
    }

    private void Create(string name, Vector3 pos)
    {
        Transform item = Instantiate(Resources.Load("Army/" + name, typeof(Transform)), pos, Quaternion.identity) as Transform;
        if (name == "Plane_1" || name == "Plane_2")
        {
            item.position = new Vector3(item.position.x, 5f, item.position.z);
            // Planes also tag their Attack child, which PlanesController resolves to the parent
            // unit when it meets it.
            item.Find("Attack").tag = "Enemy";
        }
        else
        {
            item.position = new Vector3(item.position.x, 0.75f, item.position.z);
        }

        item.tag = "Enemy";
        item.parent = EnemiesContainer;
        // Yaw -90 faces enemy units toward negative x.
        item.eulerAngles = new Vector3(0, -90, 0);
    }

    private void UseFighterPlane()
    {
        // Aims at the position of a random player unit.
        if (ArmyManager.instance.Player_Container.childCount > 0)
        {
            int i = Random.Range(0, ArmyManager.instance.Player_Container.childCount);
            PlaneTarget.position = ArmyManager.instance.Player_Container.GetChild(i).position;
        }

        // With no player units, or with a target left of x = -7, a random point in the field is
        // used instead. The integer x range gives -7 to 44.
        if(ArmyManager.instance.Player_Container.childCount == 0 || PlaneTarget.position.x < -7)
        {
            float x = Random.Range(-7, 45);
            float z = Random.Range(-8.5f, 10.5f);
            PlaneTarget.position = new Vector3(x, 0.1f, z);
        }

        Transform fighterPlane = Instantiate(Resources.Load("Army/FPlane_1", typeof(Transform)), transform.position, Quaternion.identity) as Transform;
        // StartMoving then moves the plane to its starting edge, using PlaneTarget's z.
        fighterPlane.position = new Vector3(0, 15, 0);
        fighterPlane.tag = "Enemy";
        fighterPlane.parent = ArmyManager.instance.Enemy_Container;
        fighterPlane.GetComponent<FighterPlanesController>().currentTarget = PlaneTarget;
        fighterPlane.GetComponent<FighterPlanesController>().StartMoving();
    }

}
