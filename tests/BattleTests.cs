/*
 * xUnit tests that play battles through the Play helper and check the results in windows, unit
 * containers, saved PlayerPrefs and the static state of GPManager, ArmyManager and PC_Plans. Each
 * test begins with Play.Boot or Play.Map and chooses a roster with Play.Battle. It then drives the
 * game with scripted press, click and wait steps in Play.Do, with Play.Place calls, or with
 * SendMessage. Play.Until polls a condition up to a limit, so outcomes that depend on timing, such
 * as deaths, strikes and the end windows, are asserted as coming true within that limit rather
 * than at a fixed moment.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// The camera's resting battle position: the strike tests require the camera to move off it
    /// during a shake and then come back to exactly this vector.
    /// </summary>
    static readonly Vector3 BattleCamera = new Vector3(-8, 15, -16);

    [Fact]
    public void StartBattleShowsTheTutorialOnceThenStartsTheBattle()
    {
        // The argument uses the same key=value form that PlayerPrefs.Load reads, which seeds
        // LevelNum with 3.
        Play.Boot("LevelNum=3");
        Play.Do("press ContinuePlaying", "wait 1.5");
        Play.Battle(("Tank_1", 2));
        Assert.True(Play.Shown("Window_Tutorial"));
        // While the tutorial window is up, the battle flag must still be false; it turns true only
        // after Close_Tutorial and StartBattle_offline.
        Assert.False(GPManager.StartBattle);
        Vector3 sun = Play.Obj("Directional Light").transform.eulerAngles;
        string started = Play.Do("press Close_Tutorial", "press StartBattle_offline");
        // The interstitial is checked by searching the text that Do returns for these two presses.
        Assert.Contains("ad: interstitial interstitial-test", started);
        Assert.True(GPManager.StartBattle && Play.Shown("GamePlayPanel") && !Play.Shown("Window_Army"));
        Assert.Equal(130, Play.Get<Destroy_Gate>("Enemy_Gate").Health);
        Assert.Equal(130, Play.Get<Destroy_Gate>("Player_Gate").Health);
        Assert.NotEqual(new Vector3(60, 150, 0), Play.Obj("Directional Light").transform.eulerAngles);
        // The Tank1 plan for level 3 is 15 plus an amount from 5 to 14, so any value from 20 to 29
        // passes.
        Assert.InRange(PC_Plans.instance.Levels[3].Tank1, 15 + 5, 15 + 14);
        Assert.NotEmpty(PC_Plans.instance.ListOfCounts);
        // The Count under the gameplay button shows the two Tank_1 that Play.Battle chose, none of
        // them placed yet.
        Assert.Equal("2", Play.Text("Canvas/GamePlayPanel/Scroll/Buttons_GamePlay/SelectedObject_Tank_1/Count"));
    }

    [Fact]
    public void EnemiesAppearAtSpawnPointsWithFireLinesAndTheirPlanesStrike()
    {
        Play.Map(0);
        Play.Battle(("Tank_1", 1));
        Assert.True(Play.Until(() => Play.Units("Enemy_Container").Count > 0, 5));
        Vector3 first = Play.Units("Enemy_Container")[0].position;
        Transform points = Play.Obj("Enemy_Points").transform;
        // The first enemy must stand on one of the six spawn points: the same z exactly and an x
        // within 1 unit.
        Assert.Contains(Enumerable.Range(0, 6).Select(i => points.GetChild(i).position), p => p.z == first.z && Mathf.Abs(p.x - first.x) < 1);
        // This is the same y as the placed cannon's position in the tile test.
        Assert.Equal(0.75f, first.y);
        // Single requires that exactly one of the six fire lines is lit when the first enemy
        // appears; 1.6 s later that same line must be off.
        MeshRenderer line = Enumerable.Range(1, 6).Select(i => Play.Get<MeshRenderer>("Enemy_FireLines/FireLine_" + i)).Single(r => r.enabled);
        Play.Do("wait 1.6");
        Assert.False(line.enabled);
        Assert.True(Play.Until(() => Play.Units("Enemy_Container").Any(u => u.name == "FPlane_1(Clone)"), 20));
        // The enemy plane's strike is observed through PlaneTarget_PC, whose renderer must turn
        // off within 10 s.
        Assert.True(Play.Until(() => !Play.Get<MeshRenderer>("PlaneTarget_PC").enabled, 10));
    }

    [Fact]
    public void AFighterIsPlacedOnAClickedTileAndACannonIsRefusedOnATakenOne()
    {
        Play.Map(12);
        Play.Battle(("Cannon_2", 2), ("Tank_1", 1));
        // The second click on Tile_1 adds nothing: Single would throw on a second unit, and the
        // Count falls only from 2 to 1.
        Play.Do("press SelectedObject_Cannon_2", "click Tile_1", "click Tile_1");
        Transform cannon = Play.Units("Player_Container").Single();
        Assert.Equal("Cannon_2(Clone)", cannon.name);
        Assert.Equal(new Vector3(-6, 0.75f, -7), cannon.position);
        Assert.Equal(90, cannon.eulerAngles.y);
        Assert.Equal("1", Play.Text("Canvas/GamePlayPanel/Scroll/Buttons_GamePlay/SelectedObject_Cannon_2/Count"));
        // A tank is still accepted on Tile_1, so the taken tile refused the second cannon but not
        // this tank.
        Play.Do("press SelectedObject_Tank_1", "click Tile_1");
        Assert.Equal(2, Play.Units("Player_Container").Count);

        // Two hits in one frame: the cannon is lost once, and the other placed cannon still counts.
        Play.Do("press SelectedObject_Cannon_2", "click Tile_2");
        cannon.SendMessage("Damage", 500, SendMessageOptions.DontRequireReceiver);
        cannon.SendMessage("Damage", 500, SendMessageOptions.DontRequireReceiver);
        // Two Cannon_2 were owned and both were placed. Values[2] ends at 1, so the doubled Damage
        // cost one cannon, not two.
        Assert.Equal(1, ArmyManager.instance.fighter.First(f => f.Name == "Cannon_2").Values[2]);
    }

    [Fact]
    public void UnitsDriveFightTakeDamageAndDieWithTheEffect()
    {
        Play.Map(0);
        Play.Battle(("Tank_1", 10));
        // All ten chosen tanks are placed, which brings the button's Count to 0.
        Play.Place("Tank_1", 10);
        Assert.Equal("0", Play.Text("Canvas/GamePlayPanel/Scroll/Buttons_GamePlay/SelectedObject_Tank_1/Count"));
        Play.Do("wait 2");
        // After 2 s, at least half of the ten tanks have driven past x = -1.
        Assert.True(Play.Units("Player_Container").Count(u => u.position.x > -1) >= 5);
        bool damaged = false, effect = false;
        // seen keeps every unit that was ever observed. A unit destroyed later compares equal to
        // null, and that is how a death is detected.
        System.Collections.Generic.HashSet<Transform> seen = new System.Collections.Generic.HashSet<Transform>();
        Assert.True(Play.Until(() =>
        {
            foreach (Transform u in Play.Units("Enemy_Container").Concat(Play.Units("Player_Container")))
            {
                Transform bar = u.Find("ProgressBar_Army/ValueBar");
                // In this test, a ValueBar with a negative x scale is what marks a unit as
                // damaged.
                damaged |= bar != null && bar.localScale.x < 0;
                seen.Add(u);
            }
            effect |= GameObject.Find("TankDestroied(Clone)") != null;
            // All three must be seen within 40 s: a damaged bar, a TankDestroied effect, and at
            // least one unit that has vanished.
            return damaged && effect && seen.Any(u => u == null);
        }, 40));
        // The Tank_1 Values[2] may not exceed the number of units still on the field after the
        // losses.
        Assert.InRange(ArmyManager.instance.fighter[0].Values[2], 0, Play.Units("Player_Container").Count);
    }

    [Fact]
    public void TheEnemyGateFallingWinsAndOwnGateFallingLoses()
    {
        Play.Map(0);
        Play.Battle(("Tank_1", 10));
        Play.Place("Tank_1", 10);
        Assert.True(Play.Until(() => Play.Shown("Window_Win"), 60));
        // Ten tanks were sent, so the destroyed count must be 10 minus remaining; for example, 7
        // remaining shows 3 destroyed.
        int remaining = int.Parse(Play.Text("Canvas/Window_Win/MessageBox/ArmyRemaining_count"));
        Assert.Equal("10", Play.Text("Canvas/Window_Win/MessageBox/ArmyCount_count"));
        Assert.Equal((10 - remaining).ToString(), Play.Text("Canvas/Window_Win/MessageBox/ArmyDestoy_count"));
        // At least one tank is still alive, and no more than the reported remaining.
        Assert.InRange(Play.Units("Player_Container").Count, 1, remaining);
        Assert.Equal("100", Play.Text("Canvas/Window_Win/MessageBox/ExtraCoins"));
        Assert.True(GPManager.LevelCompleted && !Play.Shown("Window_Lose"));

        Play.Map(0);
        // One tank is chosen but never placed: the player loses, and that unplaced tank is the one
        // reported as remaining.
        Play.Battle(("Tank_1", 1));
        Assert.True(Play.Until(() => Play.Shown("Window_Lose"), 90));
        Assert.True(GPManager.LevelLost && !Play.Shown("Window_Win"));
        Assert.Equal("1", Play.Text("Canvas/Window_Lose/MessageBox/ArmyRemaining_count"));
    }

    [Fact]
    public void SavingAWinMovesTheTankToTheNextLevelAndALossStays()
    {
        Play.Map(0);
        Play.Battle(("Tank_1", 10));
        Play.Place("Tank_1", 10);
        Assert.True(Play.Until(() => Play.Shown("Window_Win"), 60));
        Play.Do("press SaveGame_win", "wait 3");
        // A win saved from level 0 stores LevelNum 1, and after 3 s the map tank stands within 0.5
        // of Point_1.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNum"));
        Assert.True(Play.Shown("Window_Map") && !GPManager.StartBattle);
        Assert.Empty(Play.Units("Player_Container"));
        Assert.True(Vector3.Distance(Play.Obj("Tank_Map").transform.position, Play.Obj("Points_Map/Point_1").transform.position) < 0.5f);

        Play.Map(5);
        Play.Battle(("Tank_1", 1));
        Assert.True(Play.Until(() => Play.Shown("Window_Lose"), 90));
        Play.Do("press SaveGame_lose");
        // A saved loss keeps level 5, both in PlayerPrefs and in GPManager.
        Assert.Equal(5, PlayerPrefs.GetInt("LevelNum"));
        Assert.Equal(5, GPManager.LevelNum);
        Assert.True(Play.Shown("Window_Map"));
    }

    [Fact]
    public void AnAirStrikeFliesInExplodesAroundItsTargetAndShakesTheCamera()
    {
        Play.Map(0);
        Play.Battle(("Tank_1", 1));
        // Waiting 20 s lets enemies appear before one of them is picked as the strike target.
        Play.Do("wait 20");
        Transform target = Play.Units("Enemy_Container").First();
        VehiclesController[] enemies = Play.Units("Enemy_Container").Select(u => u.GetComponent<VehiclesController>()).Where(v => v != null).ToArray();
        int[] health = enemies.Select(v => v.Health).ToArray();
        Play.Do("press SelectPlaceToPlaneShooting_FPlane_1", "click Enemy_Container/" + target.name);
        Assert.True(Play.Get<MeshRenderer>("PlaneTarget_Player").enabled);
        Assert.Equal(string.Empty, GPManager.instance.PlaneName);
        Assert.NotNull(GameObject.Find("FPlane_1(Clone)"));
        // Only the strike can hurt an enemy here: no player unit was placed.
        Assert.True(Play.Until(() => enemies.Where((v, i) => v == null || v.Health < health[i]).Any(), 10));
        Transform camera = Camera.main.transform;
        // While the strike lands, the camera is shaken off BattleCamera and the target marker
        // turns off; within 3 s the camera is back at exactly that position.
        Assert.NotEqual(BattleCamera, camera.position);
        Assert.False(Play.Get<MeshRenderer>("PlaneTarget_Player").enabled);
        Assert.True(Play.Until(() => camera.position == BattleCamera, 3));
    }

    [Fact]
    public void FromLevelThirtyTheLauncherStrikesEveryEnemyAndTheTimedStrikeHitsThePlayers()
    {
        Play.Map(30);
        Play.Battle(("Tank_1", 1));
        Play.Place("Tank_1", 1);
        Play.Do("wait 8");
        Transform[] enemies = Play.Units("Enemy_Container").ToArray();
        Assert.NotEmpty(enemies);
        // The launcher strike lands between 1.9 s and 2.1 s after the press: at 1.9 s at least one
        // enemy still exists, and by 2.1 s all of them are gone.
        Play.Do("press Luncher_Button", "wait 1.9");
        Assert.Contains(enemies, e => e != null);
        Play.Do("wait 0.2");
        Assert.All(enemies, e => Assert.True(e == null));
        Assert.True(Play.Shown("Flash_Enemy"));
        Assert.NotEqual(BattleCamera, Camera.main.transform.position);
        Color flash = Play.Get<Image>("Canvas/Flash_Enemy").color;
        Play.Do("wait 0.5");
        // The enemy flash fades: its alpha 0.5 s later is below the value read just after the
        // strike.
        Assert.True(Play.Get<Image>("Canvas/Flash_Enemy").color.a < flash.a);

        // From level 30 the enemy's timed strike also comes, within 45 s, and removes every player
        // unit.
        Assert.True(Play.Until(() => Play.Shown("Flash_Player"), 45));
        Assert.Empty(Play.Units("Player_Container"));
    }
}
