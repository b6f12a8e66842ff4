/*
 * Checks game rules by calling the game's components directly on the map: level-50 wins, enemy
 * spawn plans, gate health, bullet damage, unit targeting and tile placement. Spawn and Shoot load
 * prefabs from Resources and set the tags that mark each side. The tests then let simulated time
 * pass with "wait" commands and read health, targets and container contents.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Instantiates an Army prefab at a position facing the given yaw, and tags both the body and
    /// its Attack child, when there is one, with the side.
    /// </summary>
    static T Spawn<T>(string fighter, float x, float y, float z, string tag, float yaw) where T : Component
    {
        Transform t = Object.Instantiate(Resources.Load("Army/" + fighter, typeof(Transform)), new Vector3(x, y, z), Quaternion.identity) as Transform;
        t.tag = tag;
        t.eulerAngles = new Vector3(0, yaw, 0);
        Transform attack = t.Find("Attack");
        if (attack != null)
        {
            attack.tag = tag;
        }
        return t.GetComponent<T>();
    }

    /// <summary>
    /// Loads a Weapons prefab at a point with its shooter tag, damage and area range set; the
    /// bullet test uses range 0 for a single hit.
    /// </summary>
    static Bullets Shoot(string weapon, Vector3 at, string shooter, int damage, float range)
    {
        Bullets b = (Object.Instantiate(Resources.Load("Weapons/" + weapon, typeof(Transform)), at, Quaternion.identity) as Transform).GetComponent<Bullets>();
        b.ShooteTag = shooter;
        b.Damage = damage;
        b.DamageRange = range;
        return b;
    }

    [Fact]
    public void WinningLevelFiftyKeepsFiftyAndShowsTheFinishedScreenWithCoinsOnlyTheFirstTime()
    {
        Play.Map(50);
        GPManager.instance.SaveGame("win");
        Assert.Equal(50, GPManager.LevelNum);
        Assert.Equal(50, PlayerPrefs.GetInt("LevelNum"));
        Assert.True(Play.Shown("Window_WinningScreen") && Play.Obj("Canvas/Window_WinningScreen/Coins_Message").activeSelf);
        Play.Do("press Back_TO_Map_After_Game_End");
        Assert.True(Play.Shown("Window_Map") && !Play.Shown("Window_WinningScreen"));
        // A second win at the same level shows the finished screen again, but without the coins
        // message.
        GPManager.instance.SaveGame("win");
        Assert.True(Play.Shown("Window_WinningScreen") && !Play.Obj("Canvas/Window_WinningScreen/Coins_Message").activeSelf);
    }

    [Fact]
    public void EnemyPlansGrowWithTheLevelAndSpawnOnlyWhatIsLeft()
    {
        Play.Map(0);
        PC_Plans pc = PC_Plans.instance;
        // At level 4, Levels[1] is expected to hold 15 to 24 Tank1, as many Car1, one to three
        // fewer Tank2 and no Car2. Creating time falls from 2.28 at index 1 to 1.9 at index 20.
        pc.PCFightersPlanes(4);
        PC_Plans.LevelsPlans l = pc.Levels[1];
        Assert.InRange(l.Tank1, 10 + 5, 10 + 14);
        Assert.Equal(l.Tank1, l.Car1);
        Assert.InRange(l.Tank2, l.Tank1 - 3, l.Tank1 - 1);
        Assert.Equal(0, l.Car2);
        Assert.Equal(2.28f, pc.Levels[1].CreatingTime, 4);
        Assert.Equal(1.9f, pc.Levels[20].CreatingTime, 4);
        // At level 12, Levels[1] holds exactly 5 Tank1, and Cannon2 lies between 7+5-3 = 9 and
        // 7+14-1 = 20.
        pc.PCFightersPlanes(12);
        Assert.Equal(5, pc.Levels[1].Tank1);
        Assert.InRange(pc.Levels[1].Cannon2, 7 + 5 - 3, 7 + 14 - 1);
        Assert.Equal(0, pc.Levels[1].Cannon3);
        pc.PCFightersPlanes(30);
        Assert.Equal(1.5f, pc.Levels[7].CreatingTime);
        Assert.True(pc.Levels[7].Plane1 > 0 && pc.Levels[7].Tank7 == 0);

        pc.Levels[0] = new PC_Plans.LevelsPlans { CreatingTime = 1 };
        GPManager.LevelNum = 0;
        GPManager.StartBattle = true;
        // With an empty plan nothing is queued, and no enemy appears even after eight seconds.
        pc.StartLevel(0);
        Assert.Empty(pc.ListOfCounts);
        Play.Do("wait 8");
        Assert.Empty(Play.Units("Enemy_Container"));

        pc.Levels[0] = new PC_Plans.LevelsPlans { CreatingTime = 1, Car1 = 2 };
        pc.StartLevel(0);
        Play.Do("wait 1.1");
        // With Car1 = 2 and one second between spawns, the first car appears by 1.1 s, tagged
        // Enemy and facing 270 degrees. The second follows a second later, and the queue is then
        // empty.
        Transform car = Play.Units("Enemy_Container").Single();
        Assert.True(car.name == "Car_1(Clone)" && car.tag == "Enemy" && car.eulerAngles.y == 270);
        Play.Do("wait 1");
        Assert.Equal(2, Play.Units("Enemy_Container").Count);
        Assert.Empty(pc.ListOfCounts);
    }

    [Fact]
    public void GateHealthGrowsWithTheLevelItsBarFollowsAndItFallsOnlyOnce()
    {
        Play.Map(5);
        Play.Battle(("Tank_1", 2));
        Destroy_Gate gate = Play.Get<Destroy_Gate>("Enemy_Gate");
        // At level 5, RestartLevel gives the gate 150 health and its bar an x scale of 3, as the
        // last lines confirm.
        gate.RestartLevel();
        Assert.Equal(150, gate.Health);
        Transform bar = gate.transform.Find("ProgressBar/ValueBar");
        gate.SendMessage("Damage", 50, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(-3f / 100 * 66, bar.localScale.x, 4);
        // 50 then 99 damage leaves 1 health, so the level is not yet complete. The next 5 takes it
        // to -4, which completes it and zeroes the bar.
        gate.SendMessage("Damage", 99, SendMessageOptions.DontRequireReceiver);
        Assert.False(GPManager.LevelCompleted);
        gate.SendMessage("Damage", 5, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(0, bar.localScale.x);
        Assert.True(GPManager.LevelCompleted && Play.Shown("Window_Win"));
        Assert.Equal(20, Play.Owned("Tank_1"));
        // A hit after the fall changes neither health nor the Tank_1 count of 20, so the win is
        // not counted twice.
        gate.SendMessage("Damage", 5, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(20, Play.Owned("Tank_1"));
        Assert.Equal(-4, gate.Health);
        gate.RestartLevel();
        Assert.Equal(150, gate.Health);
        Assert.Equal(3, bar.localScale.x);
    }

    [Fact]
    public void BulletsPassTheirOwnSideAndHitOneTargetOrEverythingInRange()
    {
        Play.Map(0);
        VehiclesController a = Spawn<VehiclesController>("Tank_1", 10, 0.75f, 0, "Enemy", 270);
        VehiclesController b = Spawn<VehiclesController>("Tank_1", 11.5f, 0.75f, 0, "Enemy", 270);
        VehiclesController c = Spawn<VehiclesController>("Tank_1", 10, 0.75f, 1.5f, "Player", 90);
        Play.Do("wait 0.1");
        // A shell tagged with a's own side does no harm and still exists after the wait.
        Bullets own = Shoot("Shell", a.transform.position, "Enemy", 3, 0);
        Play.Do("wait 0.05");
        Assert.True(own != null && a.Health == 20);
        Shoot("Shell", a.transform.position, "Player", 3, 0);
        Play.Do("wait 0.05");
        Assert.True(a.Health == 17 && b.Health == 20 && c.Health == 20);
        // Range 2 reaches b, 1.5 units from a, and takes 4 from each. c is also 1.5 away but is on
        // the shooter's side, so it keeps 20.
        Shoot("Missile", a.transform.position, "Player", 4, 2);
        Play.Do("wait 0.05");
        Assert.True(a.Health == 13 && b.Health == 16 && c.Health == 20);
    }

    [Fact]
    public void UnitsTargetOpponentsByRayAndSphereWithTheirOwnExceptions()
    {
        Play.Map(0);
        GPManager.StartBattle = true;
        // Tank and enemy face each other 5 apart. Tank_6 is expected to target the plane above it,
        // while the Tank_1 at z=8 ignores the plane above it, which targets it in turn. The cannon
        // at x=40 finds nothing.
        VehiclesController tank = Spawn<VehiclesController>("Tank_1", 0, 0.75f, 0, "Player", 90);
        VehiclesController enemy = Spawn<VehiclesController>("Tank_1", 5, 0.75f, 0, "Enemy", 270);
        VehiclesController tank6 = Spawn<VehiclesController>("Tank_6", 0, 0.75f, -8, "Player", 90);
        VehiclesController tank1 = Spawn<VehiclesController>("Tank_1", 2, 0.75f, 8, "Player", 90);
        PlanesController plane = Spawn<PlanesController>("Plane_1", 4, 5, -8, "Enemy", 270);
        PlanesController plane2 = Spawn<PlanesController>("Plane_1", 4, 5, 8, "Enemy", 270);
        CannonController cannon = Spawn<CannonController>("Cannon_1", 40, 0.75f, 0, "Player", 270);
        Play.Do("wait 0.2");
        Assert.Same(enemy.transform, tank.currentTarget);
        Assert.Same(tank.transform, enemy.currentTarget);
        Assert.Same(plane.transform, tank6.currentTarget);
        Assert.Null(tank1.currentTarget);
        Assert.Same(tank1.transform, plane2.currentTarget);
        Assert.Null(cannon.currentTarget);
        // Once it has a target, the tank stops moving and wears the enemy's health down.
        Vector3 stopped = tank.transform.position;
        Play.Do("wait 1");
        Assert.Equal(stopped, tank.transform.position);
        Assert.True(enemy.Health < 20);

        VehiclesController near = Spawn<VehiclesController>("Tank_1", 42, 0.75f, 4, "Enemy", 0);
        near.Stop = true;
        Play.Do("wait 0.1");
        Assert.Same(near.transform, cannon.currentTarget);
    }

    [Fact]
    public void TilesRefusePlacingOutsideABattleWithoutAChoiceOrWithNoneLeft()
    {
        Play.Map(0);
        Play.Battle(("Tank_1", 3));
        // With no fighter selected, a tile click places nothing.
        Play.Do("click Tile_1");
        Assert.Empty(Play.Units("Player_Container"));
        Play.Place("Tank_1", 2);
        Assert.Equal(2, Play.Units("Player_Container").Count);
        GPManager.LevelLost = true;
        Play.Do("click Tile_3");
        Assert.Equal(2, Play.Units("Player_Container").Count);
        GPManager.LevelLost = false;
        // Only 3 were chosen, so only one of the two clicks places a unit, and the first fighter's
        // third value then reads 3.
        Play.Do("click Tile_3", "click Tile_4");
        Assert.Equal(3, Play.Units("Player_Container").Count);
        Assert.Equal(3, ArmyManager.instance.fighter[0].Values[2]);
    }
}
