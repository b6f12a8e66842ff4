/*
 * Places a unit on the clicked tile while a battle is running. On mouse-down it checks the battle
 * flags, then refuses a cannon choice if a player unit already stands at this tile's spawn point.
 * If ArmyManager agrees to spend the chosen unit, it loads the prefab from Resources/Army, sets
 * its height, tags and faces it, and parents it under PlayerContainer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CreateSelected : MonoBehaviour
{
    public Transform PlayerContainer;

    void OnMouseDown()
    {
        if (GPManager.StartBattle && !GPManager.LevelCompleted && !GPManager.LevelLost)
        {
            bool isOK = true;
            // Ground units are placed at height 0.75 below, so an exact position match means a
            // unit already occupies this tile.
            Vector3 tilePosition = new Vector3(transform.position.x, 0.75f, transform.position.z);
            for (int i = 0; i < PlayerContainer.childCount; i++)
            {
                if (PlayerContainer.GetChild(i).position == tilePosition)
                {
                    if (GPManager.instance.ChosedArmyName == "Cannon_1" || GPManager.instance.ChosedArmyName == "Cannon_2" || GPManager.instance.ChosedArmyName == "Cannon_3")
                    {
                        isOK = false;
                    }
                }
            }
            // IsPointerOverGameObject keeps a click that lands on UI above the tile from also
            // placing a unit.
            if (isOK && GPManager.instance.ChosedArmyName != string.Empty && !EventSystem.current.IsPointerOverGameObject())
            {
                // The prefab is loaded only when ArmyManager reports that the unit can be created,
                // which is what consumes it.
                if (ArmyManager.instance.CreateFighterInGamePlay(GPManager.instance.ChosedArmyName))
                {
                    Transform Fighter = Instantiate(Resources.Load("Army/" + GPManager.instance.ChosedArmyName, typeof(Transform)), transform.position, Quaternion.identity) as Transform;
                    // Plane prefabs fly at height 5, and their Attack child is tagged Player as
                    // well.
                    if (GPManager.instance.ChosedArmyName == "Plane_1" || GPManager.instance.ChosedArmyName == "Plane_2")
                    {
                        Fighter.position = new Vector3(Fighter.position.x, 5, Fighter.position.z);
                        Fighter.Find("Attack").tag = "Player";
                    }
                    else
                    {
                        Fighter.position = new Vector3(Fighter.position.x, 0.75f, Fighter.position.z);
                    }
                    Fighter.tag = "Player";
                    Fighter.parent = PlayerContainer;
                    Fighter.eulerAngles = new Vector3(0, 90, 0);
                    ArmyManager.instance.UpdateChosedValues_GamePlay();
                }
            }
        }
    }

}
