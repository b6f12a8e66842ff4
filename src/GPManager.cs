/*
 * Central battle controller, kept as a singleton plus static flags that other scripts read.
 * StartBattle, LevelCompleted and LevelLost gate unit placement, and LevelNum drives gate health
 * and unit unlocks. Start resets the flags and loads the saved level, which moves the map markers
 * and, a second later, unlocks unit buttons. Gate destruction calls Level_Completed or Level_Lost,
 * which show the result window and play music. SaveGame then advances or keeps the level, reports
 * online results to DataBase and returns to the world map through ArmyManager. Update toggles the
 * pause menu and, while PlaneName is set, turns the next world click into a plane strike.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class GPManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their Start onward; a later GPManager's
    /// Awake overwrites it.
    /// </summary>
    public static GPManager instance;

    /// <summary>
    /// Static flags outlive scene reloads, which is why Start resets the battle flags each time.
    /// </summary>
    public static bool OnlineBattle;
    public static bool StartBattle;
    public static bool LevelCompleted;
    public static bool LevelLost;
    /// <summary>
    /// Defaults to 1, but LoadGame overwrites it from PlayerPrefs, where a missing key reads as 0.
    /// </summary>
    public static int LevelNum = 1;

    public GameObject Window_Win;
    public GameObject Window_Lose;
    public GameObject GameplayMenu;
    public GameObject Window_WinningScreen;
    public GameObject Winning_Coins_Message;
    public Text MessageWindow;
    public Text ConfirmMessageWindow;
    public Text Coins_Timer;
    public Text Coins_Timer_notifiction;
    public Transform PlayerContainer;
    public Transform PlaneTarget;
    public Transform ArmyManagerButtons;
    public GameObject FPlaneBlock;
    public GameObject Luncher_Button;

    public AudioClip MapWorldMusic;
    public AudioClip GamePlayMusic;
    public AudioClip WinMusic;
    public AudioClip LoseMusic;
    public AudioClip FinishGameMusic;

    /// <summary>
    /// Name of the prefab under Resources/Army that CreateSelected spawns; an empty value blocks
    /// placement there.
    /// </summary>
    [HideInInspector]
    public string ChosedArmyName;
    /// <summary>
    /// Non-empty while a plane strike waits for its target click.
    /// </summary>
    [HideInInspector]
    public string PlaneName;

    private void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        // Resets timeScale to 1 so the scene runs at normal speed even if it was left changed.
        Time.timeScale = 1;
        LoadGame();
        StartBattle = false;
        LevelCompleted = false;
        LevelLost = false;
    }

    public void SaveGame(string status)
    {
        if (!OnlineBattle)
        {
            // A win advances the level; winning level 50 gives 51, which is clamped back to 50 and
            // shows the final screen instead of saving.
            if (status == "win")
            {
                GPManager.LevelNum += 1;
                if (LevelNum <= 50)
                {
                    // Saved only when the new level is 50 or less.
                    PlayerPrefs.SetInt("LevelNum", LevelNum);
                    ArmyManager.instance.GoToWorldMap(LevelNum);
                    OnlineBattle = false;
                }
                else
                {
                    LevelNum = 50;
                    Show_GameFinished_WinningScreen();
                }
            }
            else
            {
                // A loss keeps LevelNum unchanged and returns to the map.
                ArmyManager.instance.GoToWorldMap(LevelNum);
                OnlineBattle = false;
            }
        }
        else
        {
            // Online results are reported to DataBase and do not change LevelNum.
            if (status == "win")
            {
                DataBase.instance.Send_To_DB("playerwin");
            }
            else
            {
                DataBase.instance.Send_To_DB("pcwin");
            }
            ArmyManager.instance.GoToWorldMap(LevelNum);
            OnlineBattle = false;
        }
    }
    public void LoadGame()
    {
        // LevelNum is then used as a child index into Points_Map, so that container needs a child
        // for each reachable level, including index 0 for a fresh save.
        LevelNum = PlayerPrefs.GetInt("LevelNum");
        // Invoke finds the method by its name string and runs it after one second, so renaming
        // First_Start_CheckArmy breaks the unlock without a compile error.
        Invoke("First_Start_CheckArmy", 1f);
        Transform t = ArmyManager.instance.Points_Map.GetChild(LevelNum);
        ArmyManager.instance.Select_Map.position = new Vector3(t.position.x, -0.12f, t.position.z);
        ArmyManager.instance.Tank_Map.position = new Vector3(t.position.x, 0.25f, t.position.z);
    }
    void First_Start_CheckArmy()
    {
        Active_Army_Button(LevelNum);
    }
    /// <summary>
    /// Unlocks are cumulative: each threshold the level meets enables one more button and shows its
    /// Count child, so level 12 enables children 2 to 5. Children 0 and 1 are not touched here, and
    /// nothing is disabled, so a lower level leaves earlier unlocks in place.
    /// </summary>
    public void Active_Army_Button(int level)
    {
        //open Buttons
        if (level >= 4)
        {
            ArmyManagerButtons.GetChild(2).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(2).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 7)
        {
            ArmyManagerButtons.GetChild(3).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(3).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 10)
        {
            ArmyManagerButtons.GetChild(4).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(4).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 12)
        {
            ArmyManagerButtons.GetChild(5).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(5).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 15)
        {
            ArmyManagerButtons.GetChild(6).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(6).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 17)
        {
            ArmyManagerButtons.GetChild(7).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(7).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 20)
        {
            ArmyManagerButtons.GetChild(8).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(8).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 22)
        {
            ArmyManagerButtons.GetChild(9).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(9).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 25)
        {
            ArmyManagerButtons.GetChild(10).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(10).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 28)
        {
            ArmyManagerButtons.GetChild(11).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(11).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 30)
        {
            ArmyManagerButtons.GetChild(12).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(12).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 35)
        {
            ArmyManagerButtons.GetChild(13).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(13).Find("Count").gameObject.SetActive(true);
        }
        if (level >= 40)
        {
            ArmyManagerButtons.GetChild(14).GetComponent<Button>().interactable = true;
            ArmyManagerButtons.GetChild(14).Find("Count").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Set from UI buttons; an empty string stops CreateSelected from placing anything.
    /// </summary>
    public void SelectedObject(string name)
    {
        ChosedArmyName = name;
    }
    public void SelectPlaceToPlaneShooting(string name)
    {
        PlaneName = name;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameplayMenu.activeSelf)
            {
                GameplayMenu.SetActive(false);
            }
            else
            {
                GameplayMenu.SetActive(true);
            }
        }
        // While a plane is pending, a left click that is not over UI becomes the strike target.
        if (PlaneName != string.Empty)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    Call_Fighter_Plane(Input.mousePosition);
                }
            }
        }
    }
    void Call_Fighter_Plane(Vector2 position)
    {
        // A click that hits nothing, a gate or a DontSelect-tagged collider leaves PlaneName set,
        // so the player can simply click again.
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            if (hit.collider.name != "Enemy_Gate" && hit.collider.name != "Player_Gate" && hit.collider.tag != "DontSelect")
            {
                PlaneTarget.GetComponent<Renderer>().enabled = true;
                PlaneTarget.position = hit.point;
                // The hit point is flattened to ground height 0 before the plane is launched at
                // it.
                PlaneTarget.position = new Vector3(PlaneTarget.position.x, 0, PlaneTarget.position.z);
                Transform Fighter = Instantiate(Resources.Load("Army/" + PlaneName, typeof(Transform)), transform.position, Quaternion.identity) as Transform;
                // The plane starts at (0, 15, 0) whatever the instantiate position was, then
                // FighterPlanesController flies it toward PlaneTarget.
                Fighter.position = new Vector3(0, 15, 0);
                Fighter.tag = "Player";
                Fighter.GetComponent<FighterPlanesController>().currentTarget = PlaneTarget;
                Fighter.GetComponent<FighterPlanesController>().StartMoving();
                // Clearing PlaneName ends targeting mode, so later clicks are ignored here.
                PlaneName = string.Empty;
                FPlaneBlock.SetActive(false);
            }
        }
    }

    public void Level_Completed()
    {
        // ArmyManager gets the "win" or "lose" result before the result window is shown.
        ArmyManager.instance.CalculateArmyRemainning("win");
        Window_Win.SetActive(true);
        PlayMusic("win");
    }
    public void Level_Lost()
    {
        ArmyManager.instance.CalculateArmyRemainning("lose");
        Window_Lose.SetActive(true);
        PlayMusic("lose");
    }
    /// <summary>
    /// world and gameplay loop, win and lose play once; any other name keeps the current clip and
    /// restarts it.
    /// </summary>
    public void PlayMusic(string name)
    {
        if (name == "world")
        {
            GetComponent<AudioSource>().clip = MapWorldMusic;
            GetComponent<AudioSource>().loop = true;
        }
        else if (name == "gameplay")
        {
            GetComponent<AudioSource>().clip = GamePlayMusic;
            GetComponent<AudioSource>().loop = true;
        }
        else if (name == "win")
        {
            GetComponent<AudioSource>().clip = WinMusic;
            GetComponent<AudioSource>().loop = false;
        }
        else if (name == "lose")
        {
            GetComponent<AudioSource>().clip = LoseMusic;
            GetComponent<AudioSource>().loop = false;
        }
        GetComponent<AudioSource>().Play();
    }

    void Show_GameFinished_WinningScreen()
    {
        // The WinCoins key reads 0 until set, so the coin message appears only the first time the
        // game is finished.
        if (PlayerPrefs.GetInt("WinCoins") == 0)
        {
            PlayerPrefs.SetInt("WinCoins", 1);
            Winning_Coins_Message.SetActive(true);
        }
        else
        {
            Winning_Coins_Message.SetActive(false);
        }
        // Clearing StartBattle stops further unit placement behind the final screen.
        OnlineBattle = false;
        StartBattle = false;
        Window_WinningScreen.SetActive(true);
        GetComponent<AudioSource>().clip = FinishGameMusic;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
    }
    public void Back_TO_Map_After_Game_End()
    {
        Window_WinningScreen.SetActive(false);
        GetComponent<AudioSource>().clip = MapWorldMusic;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
        ArmyManager.instance.GoToWorldMap(LevelNum);
        OnlineBattle = false;
    }

    public void RestartLevel()
    {
        // Reloading the scene runs Start again, which resets the static battle flags.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
