// Builds the scene "MainMenu": GameMainMenu with its labels in two languages, and the menu's windows and buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the menu scene in code and sets GameMainMenu's fields as the Inspector would. Each
    /// row of Strings is keyed by a field name that must exist in both GameMainMenu.menuObjects and
    /// GameMainMenu.languages, because Ui.Fill looks fields up by name.
    /// </summary>
    static class MainMenu
    {
        // Label (GameMainMenu.menuObjects field), English, Arabic.
        static readonly string[][] Strings =
        {
            new[] { "Game_Title", "Tank Battle", "معركة الدبابات" },
            new[] { "Game_ContinueBtn", "Continue", "متابعة" },
            new[] { "Game_StartOverBtn", "Start Over", "ابدأ من جديد" },
            new[] { "Game_OptionsBtn", "Options", "الخيارات" },
            new[] { "Game_QuitBtn", "Quit", "خروج" },
            new[] { "QuitConfirm_Text", "Do you really want to quit?", "هل تريد الخروج حقا؟" },
            new[] { "QuitConfirm_Yes", "Yes", "نعم" },
            new[] { "QuitConfirm_No", "No", "لا" },
            new[] { "Options_Title", "Options", "الخيارات" },
            new[] { "Options_LanguagesBtn", "Languages", "اللغات" },
            new[] { "Options_QualityBtn", "Quality", "الجودة" },
            new[] { "Options_CloseBtn", "Close", "إغلاق" },
            new[] { "Quality_TitleBtn", "Quality", "الجودة" },
            new[] { "Quality_FastestBtn", "Fastest", "الأسرع" },
            new[] { "Quality_FastBtn", "Fast", "سريع" },
            new[] { "Quality_SimpleBtn", "Simple", "بسيط" },
            new[] { "Quality_GoodBtn", "Good", "جيد" },
            new[] { "Quality_BeautifulBtn", "Beautiful", "جميل" },
            new[] { "Quality_FantasticBtn", "Fantastic", "رائع" },
            new[] { "Quality_CloseBtn", "Close", "إغلاق" },
            new[] { "RateApp", "Do you like the game? Rate it!", "هل أعجبتك اللعبة؟ قيمها الآن" },
            new[] { "Loading_pleaseWait", "Loading, please wait...", "جار التحميل، يرجى الانتظار" },
        };

        /// <summary>
        /// The position in this array is the quality index. Button SetQuality_i calls
        /// gm.SetQuality(i), so "Fastest" is 0 and "Fantastic" is 5, and each label key is built as
        /// "Quality_" + name + "Btn".
        /// </summary>
        static readonly string[] Qualities = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static void Build()
        {
            // The event system lets pointer input reach the buttons. The "press" command calls
            // onClick itself and does not go through it.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameMainMenu gm = new GameObject("GameMainMenu").AddComponent<GameMainMenu>();
            // Canvas and Window_Menu start shown. Every other window starts hidden until a
            // button's SetActive action or GameMainMenu opens it.
            Transform canvas = Ui.Window("Canvas", null, true).transform;
            GameObject menu = Ui.Window("Window_Menu", canvas, true);
            GameObject options = Ui.Window("Window_Options", canvas);
            GameObject quality = Ui.Window("Window_Quality", canvas);
            GameObject quit = Ui.Window("Window_ConfirmQuit", canvas);
            GameObject loading = Ui.Window("Window_Loading", canvas);
            // labels collects each Text under its name, plus the LangFlag RawImage. Every key must
            // be a field of GameMainMenu.menuObjects for Ui.Fill to succeed.
            Dictionary<string, object> labels = new Dictionary<string, object>();

            // Main menu.
            Transform m = menu.transform;
            Ui.Label("Game_Title", m, "", labels);
            labels["LangFlag"] = Ui.Obj("LangFlag", m).AddComponent<RawImage>();
            // The lambda passes "War_Scene", the battle scene's name as registered by Game.Boot.
            Ui.Label("Game_ContinueBtn", Ui.Btn("ContinuePlaying", m, () => gm.ContinuePlaying("War_Scene")).transform, "", labels);
            Ui.Label("Game_StartOverBtn", Ui.Btn("StartOver", m, gm.StartOver).transform, "", labels);
            // The button names, such as Open_Options and Open_ConfirmQuit, are what "press"
            // matches. The Text children under them carry the localized wording.
            Ui.Label("Game_OptionsBtn", Ui.Btn("Open_Options", m, Ui.SetActive(options, true)).transform, "", labels);
            Ui.Label("Game_QuitBtn", Ui.Btn("Open_ConfirmQuit", m, Ui.SetActive(quit, true)).transform, "", labels);
            // RateTheApp and HideRateText are children of the RateApp text, so their paths run
            // through it and they are active only while it is.
            Text rate = Ui.Label("RateApp", m, "", labels);
            Ui.Btn("RateTheApp", rate.transform, gm.RateTheApp);
            Ui.Btn("HideRateText", rate.transform, gm.HideRateText);
            Ui.Btn("CompanySite", m, gm.CompanySite);
            Ui.Btn("FaceBook", m, gm.FaceBook);
            Ui.Btn("PrivceySite", m, gm.PrivceySite);

            // Options: the two languages and the way to the quality panel.
            Transform o = options.transform;
            Ui.Label("Options_Title", o, "", labels);
            Ui.Label("Options_LanguagesBtn", o, "", labels);
            for (int i = 0; i < 2; i++)
            {
                // A for loop shares one variable across iterations, so this copy gives each lambda
                // its own index. Without it, both buttons would pass 2, the value after the loop.
                int num = i;
                Ui.Btn("ChoseLanguage_" + i, o, () => gm.ChoseLanguage(num));
            }
            Ui.Label("Options_QualityBtn", Ui.Btn("Open_Quality", o, Ui.SetActive(quality, true)).transform, "", labels);
            Ui.Label("Options_CloseBtn", Ui.Btn("Close_Options", o, Ui.SetActive(options, false)).transform, "", labels);

            // Quality: the six levels.
            Transform q = quality.transform;
            Ui.Label("Quality_TitleBtn", q, "", labels);
            for (int i = 0; i < Qualities.Length; i++)
            {
                // The same per-iteration copy applies here; without it, all six buttons would call
                // SetQuality(6).
                int num = i;
                Ui.Label("Quality_" + Qualities[i] + "Btn", Ui.Btn("SetQuality_" + i, q, () => gm.SetQuality(num)).transform, "", labels);
            }
            Ui.Label("Quality_CloseBtn", Ui.Btn("Close_Quality", q, Ui.SetActive(quality, false)).transform, "", labels);

            // Quit prompt (Escape toggles it) and the loading screen.
            Ui.Label("QuitConfirm_Text", quit.transform, "", labels);
            Ui.Label("QuitConfirm_Yes", Ui.Btn("AppQuit", quit.transform, gm.AppQuit).transform, "", labels);
            Ui.Label("QuitConfirm_No", Ui.Btn("Close_ConfirmQuit", quit.transform, Ui.SetActive(quit, false)).transform, "", labels);
            Ui.Label("Loading_pleaseWait", loading.transform, "", labels);

            gm.LoadingScreen = loading;
            gm.ConfirmQuit = quit;
            // Index 0 is the English entry, which the loop below adds first.
            gm.DefaultLanguage = 0;
            gm.AppRatting = new GameMainMenu.RateApp { MarketLink = "market://details?id=", PackageName = "com.example.tankbattle" };
            // The labels gathered above become the menuObjects struct in one step, each Text going
            // to the field of the same name.
            gm.MenuObjects = Ui.Fill<GameMainMenu.menuObjects>(labels);
            gm.Languages = new List<GameMainMenu.languages>();
            for (int lang = 0; lang < 2; lang++)
            {
                Dictionary<string, object> s = new Dictionary<string, object>();
                // Each languages struct gets its display name, a blank 1×1 flag texture and one
                // string for every Strings row.
                s["LanguageName"] = lang == 0 ? "English" : "العربية";
                s["LangFlag"] = Ui.Tex();
                foreach (string[] row in Strings)
                {
                    // row[1 + lang] picks column 1 for English (lang 0) and column 2 for Arabic
                    // (lang 1).
                    s[row[0]] = row[1 + lang];
                }
                gm.Languages.Add(Ui.Fill<GameMainMenu.languages>(s));
            }
        }
    }
}
