/*
 * xUnit tests for the level map and the army roster window, driven through the Play helper and
 * checked through button state, label text and RectTransform layout values. Unlocked observes
 * unlocking as the interactable flag of a roster choose button. The roster tests trace three
 * counts by hand: units owned, units chosen for battle, and the remaining cap. These counts must
 * agree across choose, remove, back and place actions and the end-of-battle calls on ArmyManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapAndRosterTests
{
    static bool Unlocked(string fighter)
    {
        return Play.Get<Button>("Canvas/Window_Army/ArmyManagerButtons/ChoseOneToBattle_" + fighter).interactable;
    }

    [Fact]
    public void MapShowsTheSavedLevelsPointAndUnlocksTheArmyASecondLater()
    {
        Play.Boot("LevelNum=12");
        Play.Do("press ContinuePlaying", "wait 0.5");
        Vector3 point = Play.Obj("Points_Map/Point_12").transform.position;
        Vector3 tank = Play.Obj("Tank_Map").transform.position;
        // The map tank sits at y 0.25 over the saved level's point, and the selection marker sits
        // at y -0.12 below it.
        Assert.Equal(new Vector3(point.x, 0.25f, point.z), tank);
        Assert.Equal(new Vector3(point.x, -0.12f, point.z), Play.Obj("Select_Map").transform.position);
        // Half a second in, Cannon_2 (unlock level 12) is still locked. One more second unlocks it
        // and Tank_2, while Car_3 (level 15) stays locked.
        Assert.False(Unlocked("Cannon_2"));
        Play.Do("wait 1");
        Assert.True(Unlocked("Tank_2") && Unlocked("Cannon_2"));
        Assert.False(Unlocked("Car_3"));
    }

    static string[] Press(string button, int times)
    {
        return Enumerable.Repeat("press " + button, times).ToArray();
    }

    [Fact]
    public void RosterChoosesWithinWhatIsOwnedAndTheCapAndLaysOutTheChosenRow()
    {
        Play.Map(0);
        Play.Do("press OpenArmyManagerWindow");
        Play.Do(Press("ChoseOneToBattle_Car_1", 3));
        // Car_1 is owned 20 times and the cap is 30, so choosing three leaves 17 owned and a cap
        // of 27.
        Assert.Equal("17", Play.Text("Canvas/Window_Army/ArmyManagerButtons/ChoseOneToBattle_Car_1/Count"));
        Assert.Equal("3", Play.Text("Canvas/Window_Army/Buttons_Chosed/RemoveChosedOne_Car_1/Count"));
        Assert.Equal("27", Play.Text("Canvas/Window_Army/MaxCount"));
        RectTransform car = Play.Get<RectTransform>("Canvas/Window_Army/Buttons_Chosed/RemoveChosedOne_Car_1");
        // The first button of the chosen row sits at x 10. Once Tank_1 comes first, Car_1 moves to
        // x 100.
        Assert.Equal(10, car.anchoredPosition.x);

        Play.Do("press ChoseOneToBattle_Tank_1", "press RemoveChosedOne_Car_1");
        Assert.Equal("2", Play.Text("Canvas/Window_Army/Buttons_Chosed/RemoveChosedOne_Car_1/Count"));
        Assert.Equal(100, car.anchoredPosition.x);
        // With two buttons in the row, its width is 2 * 80 + 20 + 10 = 190.
        Assert.Equal(2 * 80 + 20 + 10, Play.Get<RectTransform>("Canvas/Window_Army/Buttons_Chosed").sizeDelta.x);
        Assert.False(Play.Obj("Canvas/Window_Army/Buttons_Chosed/RemoveChosedOne_Tank_2").activeSelf);

        Play.Do(Press("ChoseOneToBattle_Tank_1", 25));
        // Tank_1 stops at 20 of the 25 presses even though 27 of the cap was still free. Choosing
        // 22 in total leaves a cap of 8.
        Assert.Equal("20", Play.Text("Canvas/Window_Army/Buttons_Chosed/RemoveChosedOne_Tank_1/Count"));
        Assert.Equal("8", Play.Text("Canvas/Window_Army/MaxCount"));
        Play.Do(Press("ChoseOneToBattle_Car_1", 12));
        // Car_1 gains only 8 of the 12 presses, going from 2 to 10, because the cap reaches 0.
        Assert.Equal("10", Play.Text("Canvas/Window_Army/Buttons_Chosed/RemoveChosedOne_Car_1/Count"));
        Assert.Equal("0", Play.Text("Canvas/Window_Army/MaxCount"));
        Play.Do("press btn_Back");
        Assert.True(Play.Shown("Window_Map"));
        // After Back, the label shows its full form, Max Count: 30.
        Assert.Equal("Max Count: 30", Play.Text("Canvas/Window_Army/MaxCount"));
    }

    [Fact]
    public void ArmyButtonsUnlockAtTheirLevelsAndNeverRelock()
    {
        Play.Map(0);
        string[] order = { "Tank_2", "Car_2", "Tank_3", "Cannon_2", "Car_3", "Tank_4", "Cannon_3", "Tank_5", "Cannon_1", "Tank_6", "Plane_1", "Tank_7", "Plane_2" };
        // Each unlock level pairs with the order entry at the same index. One level below it must
        // leave the button locked.
        int[] levels = { 4, 7, 10, 12, 15, 17, 20, 22, 25, 28, 30, 35, 40 };
        for (int i = 0; i < order.Length; i++)
        {
            GPManager.instance.Active_Army_Button(levels[i] - 1);
            Assert.False(Unlocked(order[i]));
            GPManager.instance.Active_Army_Button(levels[i]);
            Assert.True(Unlocked(order[i]));
            Assert.True(Play.Obj("Canvas/Window_Army/ArmyManagerButtons/ChoseOneToBattle_" + order[i] + "/Count").activeSelf);
        }
        // Going back to level 0 does not relock the last fighter.
        GPManager.instance.Active_Army_Button(0);
        Assert.True(Unlocked("Plane_2"));
    }

    [Fact]
    public void ArmyCountsFollowChoosingPlacingLosingAndTheBattlesEnd()
    {
        Play.Map(4);
        ArmyManager am = ArmyManager.instance;
        // Nothing has been chosen yet, so placing a Tank_2 is refused.
        Assert.False(am.CreateFighterInGamePlay("Tank_2"));

        // Chosen, then back to the map: the roster opens again with all five owned.
        Play.Do("press OpenArmyManagerWindow", "press ChoseOneToBattle_Tank_2", "press ChoseOneToBattle_Tank_2", "press btn_Back", "press OpenArmyManagerWindow");
        Assert.Equal(5, Play.Owned("Tank_2"));

        // Two chosen and placed, one more chosen, the two alive at the win: all five owned again.
        Play.Do("press ChoseOneToBattle_Tank_2", "press ChoseOneToBattle_Tank_2");
        Assert.True(am.CreateFighterInGamePlay("Tank_2") && am.CreateFighterInGamePlay("Tank_2"));
        // Only two were chosen, so the third placement is refused.
        Assert.False(am.CreateFighterInGamePlay("Tank_2"));
        Play.Do("press ChoseOneToBattle_Tank_2");
        am.CalculateArmyRemainning("win");
        // Win: the two placed tanks survive and the one chosen but unplaced returns, so five are
        // owned.
        Assert.Equal(5, Play.Owned("Tank_2"));

        // The next open and battle must not add the first battle's units back again.
        Play.Do("press btn_Back", "press OpenArmyManagerWindow");
        Assert.Equal(5, Play.Owned("Tank_2"));
        Play.Do("press ChoseOneToBattle_Tank_2", "press ChoseOneToBattle_Tank_2");
        Assert.True(am.CreateFighterInGamePlay("Tank_2"));
        am.DestroyedFighter("Tank_2(Clone)");
        am.DestroyedFighter("Tank_2(Clone)");
        // Two death reports for the one placed tank, with FightersCount set to 2, cost only one
        // Tank_2: five owned become four, with 1 remaining and 1 destroyed.
        am.FightersCount = 2;
        am.CalculateArmyRemainning("lose");
        Assert.Equal(4, Play.Owned("Tank_2"));
        Assert.Equal("1", Play.Text("Canvas/Window_Lose/MessageBox/ArmyRemaining_count"));
        Assert.Equal("1", Play.Text("Canvas/Window_Lose/MessageBox/ArmyDestoy_count"));
    }
}
