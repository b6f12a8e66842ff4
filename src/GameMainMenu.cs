/*
 * Drives the title screen: on load it restores the saved language and quality, or applies defaults
 * on the first run, and its public methods serve as button handlers for switching language and
 * quality, starting or continuing a level, opening web pages and quitting. Switching language
 * copies strings from the Inspector-filled Languages list into the Text slots gathered in
 * MenuObjects, and saves the chosen index in PlayerPrefs under "language", the same key the
 * in-game menu reads in its own Start. Starting a level first records the scene name in a private
 * field, then shows LoadingScreen, then hands that name to the scene loader. Escape toggles the
 * quit confirmation panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using ArabicSupport;

public class GameMainMenu : MonoBehaviour
{
	//Starting Level
	private string currentLevelName = string.Empty;

	/// <summary>
	/// Panel switched on just before a scene load, by both ContinuePlaying and StartOver.
	/// </summary>
	public GameObject LoadingScreen;
	/// <summary>
	/// Quit confirmation panel; Update flips its active state on each Escape press, so one press
	/// opens it and the next closes it.
	/// </summary>
	public GameObject ConfirmQuit;

	/// <summary>
	/// Index into Languages used only on the very first launch; later launches use the index saved
	/// in PlayerPrefs instead.
	/// </summary>
	public int DefaultLanguage = 0;

	//Rate the APP Text
	[Serializable]
	public struct RateApp
	{
		public float HideRateMsg;
		/// <summary>
		/// RateTheApp joins this with PackageName by plain concatenation with nothing in between,
		/// so any separator the store address needs must already be at the end of this string.
		/// </summary>
		public string MarketLink;
		public string PackageName;
	}
	/// <summary>
	/// Store settings read by RateTheApp.
	/// </summary>
	public RateApp AppRatting; 

	//All Texts/Images Play with them
	[Serializable]
	public struct menuObjects
	{
		//main menu
		public RawImage LangFlag;
		public Text Game_Title;
		public Text Game_ContinueBtn;
		public Text Game_StartOverBtn;
		public Text Game_OptionsBtn;
		public Text Game_AboutBtn;
		public Text Game_TutorialBtn;
		public Text Game_QuitBtn;

		//ConfirmSartFromBegining
		public Text StartGameFromBegining_Text;
		public Text StartGameFromBegining_Yes;
		public Text StartGameFromBegining_No;

		//ConfirmQuit
		public Text QuitConfirm_Text;
		public Text QuitConfirm_Yes;
		public Text QuitConfirm_No;

		//Options Panel
		public Text Options_Title;
		public Text Options_LanguagesBtn;
		public Text Options_QualityBtn;
		public Text Options_CloseBtn;

		//Quality Panel
		public Text Quality_TitleBtn;
		public Text Quality_FastestBtn;
		public Text Quality_FastBtn;
		public Text Quality_SimpleBtn;
		public Text Quality_GoodBtn;
		public Text Quality_BeautifulBtn;
		public Text Quality_FantasticBtn;
		public Text Quality_CloseBtn;

		//Tutorial
		public Text Game_TutorialBtn_Next;
		public Text Game_TutorialBtn_Finish;

		//RateApp
		public Text RateApp;

		//Loading
		public Text Loading_pleaseWait;
	}
	/// <summary>
	/// Text and image slots that ChoseLanguage fills; any slot may be left empty in the Inspector,
	/// because every assignment checks for null first.
	/// </summary>
	public menuObjects MenuObjects;

	//==================================================================================================
	//==================================================================================================
	//==================================================================================================
	//LANGUAGEs TEXT
	[System.Serializable]
	public struct languages
	{
		/// <summary>
		/// Label for the Inspector entry; ChoseLanguage never reads it.
		/// </summary>
		public string LanguageName;

		/// <summary>
		/// Texture shown in MenuObjects.LangFlag when this language is picked.
		/// </summary>
		public Texture2D LangFlag;

		//main menu
		public string Game_Title;
		public string Game_ContinueBtn;
		public string Game_StartOverBtn;
		public string Game_OptionsBtn;
		public string Game_AboutBtn;
		public string Game_TutorialBtn;
		public string Game_QuitBtn;

		//ConfirmSartFromBegining
		public string StartGameFromBegining_Text;
		public string StartGameFromBegining_Yes;
		public string StartGameFromBegining_No;

		//ConfirmQuit
		public string QuitConfirm_Text;
		public string QuitConfirm_Yes;
		public string QuitConfirm_No;

		//Options Panel
		public string Options_Title;
		public string Options_LanguagesBtn;
		public string Options_QualityBtn;
		public string Options_CloseBtn;

		//Quality Panel
		public string Quality_TitleBtn;
		public string Quality_FastestBtn;
		public string Quality_FastBtn;
		public string Quality_SimpleBtn;
		public string Quality_GoodBtn;
		public string Quality_BeautifulBtn;
		public string Quality_FantasticBtn;
		public string Quality_CloseBtn;

		//Tutorial
		public string Game_TutorialBtn_Next;
		public string Game_TutorialBtn_Finish;

		//RateApp
		public string RateApp;

		//Loading
		public string Loading_pleaseWait;
	}
	/// <summary>
	/// One entry per language, each field feeding the MenuObjects slot of the same name; a language
	/// is chosen by its position in this list and that position is what gets saved, so reordering
	/// entries changes which language a saved index means; the index passed to ChoseLanguage must
	/// be from 0 to Count - 1.
	/// </summary>
	public List<languages> Languages;
	//==================================================================================================
	//==================================================================================================
	//==================================================================================================



	void Start ()
	{  	
		// PlayerPrefs.GetInt returns 0 for a key that was never written, so a fresh install reads
		// 0 here and takes the first-run branch.
		if(PlayerPrefs.GetInt("FirstStart") == 0)
		{
			// Marks the first run as done before the defaults are applied, so this branch runs
			// only once per install.
			PlayerPrefs.SetInt("FirstStart",1);
			ChoseLanguage(DefaultLanguage);
			// Quality index 2 is the first-run default; SetQuality also saves it, so the next
			// launch reads it back in the else branch.
			SetQuality(2);
		}else{
			// Both values were saved by ChoseLanguage and SetQuality themselves, so whatever the
			// player last chose is restored here.
			ChoseLanguage(PlayerPrefs.GetInt("language"));
			SetQuality(PlayerPrefs.GetInt("QualityNum"));
		}
	}

	void Update()
	{
		// On Android the hardware back button also arrives as KeyCode.Escape.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(ConfirmQuit.activeSelf == false)
			{
				ConfirmQuit.SetActive(true);
			}
			else
			{
				ConfirmQuit.SetActive(false);
			}
		}
	}

	//=========================================
	// HIDE RATE APP TEXT
	//=========================================
	public void HideRateText()
	{
		// Only hides the Text's GameObject; ChoseLanguage keeps writing the text but does not
		// reactivate it, so a later language change leaves it hidden.
		MenuObjects.RateApp.gameObject.SetActive(false);
	}

	//=========================================
	// CHOOSE LANGUAGE
	//=========================================
	public void ChoseLanguage(int num)
	{
		// Saved first; Start reads this key on the next launch, and the in-game menu reads the
		// same key when its scene starts.
		PlayerPrefs.SetInt("language",num);

		//=========================================
		//CHANGE THE LANGUAGE ON THE SCENE
		//=========================================
		if(MenuObjects.LangFlag != null) { MenuObjects.LangFlag.texture = Languages[num].LangFlag; }

		// Strings go through ArabicFixer.Fix before display, except the four long messages below,
		// which skip it when num is 0.
		if(MenuObjects.Game_Title != null){ MenuObjects.Game_Title.text =  ArabicFixer.Fix(Languages[num].Game_Title); }

		if(MenuObjects.Game_ContinueBtn != null){ MenuObjects.Game_ContinueBtn.text =  ArabicFixer.Fix(Languages[num].Game_ContinueBtn); }
		if(MenuObjects.Game_StartOverBtn != null){ MenuObjects.Game_StartOverBtn.text =  ArabicFixer.Fix(Languages[num].Game_StartOverBtn); }
		if(MenuObjects.Game_OptionsBtn != null){ MenuObjects.Game_OptionsBtn.text =  ArabicFixer.Fix(Languages[num].Game_OptionsBtn); }
		if(MenuObjects.Game_AboutBtn != null){ MenuObjects.Game_AboutBtn.text =  ArabicFixer.Fix(Languages[num].Game_AboutBtn); }
		if(MenuObjects.Game_TutorialBtn != null){ MenuObjects.Game_TutorialBtn.text =  ArabicFixer.Fix(Languages[num].Game_TutorialBtn); }
		if(MenuObjects.Game_QuitBtn != null){ MenuObjects.Game_QuitBtn.text =  ArabicFixer.Fix(Languages[num].Game_QuitBtn); }

		//ConfirmSartFromBegining
		if(MenuObjects.StartGameFromBegining_Text != null)
		{
			// Index 0 takes the raw string, any other index goes through ArabicFixer.Fix; the same
			// split applies to QuitConfirm_Text, RateApp and Loading_pleaseWait and to no other
			// slot in this method.
			if(num == 0)
			{
				MenuObjects.StartGameFromBegining_Text.text = Languages[num].StartGameFromBegining_Text;
			}
			else
			{
				MenuObjects.StartGameFromBegining_Text.text = ArabicFixer.Fix(Languages[num].StartGameFromBegining_Text); 
			}
		}
		// Short button labels go through the fixer for every index, 0 included.
		if(MenuObjects.StartGameFromBegining_Yes != null){ MenuObjects.StartGameFromBegining_Yes.text =  ArabicFixer.Fix(Languages[num].StartGameFromBegining_Yes); }
		if(MenuObjects.StartGameFromBegining_No != null){ MenuObjects.StartGameFromBegining_No.text =  ArabicFixer.Fix(Languages[num].StartGameFromBegining_No); }

		//ConfirmQuit
		if(MenuObjects.QuitConfirm_Text != null)
		{
			// Same index-0 split as StartGameFromBegining_Text above.
			if(num == 0)
			{
				MenuObjects.QuitConfirm_Text.text = Languages[num].QuitConfirm_Text;
			}
			else
			{
				MenuObjects.QuitConfirm_Text.text = ArabicFixer.Fix(Languages[num].QuitConfirm_Text); 
			}
		}
		if(MenuObjects.QuitConfirm_Yes != null){ MenuObjects.QuitConfirm_Yes.text = ArabicFixer.Fix(Languages[num].QuitConfirm_Yes); }
		if(MenuObjects.QuitConfirm_No != null){ MenuObjects.QuitConfirm_No.text = ArabicFixer.Fix(Languages[num].QuitConfirm_No); }

		//Options Panel
		if(MenuObjects.Options_Title != null){ MenuObjects.Options_Title.text = ArabicFixer.Fix(Languages[num].Options_Title); }
		if(MenuObjects.Options_LanguagesBtn != null){ MenuObjects.Options_LanguagesBtn.text = ArabicFixer.Fix(Languages[num].Options_LanguagesBtn); }
		if(MenuObjects.Options_QualityBtn != null){ MenuObjects.Options_QualityBtn.text = ArabicFixer.Fix(Languages[num].Options_QualityBtn); }
		if(MenuObjects.Options_CloseBtn != null){ MenuObjects.Options_CloseBtn.text = ArabicFixer.Fix(Languages[num].Options_CloseBtn); }

		//Quality Panel
		if(MenuObjects.Quality_TitleBtn != null){ MenuObjects.Quality_TitleBtn.text = ArabicFixer.Fix(Languages[num].Quality_TitleBtn); }
		if(MenuObjects.Quality_FastestBtn != null){ MenuObjects.Quality_FastestBtn.text = ArabicFixer.Fix(Languages[num].Quality_FastestBtn); }
		if(MenuObjects.Quality_FastBtn != null){ MenuObjects.Quality_FastBtn.text = ArabicFixer.Fix(Languages[num].Quality_FastBtn); }
		if(MenuObjects.Quality_SimpleBtn != null){ MenuObjects.Quality_SimpleBtn.text = ArabicFixer.Fix(Languages[num].Quality_SimpleBtn); }
		if(MenuObjects.Quality_GoodBtn != null){ MenuObjects.Quality_GoodBtn.text = ArabicFixer.Fix(Languages[num].Quality_GoodBtn); }
		if(MenuObjects.Quality_BeautifulBtn != null){ MenuObjects.Quality_BeautifulBtn.text = ArabicFixer.Fix(Languages[num].Quality_BeautifulBtn); }
		if(MenuObjects.Quality_FantasticBtn != null){ MenuObjects.Quality_FantasticBtn.text = ArabicFixer.Fix(Languages[num].Quality_FantasticBtn); }
		if(MenuObjects.Quality_CloseBtn != null){ MenuObjects.Quality_CloseBtn.text = ArabicFixer.Fix(Languages[num].Quality_CloseBtn); }

		//Tutorial
		if(MenuObjects.Game_TutorialBtn_Next != null){ MenuObjects.Game_TutorialBtn_Next.text = ArabicFixer.Fix(Languages[num].Game_TutorialBtn_Next); }
		if(MenuObjects.Game_TutorialBtn_Finish != null){ MenuObjects.Game_TutorialBtn_Finish.text = ArabicFixer.Fix(Languages[num].Game_TutorialBtn_Finish); }

		//RateApp
		if(MenuObjects.RateApp != null) 
		{
			// Same index-0 split as the two confirmation messages.
			if(num == 0)
			{
				MenuObjects.RateApp.text = Languages[num].RateApp;
			}
			else
			{
				MenuObjects.RateApp.text = ArabicFixer.Fix(Languages[num].RateApp); 
			}
		}

		//Loading
		if(MenuObjects.Loading_pleaseWait != null) 
		{
			// Last slot; like the other three long messages, index 0 is assigned unchanged.
			if(num == 0)
			{
				MenuObjects.Loading_pleaseWait.text = Languages[num].Loading_pleaseWait;
			}
			else
			{
				MenuObjects.Loading_pleaseWait.text = ArabicFixer.Fix(Languages[num].Loading_pleaseWait); 
			}
		}
	}
	//=========================================
	// SET QUALITY
	//=========================================
	public void SetQuality(int num)
	{
		// Passing true applies costly settings changes, such as anti-aliasing, at once; num must
		// be a valid position in the project's quality level list.
		QualitySettings.SetQualityLevel(num,true);
		// Saved under "QualityNum" so Start can restore it on the next launch.
		PlayerPrefs.SetInt("QualityNum",num);
	}
	//=========================================
	//Continue Game
	//=========================================
	public void ContinuePlaying(string levelName)
	{
		// The scene name comes from the button's event argument and is stored where StartLevel
		// reads it.
		currentLevelName = levelName;
		// The loading screen is switched on before StartLevel is called.
		LoadingScreen.SetActive(true);
		StartLevel();
	}
	//=========================================
	//Start From begining
	//=========================================
	public void StartOver()
	{
		// A fresh game loads this fixed scene, whatever level was saved before.
		currentLevelName = "War_Scene";
		// Resets the level counter stored in PlayerPrefs to 0 before the scene loads.
		PlayerPrefs.SetInt("LevelNum",0);
		LoadingScreen.SetActive(true);
		StartLevel();
	}
	//=========================================
	//Start Level
	//=========================================
	void StartLevel() {
		#pragma warning disable 0618
		// Loads whichever scene name ContinuePlaying or StartOver stored just before; the scene
		// must be listed in the build settings.
		Application.LoadLevel(currentLevelName);
		#pragma warning restore 0618
	}
	//=========================================
	//Rate The App Button 
	//=========================================
	public void RateTheApp()
	{
		// The two strings are joined as they are: MarketLink "A" with PackageName "B" opens "AB".
		Application.OpenURL( AppRatting.MarketLink + AppRatting.PackageName );
	}
	//=========================================
	//Go To Site Button 
	//=========================================
	public void CompanySite()
	{
		// Opens a fixed address with the system's default handler.
		Application.OpenURL( "https://www.gamestudio.example/" );
	}
	//=========================================
	//Go To FaceBook Page 
	//=========================================
	public void FaceBook()
	{
		Application.OpenURL( "https://www.facebook.com/gamestudio.works/" );
	}
	//=========================================
	//Go To Privcey Site
	//=========================================
	public void PrivceySite()
	{
		Application.OpenURL( "http://www.gamedev.example/Blog/conquer-the-world-privacy-policy/" );
	}
	//=========================================
	//Go App Quit
	//=========================================
	public void AppQuit()
	{
		// Application.Quit has no effect inside the Unity editor, so this only ends a built
		// player.
		Application.Quit();
	}
	//==================================================================================================
	//==================================================================================================
	//==================================================================================================
}
