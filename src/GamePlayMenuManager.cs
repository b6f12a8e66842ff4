/*
 * Localizes and handles the in-game pause, confirmation, win and lose menus. On Start it applies
 * the language index saved in PlayerPrefs under "language", or 0 if none was ever saved, so the
 * menu shows whatever the title screen last chose; ChoseLanguage then copies strings from
 * Languages into the Text slots in MenuObjects. The remaining public methods are button handlers:
 * pausing and resuming through Time.timeScale, reloading the current scene, loading a named scene,
 * forwarding a next-level request by message to another object, quitting, and opening a web page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using ArabicSupport;

public class GamePlayMenuManager : MonoBehaviour
{
	/// <summary>
	/// May be left empty in the Inspector; NextLevel then does nothing.
	/// </summary>
	public Transform SendMessageToObject; //WinMenu Next Level Send A Message To XmlSaveGame Script

	//All Texts/Images Play with them
	[Serializable]
	public struct menuObjects
	{
		//main menu
		public Text OpenMenuBtn;
		public Text PauseMenu_Title;
		public Text PauseMenu_ResumeBtn;
		public Text PauseMenu_RestartBtn;
		public Text PauseMenu_MainMenuBtn;
		public Text PauseMenu_SettingsBtn;
		public Text PauseMenu_QuitBtn;

		//ConfirmMainMenu
		public Text MainMenuConfirm_Text;
		public Text MainMenuConfirm_Yes;
		public Text MainMenuConfirm_No;

		//ConfirmQuit
		public Text QuitConfirm_Text;
		public Text QuitConfirm_Yes;
		public Text QuitConfirm_No;

		//Win Menu
		public Text WinLevel_Text;
		public Text WinLevel_Next;
		public Text WinLevel_Menu;

		//Lose Menu
		public Text LoseLevel_Text;
		public Text LoseLevel_TryAgain;
		public Text LoseLevel_Menu;

		//WinMenu Results
		public Text Win_ArmyCount;
		public Text Win_DestroiedCount;
		public Text Win_RemainingCount;

		//LoseMenu Results
		public Text Lose_ArmyCount;
		public Text Lose_DestroiedCount;
		public Text Lose_RemainingCount;
	}
	/// <summary>
	/// Slots filled by ChoseLanguage; any slot left empty is skipped by its null check.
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
		/// Label for the Inspector entry; never read here.
		/// </summary>
		public string LanguageName;

		//main menu
		public string OpenMenuBtn;
		public string PauseMenu_Title;
		public string PauseMenu_ResumeBtn;
		public string PauseMenu_RestartBtn;
		public string PauseMenu_MainMenuBtn;
		public string PauseMenu_SettingsBtn;
		public string PauseMenu_QuitBtn;

		//ConfirmMainMenu
		public string MainMenuConfirm_Text;
		public string MainMenuConfirm_Yes;
		public string MainMenuConfirm_No;

		//ConfirmQuit
		public string QuitConfirm_Text;
		public string QuitConfirm_Yes;
		public string QuitConfirm_No;

		//Win Menu
		public string WinLevel_Text;
		public string WinLevel_Next;
		public string WinLevel_Menu;

		//Lose Menu
		public string LoseLevel_Text;
		public string LoseLevel_TryAgain;
		public string LoseLevel_Menu;

		//WinMenu Results
		public string Win_ArmyCount;
		public string Win_DestroiedCount;
		public string Win_RemainingCount;

		//LoseMenu Results
		public string Lose_ArmyCount;
		public string Lose_DestroiedCount;
		public string Lose_RemainingCount;
	}
	/// <summary>
	/// Indexed by the saved language number, so the entry order must match the title screen's
	/// Languages list for one index to mean the same language in both scenes; the saved number must
	/// be from 0 to Count - 1.
	/// </summary>
	public List<languages> Languages;
	//==================================================================================================
	//==================================================================================================
	//==================================================================================================


	void Start ()
	{
		// Reads the index the title screen saved; a missing key yields 0, the first entry.
		ChoseLanguage(PlayerPrefs.GetInt("language"));
	}

	//=========================================
	// CHOOSE LANGUAGE
	//=========================================
	public void ChoseLanguage(int num)
	{
		// Saves the index again; when called from Start this writes back the value just read.
		PlayerPrefs.SetInt("language",num);

		//=========================================
		//CHANGE THE LANGUAGE ON THE SCENE
		//=========================================
		if(MenuObjects.OpenMenuBtn != null){ MenuObjects.OpenMenuBtn.text =  ArabicFixer.Fix(Languages[num].OpenMenuBtn); }
		// Strings go through ArabicFixer.Fix, except MainMenuConfirm_Text and QuitConfirm_Text
		// when num is 0.
		if(MenuObjects.PauseMenu_Title != null){ MenuObjects.PauseMenu_Title.text =  ArabicFixer.Fix(Languages[num].PauseMenu_Title); }
		if(MenuObjects.PauseMenu_ResumeBtn != null){ MenuObjects.PauseMenu_ResumeBtn.text =  ArabicFixer.Fix(Languages[num].PauseMenu_ResumeBtn); }
		if(MenuObjects.PauseMenu_RestartBtn != null){ MenuObjects.PauseMenu_RestartBtn.text =  ArabicFixer.Fix(Languages[num].PauseMenu_RestartBtn); }
		if(MenuObjects.PauseMenu_MainMenuBtn != null){ MenuObjects.PauseMenu_MainMenuBtn.text =  ArabicFixer.Fix(Languages[num].PauseMenu_MainMenuBtn); }
		if(MenuObjects.PauseMenu_SettingsBtn != null){ MenuObjects.PauseMenu_SettingsBtn.text =  ArabicFixer.Fix(Languages[num].PauseMenu_SettingsBtn); }
		if(MenuObjects.PauseMenu_QuitBtn != null){ MenuObjects.PauseMenu_QuitBtn.text =  ArabicFixer.Fix(Languages[num].PauseMenu_QuitBtn); }

		//ConfirmMainMenu
		if(MenuObjects.MainMenuConfirm_Text != null)
		{
			// Index 0 is assigned unchanged and any other index goes through the fixer; only the
			// two confirmation messages get this split in this method.
			if(num == 0)
			{
				MenuObjects.MainMenuConfirm_Text.text = Languages[num].MainMenuConfirm_Text;
			}
			else
			{
				MenuObjects.MainMenuConfirm_Text.text = ArabicFixer.Fix(Languages[num].MainMenuConfirm_Text); 
			}
		}
		// Button labels go through the fixer for every index, 0 included.
		if(MenuObjects.MainMenuConfirm_Yes != null){ MenuObjects.MainMenuConfirm_Yes.text = ArabicFixer.Fix(Languages[num].MainMenuConfirm_Yes); }
		if(MenuObjects.MainMenuConfirm_No != null){ MenuObjects.MainMenuConfirm_No.text = ArabicFixer.Fix(Languages[num].MainMenuConfirm_No); }

		//ConfirmQuit
		if(MenuObjects.QuitConfirm_Text != null)
		{
			// Same index-0 split as MainMenuConfirm_Text above.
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


		//Win Menu
		if(MenuObjects.WinLevel_Text != null){ MenuObjects.WinLevel_Text.text =  ArabicFixer.Fix(Languages[num].WinLevel_Text); }
		if(MenuObjects.WinLevel_Next != null){ MenuObjects.WinLevel_Next.text =  ArabicFixer.Fix(Languages[num].WinLevel_Next); }
		if(MenuObjects.WinLevel_Menu != null){ MenuObjects.WinLevel_Menu.text =  ArabicFixer.Fix(Languages[num].WinLevel_Menu); }

		//Lose Menu
		if(MenuObjects.LoseLevel_Text != null){ MenuObjects.LoseLevel_Text.text =  ArabicFixer.Fix(Languages[num].LoseLevel_Text); }
		if(MenuObjects.LoseLevel_TryAgain != null){ MenuObjects.LoseLevel_TryAgain.text =  ArabicFixer.Fix(Languages[num].LoseLevel_TryAgain); }
		if(MenuObjects.LoseLevel_Menu != null){ MenuObjects.LoseLevel_Menu.text =  ArabicFixer.Fix(Languages[num].LoseLevel_Menu); }

		//WinMenu Results
		if(MenuObjects.Win_ArmyCount != null){ MenuObjects.Win_ArmyCount.text =  ArabicFixer.Fix(Languages[num].Win_ArmyCount); }
		if(MenuObjects.Win_DestroiedCount != null){ MenuObjects.Win_DestroiedCount.text =  ArabicFixer.Fix(Languages[num].Win_DestroiedCount); }
		if(MenuObjects.Win_RemainingCount != null){ MenuObjects.Win_RemainingCount.text =  ArabicFixer.Fix(Languages[num].Win_RemainingCount); }

		//LoseMenu Results
		if(MenuObjects.Lose_ArmyCount != null){ MenuObjects.Lose_ArmyCount.text =  ArabicFixer.Fix(Languages[num].Lose_ArmyCount); }
		if(MenuObjects.Lose_DestroiedCount != null){ MenuObjects.Lose_DestroiedCount.text =  ArabicFixer.Fix(Languages[num].Lose_DestroiedCount); }
		if(MenuObjects.Lose_RemainingCount != null){ MenuObjects.Lose_RemainingCount.text =  ArabicFixer.Fix(Languages[num].Lose_RemainingCount); }	
	}
	//=========================================
	// Main Menu Buttons Functions And Links
	//=========================================
	public void Resume(int stop)
	{
		// The int becomes the time scale as it is: 0 freezes everything driven by scaled time,
		// such as Time.deltaTime and WaitForSeconds, and 1 restores normal speed, so one handler
		// serves both pause and resume depending on the button's argument.
		Time.timeScale = stop;
	}
	//=========================================
	//Win Menu Next Level
	//=========================================
	public void NextLevel()
	{
		// Calls a method named NextLevel on every component of that object that has one;
		// DontRequireReceiver means no error is logged when none does.
		if(SendMessageToObject != null){ SendMessageToObject.SendMessage("NextLevel", SendMessageOptions.DontRequireReceiver); }
	}
	//=========================================
	//Restart Level Or Try Again
	//=========================================
	public void Restart()
	{
		#pragma warning disable 0618
		// Reloads the scene that is loaded now, by its name, so it starts again from its initial
		// state.
		Application.LoadLevel(Application.loadedLevelName);
		#pragma warning restore 0618
	}
	//=========================================
	//Go To Main Menu
	//=========================================
	public void GoToMainMenu(string levelName)
	{
		#pragma warning disable 0618
		// The scene name comes from the button's event argument and must be listed in the build
		// settings.
		Application.LoadLevel(levelName);
		#pragma warning restore 0618
	}
	//=========================================
	//Go App Quit
	//=========================================
	public void AppQuit()
	{
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}
	//=========================================
	//Go To Site Button 
	//=========================================
	public void CompanySite()
	{
		// Opens a fixed address with the system's default handler.
		Application.OpenURL( "http://www.gamedev.example/" );
	}
	//==================================================================================================
	//==================================================================================================
	//==================================================================================================
}
