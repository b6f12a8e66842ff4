// Builds the scene "War_Scene": the world map, the battlefield, the managers and the windows with their buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the battle scene in code and sets every manager's Inspector fields from the objects
    /// made here. Scene objects are created before the managers' fields are filled, so every
    /// reference assigned below already exists.
    /// </summary>
    static class WarScene
    {
        // Label (GamePlayMenuManager.menuObjects field), English, Arabic.
        static readonly string[][] Strings =
        {
            new[] { "OpenMenuBtn", "Menu", "القائمة" },
            new[] { "PauseMenu_Title", "Paused", "توقف مؤقت" },
            new[] { "PauseMenu_ResumeBtn", "Resume", "استئناف" },
            new[] { "PauseMenu_RestartBtn", "Restart", "إعادة" },
            new[] { "PauseMenu_MainMenuBtn", "Main Menu", "القائمة الرئيسية" },
            new[] { "PauseMenu_SettingsBtn", "Language", "اللغة" },
            new[] { "PauseMenu_QuitBtn", "Quit", "خروج" },
            new[] { "WinLevel_Text", "You Win!", "لقد فزت!" },
            new[] { "WinLevel_Next", "Next", "التالي" },
            new[] { "LoseLevel_Text", "You Lose!", "لقد خسرت!" },
            new[] { "LoseLevel_TryAgain", "Try Again", "حاول مرة أخرى" },
            new[] { "LoseLevel_Menu", "Map", "الخريطة" },
            new[] { "Win_ArmyCount", "Army", "الجيش" },
            new[] { "Win_DestroiedCount", "Destroyed", "المدمر" },
            new[] { "Win_RemainingCount", "Remaining", "المتبقي" },
            new[] { "Lose_ArmyCount", "Army", "الجيش" },
            new[] { "Lose_DestroiedCount", "Destroyed", "المدمر" },
            new[] { "Lose_RemainingCount", "Remaining", "المتبقي" },
        };

        // The battlefield's rows (z): placement tiles and enemy spawn points share them.
        static readonly float[] Rows = { -7, -4, -1, 2, 5, 8 };

        public static void Build()
        {
            // The roster, removal and placing buttons are built in Prefabs.Fighters order. The
            // same index i addresses ArmyManager.fighter.
            string[] names = Prefabs.Fighters;

            // World: camera (at the map view), light, event system, ground, containers, gates.
            GameObject cam = Ui.Obj("Main Camera", null, -84, 14, -11);
            // The MainCamera tag makes Camera.main return this camera, which the "click" command
            // projects through. It starts at x -84, above the world-map points.
            cam.tag = "MainCamera";
            cam.transform.eulerAngles = new Vector3(60, 0, 0);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraNoise>();
            GameObject sun = Ui.Obj("Directional Light");
            sun.transform.eulerAngles = new Vector3(60, 150, 0);
            sun.AddComponent<Light>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject ground = Ui.Obj("Ground", null, 8, -0.1f, 1);
            // The 110 × 0.2 × 24 box centred at (8, −0.1, 1) spans x −47 to 63 and z −11 to 13.
            // That covers both gates (x −10 and 45) and every row (z −7 to 8).
            ground.tag = "Pathes";
            ground.AddComponent<BoxCollider>().size = new Vector3(110, 0.2f, 24);
            Transform players = Ui.Obj("Player_Container").transform;
            Transform enemies = Ui.Obj("Enemy_Container").transform;
            // The gates bound the field: placement tiles sit at x −6 and −2, and enemy spawn
            // points at 36 or 39 between them.
            Transform playerGate = Gate("Player_Gate", -10);
            Transform enemyGate = Gate("Enemy_Gate", 45);

            // Placement tiles on the left, spawn points and their fire lines on the right.
            Transform tiles = Ui.Obj("Tiles").transform;
            Transform points = Ui.Obj("Enemy_Points").transform;
            Transform lines = Ui.Obj("Enemy_FireLines").transform;
            // Each of the six rows gets two placement tiles, one spawn point and that point's fire
            // line, all at the row's z.
            for (int r = 0; r < Rows.Length; r++)
            {
                for (int c = 0; c < 2; c++)
                {
                    // Tiles are numbered 1 to 12 row by row as r × 2 + c + 1. Row 2, column 1 is
                    // Tile_6, at x −2 and z −1.
                    GameObject tile = Ui.Obj("Tile_" + (r * 2 + c + 1), tiles, c == 0 ? -6 : -2, 0, Rows[r]);
                    tile.tag = "DontSelect";
                    // Tile boxes are 2.6 wide while rows are 3 apart, which leaves a 0.4 gap
                    // between neighbouring tiles.
                    tile.AddComponent<BoxCollider>().size = new Vector3(2.6f, 0.1f, 2.6f);
                    tile.AddComponent<CreateSelected>().PlayerContainer = players;
                }
                // Spawn x alternates by row: even rows use 36 and odd rows 39. For example,
                // Point_4 (r = 3) sits at (39, 0, 2).
                float x = 36 + 3 * (r % 2);
                Ui.Obj("Point_" + (r + 1), points, x, 0, Rows[r]);
                // Each fire line lies 10 units toward the player side of its spawn point, at y
                // 0.05 just above the ground, with its renderer off at the start.
                GameObject line = Ui.Obj("FireLine_" + (r + 1), lines, x - 10, 0.05f, Rows[r]);
                line.AddComponent<MeshRenderer>().enabled = false;
                line.AddComponent<Hide_Enemy_FireLine>();
            }
            // Both markers start at z −20, outside the ground's z range. The player's marker is
            // hidden and the PC's is shown.
            Transform playerTarget = Marker("PlaneTarget_Player", false);
            Transform pcTarget = Marker("PlaneTarget_PC", true);

            // World map: 51 points on a winding road in view of the map camera, the marker and the tank.
            Transform map = Ui.Obj("Points_Map").transform;
            for (int i = 0; i <= 50; i++)
            {
                // Points are laid in rows of 11; even rows run column 0 to 10 and odd rows 10 to
                // 0, making a winding road. Point_10 is row 0, column 10, at (−71.5, 0, −6), and
                // Point_11 is row 1, column 10, directly behind it at z −3.
                int row = i / 11, col = row % 2 == 0 ? i % 11 : 10 - i % 11;
                Ui.Obj("Point_" + i, map, -84 + (col - 5) * 2.5f, 0, -6 + row * 3);
            }
            GameObject select = Ui.Obj("Select_Map");
            select.AddComponent<MeshRenderer>();
            select.AddComponent<SelectedPoint_Flash>();
            Transform tankMap = Ui.Obj("Tank_Map").transform;

            // The two strikes: the enemy's timed strike on all players and the player's launcher.
            Transform canvas = Ui.Window("Canvas", null, true).transform;
            // Canvas exists by now, so Flash can parent the flash images under it. Both strike
            // objects start inactive.
            GameObject strikePlayers = Strike("Destroy_All_Player");
            Destroy_All_Player dap = strikePlayers.AddComponent<Destroy_All_Player>();
            dap.PlaersContainer = players;
            dap.FlashLigh = Flash("Flash_Player", canvas);
            // The launcher button activates this enemy strike directly, while PC_Plans receives
            // the player strike as DestroyAllPlayers.
            GameObject strikeEnemies = Strike("Destroy_All_enemy");
            Destroy_All_enemy dae = strikeEnemies.AddComponent<Destroy_All_enemy>();
            dae.EnemiesContainer = enemies;
            dae.FlashLigh = Flash("Flash_Enemy", canvas);

            // Managers.
            GameObject gpo = Ui.Obj("GPManager");
            // The music source lives on the GPManager object; its clip and loop flag are set in
            // the Inspector-values section below.
            AudioSource music = gpo.AddComponent<AudioSource>();
            GPManager gp = gpo.AddComponent<GPManager>();
            ArmyManager am = Ui.Obj("ArmyManager").AddComponent<ArmyManager>();
            PC_Plans pc = Ui.Obj("PC_Plans").AddComponent<PC_Plans>();
            DataBase db = Ui.Obj("DataBase").AddComponent<DataBase>();
            Admob ad = Ui.Obj("Admob").AddComponent<Admob>();
            DayNightManager dn = Ui.Obj("DayNightManager").AddComponent<DayNightManager>();
            PurchaseManager pm = Ui.Obj("PurchaseManager").AddComponent<PurchaseManager>();
            GamePlayMenuManager gpm = Ui.Obj("GamePlayMenuManager").AddComponent<GamePlayMenuManager>();
            // labels collects the texts whose names are fields of GamePlayMenuManager.menuObjects,
            // from the panel, the win and lose boxes and the pause menu.
            Dictionary<string, object> labels = new Dictionary<string, object>();

            // Windows.
            GameObject mapWindow = Ui.Window("Window_Map", canvas, true);
            // Only Window_Map starts shown among these; buttons and managers open the rest.
            GameObject army = Ui.Window("Window_Army", canvas);
            GameObject panel = Ui.Window("GamePlayPanel", canvas);
            GameObject block = Ui.Window("FPlaneBlock", canvas);
            GameObject tutorial = Ui.Window("Window_Tutorial", canvas);
            GameObject win = Ui.Window("Window_Win", canvas);
            GameObject lose = Ui.Window("Window_Lose", canvas);
            GameObject finished = Ui.Window("Window_WinningScreen", canvas);
            GameObject menu = Ui.Window("GameplayMenu", canvas);
            GameObject searching = Ui.Window("Window_Searching", canvas);
            GameObject versus = Ui.Window("Window_PlayerVSCom", canvas);
            GameObject list = Ui.Window("Window_ListPlayers", canvas);
            GameObject user = Ui.Window("Window_UserName", canvas);
            GameObject loading = Ui.Window("Window_Loading", canvas);
            GameObject shop = Ui.Window("Window_Shop", canvas);

            Transform t = mapWindow.transform;
            Ui.Btn("OpenArmyManagerWindow", t, am.OpenArmyManagerWindow);
            Ui.Btn("OpenWindow", t, pm.OpenWindow);
            Ui.Btn("Open_List_Player", t, db.Open_List_Player);
            // One press both requests and shows the rewarded video, in that order.
            Ui.Btn("RequestRewardBasedVideo", t, () => { ad.RequestRewardBasedVideo(); ad.ShowRewardBasedVideo(); });
            Ui.Btn("QuitGame", t, gp.QuitGame);

            // Roster: owned counts on the unlock buttons, the chosen row, the cap, the starts.
            t = army.transform;
            // MaxCount becomes ArmyManager.MaxArmyiesCount below.
            Text maxCount = Ui.Label("MaxCount", t);
            Transform unlock = Ui.Obj("ArmyManagerButtons", t).transform;
            // Buttons_Chosed is created active inside a window that starts hidden, so it shows
            // whenever Window_Army opens.
            Transform chosen = Ui.Window("Buttons_Chosed", t, true).transform;
            Ui.Size(chosen, 0, 80);
            // The offline start prepares the PC's plans before ArmyManager.StartBattle runs; the
            // online start skips that step.
            Ui.Btn("StartBattle_offline", t, () => { pc.PrapierPcPlanesForOfflilneBattle(); am.StartBattle("offline"); });
            Ui.Btn("StartBattle_online", t, () => am.StartBattle("online"));
            // am.btn_Back runs first, then the roster hides and the map window reappears.
            Ui.Btn("btn_Back", t, () => { am.btn_Back(); army.SetActive(false); mapWindow.SetActive(true); });

            // Gameplay panel: the placing row (Buttons_GamePlay.parent.parent is the panel), strikes, menu.
            t = panel.transform;
            // Buttons_GamePlay is active inside the hidden panel, so its placing buttons appear
            // once GamePlayPanel is shown.
            Transform placing = Ui.Window("Buttons_GamePlay", Ui.Obj("Scroll", t).transform, true).transform;
            Ui.Size(placing, 0, 80);
            // Selecting FPlane_1 also shows FPlaneBlock.
            Ui.Btn("SelectPlaceToPlaneShooting_FPlane_1", t, () => { gp.SelectPlaceToPlaneShooting("FPlane_1"); block.SetActive(true); });
            GameObject launcher = Ui.Btn("Luncher_Button", t, () => strikeEnemies.SetActive(true)).gameObject;
            // The launcher starts hidden and is handed to GPManager as Luncher_Button.
            launcher.SetActive(false);
            // This button opens the pause menu first, then calls gpm.Resume(0).
            Ui.Label("OpenMenuBtn", Ui.Btn("Resume_0", t, () => { menu.SetActive(true); gpm.Resume(0); }).transform, "", labels);

            ArmyManager.Fighters[] fighters = new ArmyManager.Fighters[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // n is declared inside the loop, so each of this fighter's three button lambdas
                // keeps its own name.
                string n = names[i];
                // Only indices 0 and 1 (Tank_1, Car_1) are free, with Values {20, 0, 0, 20}; the
                // rest start at {5, 0, 0, 0}. The owned text shows Values[0].
                bool free = i < 2;
                int[] values = free ? new[] { 20, 0, 0, 20 } : new[] { 5, 0, 0, 0 };
                Button pick = Ui.Btn("ChoseOneToBattle_" + n, unlock, () => am.ChoseOneToBattle(n));
                Text owned = Ui.Label("Count", pick.transform, values[0].ToString());
                // Locked fighters get a non-interactable pick button, which Game.Press skips, and
                // their owned count is hidden.
                if (i >= 2)
                {
                    pick.interactable = false;
                    owned.gameObject.SetActive(false);
                }
                Button remove = Ui.Btn("RemoveChosedOne_" + n, chosen, () => am.RemoveChosedOne(n));
                Ui.Size(remove, 80, 80);
                Button place = Ui.Btn("SelectedObject_" + n, placing);
                // The listener refers to its own button, so it is added after place exists rather
                // than passed to Ui.Btn.
                place.onClick.AddListener(() => { gp.SelectedObject(n); am.Button_ChangeColor(place); });
                Ui.Size(place, 80, 80);
                fighters[i] = new ArmyManager.Fighters
                {
                    Name = n, Free = free, Values = values,
                    Texts = new[] { owned, Ui.Label("Count", remove.transform, "0"), Ui.Label("Count", place.transform, "0") },
                };
            }

            // Gameplay tutorial: three pages, paged both ways.
            t = tutorial.transform;
            Tutorials tu = tutorial.AddComponent<Tutorials>();
            tu.ImagePrev = Ui.Obj("Image", t).AddComponent<RawImage>();
            tu.IndexPage = Ui.Label("Page", t);
            // The three blank pages match the two paging buttons, which step by +1 and −1.
            tu.Images = new[] { Ui.Tex(), Ui.Tex(), Ui.Tex() };
            Ui.Btn("GamePlay_Tutorials_1", t, () => tu.GamePlay_Tutorials(1));
            Ui.Btn("GamePlay_Tutorials_-1", t, () => tu.GamePlay_Tutorials(-1));
            Ui.Btn("Close_Tutorial", t, Ui.SetActive(tutorial, false));

            // Win and lose windows, read by ArmyManager.CalculateArmyRemainning under "MessageBox/".
            t = Ui.Obj("MessageBox", win.transform).transform;
            Ui.Label("WinLevel_Text", t, "", labels);
            // Results adds the heading labels and their count texts under this MessageBox.
            Results(t, "Win", labels);
            Ui.Label("ExtraCoins", t, "0");
            // The win window hides before gp.SaveGame("win") runs.
            Ui.Label("WinLevel_Next", Ui.Btn("SaveGame_win", t, () => { win.SetActive(false); gp.SaveGame("win"); }).transform, "", labels);
            t = Ui.Obj("MessageBox", lose.transform).transform;
            Ui.Label("LoseLevel_Text", t, "", labels);
            Results(t, "Lose", labels);
            Ui.Label("LoseLevel_Menu", Ui.Btn("SaveGame_lose", t, () => { lose.SetActive(false); gp.SaveGame("lose"); }).transform, "", labels);
            // Try Again calls gp.RestartLevel without hiding the lose window here.
            Ui.Label("LoseLevel_TryAgain", Ui.Btn("RestartLevel", t, gp.RestartLevel).transform, "", labels);

            // The finished screen after level 50.
            t = finished.transform;
            GameObject coins = Ui.Label("Coins_Message", t, "You won 1000 coins!").gameObject;
            Ui.Btn("Back_TO_Map_After_Game_End", t, gp.Back_TO_Map_After_Game_End);

            // Gameplay menu (Escape toggles it; Resume_0 opens it and freezes the battle).
            t = menu.transform;
            Ui.Label("PauseMenu_Title", t, "", labels);
            // The reverse of Resume_0: gpm.Resume(1) runs first, then the menu hides.
            Ui.Label("PauseMenu_ResumeBtn", Ui.Btn("Resume_1", t, () => { gpm.Resume(1); menu.SetActive(false); }).transform, "", labels);
            Ui.Label("PauseMenu_RestartBtn", Ui.Btn("Restart", t, gpm.Restart).transform, "", labels);
            Ui.Label("PauseMenu_MainMenuBtn", Ui.Btn("GoToMainMenu", t, () => gpm.GoToMainMenu("MainMenu")).transform, "", labels);
            Ui.Label("PauseMenu_SettingsBtn", t, "", labels);
            for (int i = 0; i < 2; i++)
            {
                // The same per-iteration copy as in MainMenu. Without it, both buttons would pass
                // 2.
                int num = i;
                Ui.Btn("ChoseLanguage_" + i, t, () => gpm.ChoseLanguage(num));
            }
            // Each scene builds its own AppQuit button, so "press AppQuit" finds the one in the
            // active scene.
            Ui.Label("PauseMenu_QuitBtn", Ui.Btn("AppQuit", t, gpm.AppQuit).transform, "", labels);
            Ui.Btn("CompanySite", t, gpm.CompanySite);

            // Online: searching, player against player, the leaderboard, the user name, loading.
            t = Ui.Obj("Window", versus.transform).transform;
            Ui.Label("Player", t);
            Ui.Label("Com", t);
            t = list.transform;
            Transform rows = Ui.Obj("List_10_Players", t).transform;
            // Ten rows, Row_1 to Row_10, each a Text with Level and Wins texts under it, all under
            // List_10_Players.
            for (int i = 1; i <= 10; i++)
            {
                Transform row = Ui.Label("Row_" + i, rows).transform;
                Ui.Label("Level", row);
                Ui.Label("Wins", row);
            }
            db.PlayerNameUI = Ui.Label("PlayerName", t);
            db.PlayerLevelUI = Ui.Label("PlayerLevel", t);
            db.PlayerWinsUI = Ui.Label("PlayerWins", t);
            Ui.Btn("Close_ListPlayers", t, Ui.SetActive(list, false));
            t = user.transform;
            // The name field is not stored on DataBase; the save button's lambda passes it in,
            // while the email field is assigned to a field.
            InputField nameField = Ui.Obj("InputField_Name", t).AddComponent<InputField>();
            db.emailInputField = Ui.Obj("InputField_Email", t).AddComponent<InputField>();
            db.ErrorMessage = Ui.Label("ErrorMessage", t);
            Ui.Btn("Btn_SaveUserName", t, () => db.Btn_SaveUserName(nameField));
            Ui.Btn("Close_UserName", t, Ui.SetActive(user, false));

            // Shop: a few items, each panel laid out as PurchaseManager.CalculateValues reads it.
            t = shop.transform;
            pm.currentLevel = Ui.Label("CurrentLevel", t);
            // The three items use fighters 2, 3 and 4 (Tank_2, Car_2 and Tank_3), with levels "4",
            // "7" and "10".
            pm.Purchase = new[] { Item(t, fighters[2], "30", "3", "Shell", "4"), Item(t, fighters[3], "20", "4", "Rocket", "7"), Item(t, fighters[4], "35", "3", "Shell", "10") };
            Ui.Btn("Close_Shop", t, Ui.SetActive(shop, false));

            // Inspector values.
            music.clip = Ui.Clip("MapWorldMusic", 60);
            music.loop = true;
            // MapWorldMusic is the same clip already on the music source. The other clips are new:
            // 60 seconds for gameplay and finish, 3 for win and lose.
            gp.MapWorldMusic = music.clip;
            gp.GamePlayMusic = Ui.Clip("GamePlayMusic", 60);
            gp.WinMusic = Ui.Clip("WinMusic", 3);
            gp.LoseMusic = Ui.Clip("LoseMusic", 3);
            gp.FinishGameMusic = Ui.Clip("FinishGameMusic", 60);
            gp.Window_Win = win;
            gp.Window_Lose = lose;
            gp.GameplayMenu = menu;
            gp.Window_WinningScreen = finished;
            gp.Winning_Coins_Message = coins;
            // GPManager gets the hidden player marker; PC_Plans gets the shown PC marker below.
            gp.PlaneTarget = playerTarget;
            gp.ArmyManagerButtons = unlock;
            gp.FPlaneBlock = block;
            gp.Luncher_Button = launcher;

            am.Window_Map_Manager = mapWindow;
            am.Window_SearchingForFighter = searching;
            am.GamePLay_Tutorial = tutorial;
            am.ArmyManagerWindow = army;
            am.Buttons_Chosed = chosen;
            am.Buttons_GamePlay = placing;
            am.MaxArmyiesCount = maxCount;
            am.Player_Container = players;
            am.Enemy_Container = enemies;
            am.Player_Gate = playerGate;
            am.Enemy_Gate = enemyGate;
            am.Tank_Map = tankMap;
            am.Select_Map = select.transform;
            am.Points_Map = map;
            // fighters is complete here, and its order matches the buttons built in the roster
            // loop.
            am.fighter = fighters;

            pc.Postions = points;
            pc.Postions_fireLine = lines;
            pc.EnemiesContainer = enemies;
            pc.PlaneTarget = pcTarget;
            pc.DestroyAllPlayers = strikePlayers;
            // Level 0 is the one plan written by hand; the others are filled when a battle starts.
            pc.Levels.Add(new PC_Plans.LevelsPlans { Name = "Level 0", CreatingTime = 3.5f, Tank1 = 4, Car1 = 4 });
            // Levels 1 to 50 follow Level 0, so each level number equals its list index.
            for (int i = 1; i <= 50; i++)
            {
                pc.Levels.Add(new PC_Plans.LevelsPlans { Name = "Level " + i });
            }

            db.Windwo_UserName = user;
            db.Window_ListPlayers = list;
            db.LoadingScreen = loading;
            db.Window_PlayerVSCom = versus;
            db.List_10_Players = rows;
            db.PCPlayerList = new List<DataBase.PCPlayersList>();

            ad.Android = new Admob.Admob_IDs { Banner = "banner-test", Interstitial = "interstitial-test", Rewarded = "rewarded-test" };

            dn.Ground = new Material("Ground");
            dn.Wall = new Material("Wall");
            dn.Mountain1 = new Material("Mountain1");
            dn.Mountain2 = new Material("Mountain2");
            dn.Buildings = new Material("Buildings");
            dn.GroundTexture = new[] { Ui.Tex(), Ui.Tex() };
            // Three lighting sets, each pairing a sun angle with a ground tint. The third has a
            // low sun at 5° and a bluish ground (0.4, 0.4, 0.6).
            dn.Levels = new[]
            {
                new DayNightManager.level { Sun = new Vector3(50, 150, 0), GroundColor = new Color(1, 1, 1, 1) },
                new DayNightManager.level { Sun = new Vector3(15, 220, 0), GroundColor = new Color(1, 0.8f, 0.6f, 1) },
                new DayNightManager.level { Sun = new Vector3(5, 90, 0), GroundColor = new Color(0.4f, 0.4f, 0.6f, 1) },
            };

            pm.PurchaseManagerWindow = shop;

            // labels now holds every localized label from this scene, and Fill stores each in the
            // menuObjects field of the same name.
            gpm.MenuObjects = Ui.Fill<GamePlayMenuManager.menuObjects>(labels);
            gpm.Languages = new List<GamePlayMenuManager.languages>();
            for (int lang = 0; lang < 2; lang++)
            {
                Dictionary<string, object> s = new Dictionary<string, object>();
                // As in MainMenu, minus the flag: one struct per language with its name and one
                // string per Strings row.
                s["LanguageName"] = lang == 0 ? "English" : "العربية";
                foreach (string[] row in Strings)
                {
                    s[row[0]] = row[1 + lang];
                }
                gpm.Languages.Add(Ui.Fill<GamePlayMenuManager.languages>(s));
            }
        }

        /// <summary>A gate across the whole battlefield width, with its health bar.</summary>
        static Transform Gate(string name, float x)
        {
            GameObject gate = Ui.Obj(name, null, x, 3, 1);
            // The tag comes from the name: "Player" for Player_Gate, "Enemy" for any other name.
            gate.tag = name == "Player_Gate" ? "Player" : "Enemy";
            // The box is centred at z 1, so its 22-unit depth spans z −10 to 12, across all six
            // rows.
            gate.AddComponent<BoxCollider>().size = new Vector3(1, 7, 22);
            // Prefabs.Effect must already be set; Game.Boot runs Prefabs.Register before any scene
            // loads.
            gate.AddComponent<Destroy_Gate>().Effect = Prefabs.Effect;
            // The bar sits 4 above the gate centre, at world y 7, with a wider 3 × 0.3 × 0.3
            // ValueBar.
            GameObject bar = Ui.Obj("ProgressBar", gate.transform, 0, 4, 0);
            bar.AddComponent<ProgressBar>();
            Ui.Obj("ValueBar", bar.transform).transform.localScale = new Vector3(3, 0.3f, 0.3f);
            return gate.transform;
        }

        /// <summary>An air-strike marker: hidden by the first missile to reach it; units drive over it.</summary>
        static Transform Marker(string name, bool shown)
        {
            GameObject m = Ui.Obj(name, null, 0, 0, -20);
            // The markers share the ground's "Pathes" tag. Their small trigger, radius 0.25, is
            // what the check component on them reacts to.
            m.tag = "Pathes";
            m.AddComponent<MeshRenderer>().enabled = shown;
            SphereCollider c = m.AddComponent<SphereCollider>();
            c.radius = 0.25f;
            c.isTrigger = true;
            m.AddComponent<Check_Plane_Missle>();
            return m.transform;
        }

        /// <summary>A strike object, hidden until used; its sound (about 2 s) plays before it lands.</summary>
        static GameObject Strike(string name)
        {
            GameObject go = Ui.Obj(name);
            // Each strike gets a two-second clip named after it, and the object stays hidden until
            // something activates it.
            go.AddComponent<AudioSource>().clip = Ui.Clip(name, 2);
            go.SetActive(false);
            return go;
        }

        static GameObject Flash(string name, Transform canvas)
        {
            // The flash is a hidden Image under the canvas, driven by Flash_Luancher.
            GameObject go = Ui.Window(name, canvas);
            go.AddComponent<Image>();
            go.AddComponent<Flash_Luancher>();
            return go;
        }

        static void Results(Transform box, string side, Dictionary<string, object> labels)
        {
            // Only the side-prefixed headings go into labels. The count texts keep the same names
            // in both boxes and are left out, so the Win and Lose boxes do not overwrite each
            // other's entries.
            Ui.Label(side + "_ArmyCount", box, "", labels);
            Ui.Label("ArmyCount_count", box, "0");
            Ui.Label(side + "_DestroiedCount", box, "", labels);
            Ui.Label("ArmyDestoy_count", box, "0");
            Ui.Label(side + "_RemainingCount", box, "", labels);
            Ui.Label("ArmyRemaining_count", box, "0");
        }

        static PurchaseManager.PurchaseItems Item(Transform shop, ArmyManager.Fighters f, string shield, string engine, string weapon, string level)
        {
            // The item panel's child names are fixed: ImageView, then Panel_properties with seven
            // property texts and Panel_purchase with three, all starting empty.
            Transform ui = Ui.Obj("Item_" + f.Name, shop).transform;
            Ui.Obj("ImageView", ui).AddComponent<RawImage>();
            Transform props = Ui.Obj("Panel_properties", ui).transform;
            foreach (string n in new[] { "Shield", "Engine", "Weapon", "Fire_Line", "Fire_Circle", "Firing_Rate", "Damage" })
            {
                Ui.Label(n, props);
            }
            Transform buy = Ui.Obj("Panel_purchase", ui).transform;
            foreach (string n in new[] { "Text_level", "Text_CurrentCount", "Text_Cost" })
            {
                Ui.Label(n, buy);
            }
            // FireLine, FireCircle, FiringRate, Damage and PurchaseCoins are the same for every
            // item. CurrentPurchaseCount is the fighter's Texts[0], the same Text shown on its
            // roster unlock button, and ID is the fighter's name.
            return new PurchaseManager.PurchaseItems
            {
                PurchaseUI = ui, Image = Ui.Tex(), Shield = shield, Engine = engine, Weapon = weapon, FireLine = "6",
                FireCircle = "5", FiringRate = "1", Damage = "3", Level = level, CurrentPurchaseCount = f.Texts[0],
                PurchaseCoins = "500", ID = f.Name,
            };
        }
    }
}
