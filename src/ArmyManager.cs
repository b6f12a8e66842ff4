/*
 * Manages the player's army as it moves between the world map, the army selection window and a
 * battle. Each fighter entry keeps its counts in Values: index 0 is stock on hand, 1 is chosen for
 * the coming battle, 2 is deployed in the battle, and 3 is the refill stock for Free entries.
 * Opening the selection window returns leftover choices to stock, ChoseOneToBattle and
 * RemoveChosedOne move single units between stock and chosen, and StartBattle totals what was
 * chosen. CreateFighterInGamePlay and DestroyedFighter track deployment during play, and
 * CalculateArmyRemainning credits everything back to stock afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
 

using ArabicSupport;

public class ArmyManager : MonoBehaviour
{
	/// <summary>
	/// Values must have at least four elements and Texts at least three, because indices up to 3
	/// and 2 are read directly. Texts[0..2] show stock, chosen, and chosen during gameplay.
	/// </summary>
	[System.Serializable]
	public struct Fighters
	{
		public string Name;
        public bool Free;
		public int[] Values;
		public Text[] Texts;
	}

	/// <summary>
	/// Set in Awake, so other scripts can only use it after this object has awakened; a second
	/// ArmyManager would overwrite it.
	/// </summary>
	public static ArmyManager instance;
	public GameObject Window_Map_Manager;
	public GameObject Window_SearchingForFighter;
        public GameObject GamePLay_Tutorial;
        public GameObject ArmyManagerWindow;
	public Transform Buttons_Chosed;
	public Transform Buttons_GamePlay;
	public Text MaxArmyiesCount;
	public Transform Player_Container;
	public Transform Enemy_Container;
	public Transform Player_Gate;
    public Transform Enemy_Gate;
	public Transform Tank_Map;
	public Transform Select_Map;
	public Transform Points_Map;

	[HideInInspector] public int FightersCount;
	[HideInInspector] public int FightersRemainingCount;

	public Fighters[] fighter;

        /// <summary>
        /// Static cap on units chosen per battle, shared by every instance; the slot label counts
        /// down from it.
        /// </summary>
        public static int MaxArmyCount = 30;
	/// <summary>
	/// Left margin in pixels, added to each chosen button's x position and to both containers'
	/// widths.
	/// </summary>
	private int extraspace = 10;
	Color32 NormalButtonColor = new Color32(75, 95, 50, 255), SelectedButtonColor = new Color32(175, 115, 30, 255);

	bool MoveTankOnMap;
        Transform PointTargetOnMap;
	/// <summary>
	/// Units chosen in the current selection. It is reset without touching Values[1], which
	/// OpenArmyManagerWindow later returns to stock.
	/// </summary>
	int ChosedArmyCount;


	private void Awake()
	{
		instance = this;
	}

	void Start ()
	{
		for (int i = 0; i < fighter.Length; i++)
        {
			fighter[i].Values[1] = 0;
			fighter[i].Values[2] = 0;
		}

		// Buttons_GamePlay must have at least as many children as Buttons_Chosed, because the same
		// index j is used on both.
		for (int j = 0; j < Buttons_Chosed.childCount; j++)
        {
            Buttons_Chosed.GetChild(j).gameObject.SetActive(false);
            Buttons_GamePlay.GetChild(j).gameObject.SetActive(false);
        }

        MaxArmyiesCount.text = "Max Count: " + MaxArmyCount.ToString();
	}


	/// <summary>
	/// Only resets the count and label; chosen units stay in Values[1] until the window is next
	/// opened.
	/// </summary>
	public void btn_Back()
	{
		ChosedArmyCount = 0;
		MaxArmyiesCount.text = "Max Count: " + MaxArmyCount.ToString();
	}


	public void GoToWorldMap(int lvl)
    {
		GPManager.StartBattle = false;

		DestroyAllArmy ();

		GPManager.instance.PlayMusic ("world");
		GameObject.Find("Directional Light").transform.eulerAngles = new Vector3(60, 150, 0);
		GPManager.StartBattle = false;

		Camera.main.transform.position = new Vector3(-84, 14, -11);
		Camera.main.transform.eulerAngles = new Vector3(60, 0, 0);

		Buttons_GamePlay.parent.parent.gameObject.SetActive(false);

		Player_Gate.GetComponent<Destroy_Gate> ().RestartLevel ();
		Enemy_Gate.GetComponent<Destroy_Gate> ().RestartLevel ();
		
		Window_Map_Manager.SetActive (true);

		// lvl indexes a child of Points_Map. The select marker is placed at the target's x and z
		// at a fixed height, and setting MoveTankOnMap hands the driving to Update.
		PointTargetOnMap = Points_Map.GetChild(lvl);
		Select_Map.position = new Vector3(PointTargetOnMap.position.x, -0.12f, PointTargetOnMap.position.z);
		MoveTankOnMap = true;
	}

	void Update ()
	{
		if (MoveTankOnMap)
        {
			// The turn uses a slerp factor of ten times the frame time, about 0.17 at 60 fps. The
			// tank moves 2 units per second, is held at height 0.25 and kept upright, and stops
			// within 0.5 units in 3D distance.
			Quaternion TargetRotation = Quaternion.LookRotation (PointTargetOnMap.position - Tank_Map.position, Vector3.up);
			Tank_Map.rotation = Quaternion.Slerp (Tank_Map.rotation, TargetRotation, Time.deltaTime * 10);
			Tank_Map.position += Tank_Map.forward * 2 * Time.deltaTime;

			Tank_Map.position = new Vector3(Tank_Map.position.x, 0.25f, Tank_Map.position.z);

			Tank_Map.eulerAngles = new Vector3(0, Tank_Map.eulerAngles.y, 0);

			if(Vector3.Distance(Tank_Map.position, PointTargetOnMap.position) < 0.5f )
				MoveTankOnMap = false;
		}
	}


	public void DestroyAllArmy()
	{
        if (Player_Container.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and each index still reaches a live child.
            for (int i = 0; i < Player_Container.childCount; i++)
            {
                Destroy(Player_Container.GetChild(i).gameObject);
            }
        }

        if (Enemy_Container.childCount > 0)
        {
            for (int i = 0; i < Enemy_Container.childCount; i++)
            {
                Destroy(Enemy_Container.GetChild(i).gameObject);
            }
        }
    }

    public void OpenArmyManagerWindow()
    {
        
        GPManager.instance.Active_Army_Button(GPManager.LevelNum);

            Window_Map_Manager.SetActive(false);
        ArmyManagerWindow.SetActive(true);

        DestroyAllArmy();


        // Chosen units left from the last open go back to Values[0]. Free fighters are refilled to
        // their Values[3] stock on every open.
        for(int i=0; i< fighter.Length; i++)
        {
            fighter[i].Values[0] += fighter[i].Values[1];
            fighter[i].Values[1] = 0;
            if(fighter[i].Free)
                fighter[i].Values[0] = fighter[i].Values[3];
        }
        // Labels and layout are refreshed only after the counts are reconciled, so they show the
        // returned stock.
        UpdateBoughtValues();
        UpdateChosedValues();
        ArrangeChosed_Buttons();

        ChosedArmyCount = 0;
        // Shows only the number here, while Start and btn_Back add a "Max Count: " prefix.
        MaxArmyiesCount.text = (MaxArmyCount).ToString();
    }


    /// <summary>
    /// Each entry with this name that has at least one in stock moves one unit to chosen. For
    /// example, stock 2 with 29 already chosen becomes stock 1 and chosen 1, the count reaches 30,
    /// and the label shows 0.
    /// </summary>
    public void ChoseOneToBattle(string name)
	{
		if (ChosedArmyCount < MaxArmyCount)
        {
			for (int i = 0; i < fighter.Length; i++)
            {
				if (fighter [i].Name == name && fighter [i].Values [0] - 1 >= 0) {
					fighter [i].Values [0]--;
					fighter [i].Values [1]++;
					ChosedArmyCount++;
				}
			}
				
			UpdateBoughtValues ();
			UpdateChosedValues ();
			ArrangeChosed_Buttons ();

			MaxArmyiesCount.text = (MaxArmyCount - ChosedArmyCount).ToString ();
		}
	}



	/// <summary>
	/// Reverses ChoseOneToBattle for every entry with this name that has a chosen unit, and frees
	/// one slot per match.
	/// </summary>
	public void RemoveChosedOne(string name)
	{
		if(ChosedArmyCount > 0)
        {
			for (int i = 0; i < fighter.Length; i++)
            {
				if (fighter [i].Name == name && fighter [i].Values [1] - 1 >= 0) {
					fighter [i].Values [0]++;
					fighter [i].Values [1]--;
					ChosedArmyCount--;
				}
			}

			UpdateBoughtValues ();
			UpdateChosedValues ();
			ArrangeChosed_Buttons ();

			MaxArmyiesCount.text = (MaxArmyCount - ChosedArmyCount).ToString ();
		}
	}



	/// <summary>
	/// Lays out visible chosen buttons from left to right. With a button width of 80 they sit at x
	/// = 10, 100, 190. With three visible, both containers become 3*80+30+10 = 280 wide. Each
	/// container needs a child at index 0.
	/// </summary>
	void ArrangeChosed_Buttons()
	{
		int pos = 0;
		for(int j=0; j < fighter.Length; j++)
        {
			if (fighter [j].Values [1] > 0)
            {
				fighter [j].Texts [1].transform.parent.gameObject.SetActive (true);
				RectTransform TextSizeC = fighter [j].Texts [1].transform.parent.GetComponent<RectTransform>();
				TextSizeC.anchoredPosition = new Vector2(pos * TextSizeC.sizeDelta.x + pos * 10 + extraspace, 15);

				fighter [j].Texts [2].transform.parent.gameObject.SetActive (true);
				RectTransform TextSizeG = fighter [j].Texts [2].transform.parent.GetComponent<RectTransform>();
				TextSizeG.anchoredPosition = new Vector2(pos * TextSizeG.sizeDelta.x + pos * 10 + extraspace, -2);

				pos++;
			}
			else 
			{
				fighter [j].Texts [1].transform.parent.gameObject.SetActive (false);
				fighter [j].Texts [2].transform.parent.gameObject.SetActive (false);
			}
		}

		RectTransform ChosedButtonsSize = Buttons_Chosed.GetComponent<RectTransform> ();
		ChosedButtonsSize.sizeDelta = new Vector2 (pos * Buttons_Chosed.GetChild(0).GetComponent<RectTransform>().sizeDelta.x  + pos * 10 + extraspace, ChosedButtonsSize.sizeDelta.y);

		RectTransform GamePlayButtonsSize = Buttons_GamePlay.GetComponent<RectTransform> ();
		GamePlayButtonsSize.sizeDelta = new Vector2 (pos * Buttons_GamePlay.GetChild(0).GetComponent<RectTransform>().sizeDelta.x + pos * 10 + extraspace, GamePlayButtonsSize.sizeDelta.y);
	}

        public void Show_GamePlay_Tutorial()
        {
            // The flag is stored before the tutorial is shown, so the next StartBattle call passes
            // its check.
            PlayerPrefs.SetInt("tutorial_gameplay", 1);
            GamePLay_Tutorial.SetActive(true);
        }


	public void StartBattle(string status)
    {
        // Until the tutorial flag is 1, this call only shows the tutorial and nothing else
        // changes.
        if (PlayerPrefs.GetInt("tutorial_gameplay") == 1)
        {


            bool CheckSoldierExist = false;

            Camera.main.transform.position = new Vector3(-8, 15, -16);
            Camera.main.transform.eulerAngles = new Vector3(45, 0, 0);

            GPManager.instance.PlaneName = string.Empty;
            GPManager.instance.FPlaneBlock.SetActive(false);

            // Total chosen for this battle. CalculateArmyRemainning later subtracts the remaining
            // count from it to get the destroyed count.
            FightersCount = 0;

            for (int i = 0; i < fighter.Length; i++)
            {
                FightersCount += fighter[i].Values[1];
                if (fighter[i].Texts[2] != null)
                    fighter[i].Texts[2].text = fighter[i].Values[1].ToString();

                if (fighter[i].Values[1] > 0)
                    CheckSoldierExist = true;
            }

            // With nothing chosen, no battle starts, but ChosedArmyCount is still reset below.
            if (CheckSoldierExist)
            {
                Player_Gate.GetComponent<Destroy_Gate>().RestartLevel();
                Enemy_Gate.GetComponent<Destroy_Gate>().RestartLevel();

                DayNightManager.instance.StartChanges();

                GPManager.LevelCompleted = false;
                GPManager.LevelLost = false;

                if (GPManager.LevelNum >= 30)
                {
                    GPManager.instance.Luncher_Button.SetActive(true);
                }

                // Any status other than "offline" opens the search window and asks the database
                // for an opponent; the battle itself does not start here.
                if (status == "offline")
                {
                    GPManager.StartBattle = true;
                    GPManager.instance.PlayMusic("gameplay");
                    PC_Plans.instance.StartLevel(GPManager.LevelNum);
                    ArmyManagerWindow.SetActive(false);
                    Buttons_GamePlay.parent.parent.gameObject.SetActive(true);

                }
                else
                {
                    Window_SearchingForFighter.SetActive(true);
                    DataBase.instance.Send_To_DB("searchforplayer");
                }


                // Both offline and online starts show the interstitial and clear any highlighted
                // gameplay button.
                Admob.instance.ShowInterstitial();
                for (int bc = 0; bc < Buttons_GamePlay.childCount; bc++)
                {
                    Buttons_GamePlay.GetChild(bc).GetComponent<Image>().color = NormalButtonColor;
                }

            }

            ChosedArmyCount = 0;
        }
        else
        {
            Show_GamePlay_Tutorial();
        }
    }

	
	public void StartOnlineBattle()
	{
		Window_SearchingForFighter.SetActive(false);
		GPManager.instance.PlayMusic ("gameplay");

		Buttons_GamePlay.parent.parent.gameObject.SetActive (true);

		// int.Parse throws if PCPlayerLevel is not a whole number, which would leave the search
		// window closed and the battle flag unset.
		PC_Plans.instance.StartLevel (int.Parse (DataBase.instance.PCPlayerLevel));

		ArmyManagerWindow.SetActive (false);

		ChosedArmyCount = 0;

		GPManager.StartBattle = true;
	}

	

	/// <summary>
	/// Resets every gameplay button before highlighting; the given button does not have to be one
	/// of them.
	/// </summary>
	public void Button_ChangeColor(Button button)
	{
		for (int i = 0; i < Buttons_GamePlay.childCount; i++)
        {
			Buttons_GamePlay.GetChild(i).GetComponent<Image>().color = NormalButtonColor;
		}

		button.GetComponent<Image>().color = SelectedButtonColor;
	}



	public void CalculateArmyRemainning(string status)
	{
		// Remaining means units still alive under Player_Container plus chosen units that were
		// never deployed. For example, with 10 chosen, 6 deployed and 2 of those destroyed,
		// remaining is 4 + 4 = 8, destroyed shows 2, and stock gains 8.
		FightersRemainingCount = Player_Container.childCount;

		for(int i=0; i< fighter.Length; i++)
        {
			FightersRemainingCount += fighter [i].Values [1];
			// Must run after the battle. Values[1] and Values[2] are cleared once credited, so a
			// later open or battle does not credit them again.
			fighter [i].Values [0] += fighter [i].Values [1] + fighter [i].Values [2];
			fighter [i].Values [1] = fighter [i].Values [2] = 0;
		}

		// Any status other than "win" fills the lose window. The extra-coin amount, 100 or 150
		// online, is only written to the label here.
		if(status == "win")
        {
			GPManager.instance.Window_Win.transform.Find ("MessageBox/ArmyCount_count").GetComponent<Text> ().text = FightersCount.ToString();
			GPManager.instance.Window_Win.transform.Find ("MessageBox/ArmyDestoy_count").GetComponent<Text> ().text = (FightersCount - FightersRemainingCount).ToString();
			GPManager.instance.Window_Win.transform.Find ("MessageBox/ArmyRemaining_count").GetComponent<Text> ().text = FightersRemainingCount.ToString();

			int Extra = 100;
			if (GPManager.OnlineBattle) {
				Extra = 150;
			}

			GPManager.instance.Window_Win.transform.Find ("MessageBox/ExtraCoins").GetComponent<Text> ().text = Extra.ToString();
		}
		else
        {
			GPManager.instance.Window_Lose.transform.Find ("MessageBox/ArmyCount_count").GetComponent<Text> ().text = FightersCount.ToString();
			GPManager.instance.Window_Lose.transform.Find ("MessageBox/ArmyDestoy_count").GetComponent<Text> ().text = (FightersCount - FightersRemainingCount).ToString();
			GPManager.instance.Window_Lose.transform.Find ("MessageBox/ArmyRemaining_count").GetComponent<Text> ().text = FightersRemainingCount.ToString();
		}
	}




	/// <summary>
	/// Entries whose text is null are skipped, so a type can go without a label.
	/// </summary>
	public void UpdateBoughtValues()
	{
		for (int i = 0; i < fighter.Length; i++)
        {
			if(fighter[i].Texts[0] != null)
				fighter [i].Texts [0].text = fighter [i].Values [0].ToString ();
		}
	}


	public void UpdateChosedValues()
	{
		for (int i = 0; i < fighter.Length; i++)
        {
			if(fighter[i].Texts[1] != null)
				fighter [i].Texts [1].text = fighter [i].Values [1].ToString ();
		}
	}

	/// <summary>
	/// Shows chosen counts on the gameplay buttons; StartBattle writes the same values when a
	/// battle begins.
	/// </summary>
	public void UpdateChosedValues_GamePlay()
	{
		for (int i = 0; i < fighter.Length; i++)
        {
			if(fighter[i].Texts[2] != null)
				fighter [i].Texts [2].text = fighter [i].Values [1].ToString ();
		}
	}

	/// <summary>
	/// Returns true if any entry with this name still had a chosen unit, moving one from chosen to
	/// deployed. False means nothing should be spawned.
	/// </summary>
	public bool CreateFighterInGamePlay(string name)
	{
		bool Created = false;
		for (int i = 0; i < fighter.Length; i++)
        {
			if (fighter [i].Name == name && fighter [i].Values [1] > 0) {
				Created = true;
				fighter [i].Values [1]--;
				if (fighter [i].Values [1] < 0)
					fighter [i].Values [1] = 0;
				
				fighter [i].Values [2]++;
			}
		}

		return Created;
	}

	public void DestroyedFighter(string name)
	{
		// Drops the last seven characters, the length of the "(Clone)" suffix that Unity's
		// Instantiate adds; a name shorter than seven throws.
		name = name.Substring (0, name.Length - 7);

		for (int i = 0; i < fighter.Length; i++)
        {
			if (fighter [i].Name == name) {
				fighter [i].Values [2]--;
			}

			// The zero floor is applied to every entry on each call, not only to the one that
			// matched.
			if (fighter [i].Values [2] < 0)
				fighter [i].Values [2] = 0;
		}
	}




}
