/*
 * Drives the main menu through Play and checks what it prints and shows. It covers the first-start
 * language and quality, and their return after a second Boot that reads the same preferences file.
 * It also covers the Escape quit prompt with its link buttons, and the level that Continue keeps
 * or Start Over resets before the war scene loads.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// True only for non-empty text made of spaces, '?', '!' and characters in U+FE70–U+FEFF, the
    /// Arabic Presentation Forms-B block, which is how the test tells shaped Arabic from the
    /// English default.
    /// </summary>
    static bool Shaped(string text)
    {
        return text.Length > 0 && text.All(c => c == ' ' || c == '?' || c == '!' || (c >= '\uFE70' && c <= '\uFEFF'));
    }

    [Fact]
    public void FirstStartShowsLanguageZeroAtQualityTwoAndChoicesComeBackNextStart()
    {
        string file = Path.GetTempFileName();
        // Saved settings go to a temp file, so the second Boot reads what the first run chose. The
        // finally block clears the variable and deletes the file.
        Environment.SetEnvironmentVariable("PLAYER_PREFS", file);
        try
        {
            Play.Boot();
            Assert.Contains("Canvas/Window_Menu/StartOver/Game_StartOverBtn = Start Over", Play.Do("show"));
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Play.Do("press Open_Options", "press ChoseLanguage_1", "press Open_Quality", "press SetQuality_4");
            Assert.True(Shaped(Play.Text("Canvas/Window_Menu/StartOver/Game_StartOverBtn")));

            Play.Boot();
            Play.Do("show");
            Assert.True(Shaped(Play.Text("Canvas/Window_Menu/StartOver/Game_StartOverBtn")));
            Assert.True(Shaped(Play.Text("Canvas/Window_Menu/Game_Title")));
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Play.Do("press Open_Options", "press ChoseLanguage_0");
            Assert.Equal("Start Over", Play.Text("Canvas/Window_Menu/StartOver/Game_StartOverBtn"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAYER_PREFS", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void EscapeTogglesTheQuitPromptLinksOpenRateTextHidesAndQuitEnds()
    {
        Play.Boot();
        Play.Do("key Escape");
        Assert.True(Play.Shown("Window_ConfirmQuit"));
        Play.Do("key Escape");
        Assert.False(Play.Shown("Window_ConfirmQuit"));
        string links = Play.Do("press RateTheApp", "press CompanySite", "press FaceBook", "press PrivceySite");
        Assert.Contains("open: market://details?id=com.example.tankbattle", links);
        // Each of the four link presses must print exactly one line that starts with "open: ".
        Assert.Equal(4, links.Split('\n').Count(l => l.StartsWith("open: ")));
        Play.Do("press HideRateText");
        Assert.False(Play.Obj("Canvas/Window_Menu/RateApp").activeSelf);
        Assert.Contains("quit", Play.Do("key Escape", "press AppQuit"));
        // After AppQuit the run has ended, so a further command returns false.
        Assert.False(Example.Game.Command("show"));
    }

    [Fact]
    public void StartOverAndContinueLoadTheWarSceneBehindTheLoadingScreen()
    {
        Play.Boot("LevelNum=7");
        GameObject loading = Play.Obj("Canvas/Window_Loading");
        // Invoking the listener directly lets the test see the loading window active before any
        // time passes.
        Play.Get<Button>("Canvas/Window_Menu/ContinuePlaying").onClick.Invoke();
        Assert.True(loading.activeSelf);
        Assert.Contains("scene: War_Scene", Play.Do("wait 0.1"));
        Assert.Equal(7, GPManager.LevelNum);

        Play.Boot("LevelNum=7");
        Assert.Contains("scene: War_Scene", Play.Do("press StartOver", "wait 0.1"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelNum"));
        Assert.Equal(0, GPManager.LevelNum);
    }
}
