/*
 * Checks windows opened by presses, and the ads and effects the game prints or plays. It covers
 * the shop filled after the map's first frame, tutorial paging that wraps both ways, and the
 * gameplay menu's pause, language and exit buttons. It also covers ad lines and the destruction
 * effect. Each test reads the "ad:", "open:", "scene:" and "quit" lines that Play.Do returns, and
 * the state of named objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowsAndAdsTests
{
    [Fact]
    public void ShopWindowIsFilledFromItsItemsAndTheTutorialPagesBothWaysWrapping()
    {
        // The shop opens right after the map loads: the map has had its first frame and shows the saved level.
        Play.Boot("LevelNum=12", "tutorial_gameplay=1");
        Play.Do("press ContinuePlaying", "press OpenWindow");
        Assert.True(Play.Shown("Window_Shop"));
        Assert.Equal("Current Level \n12", Play.Text("Canvas/Window_Shop/CurrentLevel"));
        Assert.Equal("Shield : 30", Play.Text("Canvas/Window_Shop/Item_Tank_2/Panel_properties/Shield"));
        Assert.Equal("Current Count : 5", Play.Text("Canvas/Window_Shop/Item_Tank_2/Panel_purchase/Text_CurrentCount"));

        // With the tutorial marked unseen, the next offline battle opens the tutorial window at
        // page 1.
        PlayerPrefs.SetInt("tutorial_gameplay", 0);
        Play.Do("press Close_Shop");
        Play.Battle(("Tank_1", 1));
        Assert.Equal("1/3", Play.Text("Canvas/Window_Tutorial/Page"));
        // Paging back from page 1 wraps to 3/3 and shows the third image; paging forward from 3
        // wraps to 1.
        Play.Do("press GamePlay_Tutorials_-1");
        Assert.Equal("3/3", Play.Text("Canvas/Window_Tutorial/Page"));
        Assert.Same(Play.Get<Tutorials>("Canvas/Window_Tutorial").Images[2], Play.Get<RawImage>("Canvas/Window_Tutorial/Image").texture);
        Play.Do("press GamePlay_Tutorials_1");
        Assert.Equal("1/3", Play.Text("Canvas/Window_Tutorial/Page"));
        Play.Do("press GamePlay_Tutorials_1");
        Assert.Equal("2/3", Play.Text("Canvas/Window_Tutorial/Page"));
    }

    [Fact]
    public void GameplayMenuTogglesFollowsTheLanguageFreezesResumesAndLeaves()
    {
        Play.Map(0);
        Play.Battle(("Tank_1", 1));
        Play.Place("Tank_1", 1);
        Play.Do("key Escape");
        Assert.True(Play.Shown("GameplayMenu"));
        Play.Do("key Escape");
        Assert.False(Play.Shown("GameplayMenu"));
        Assert.Equal("Paused", Play.Text("Canvas/GameplayMenu/PauseMenu_Title"));
        // Resume_0 pauses the game, and choosing language 1 redraws the title in shaped Arabic at
        // once and saves the choice.
        Play.Do("press Resume_0", "press ChoseLanguage_1");
        Assert.Equal(ArabicSupport.ArabicFixer.Fix("توقف مؤقت"), Play.Text("Canvas/GameplayMenu/PauseMenu_Title"));
        Assert.Equal(1, PlayerPrefs.GetInt("language"));

        Transform unit = Play.Units("Player_Container")[0];
        Vector3 frozen = unit.position;
        // While paused, the unit stays put for two seconds; Resume_1 lets it move again.
        Play.Do("wait 2");
        Assert.Equal(frozen, unit.position);
        Play.Do("press Resume_1", "wait 1");
        Assert.NotEqual(frozen, unit.position);

        Assert.Contains("open: http://www.gamedev.example/", Play.Do("key Escape", "press CompanySite"));
        Assert.Contains("scene: War_Scene", Play.Do("press Restart"));
        // The lose window is switched on directly to reach its RestartLevel button.
        Play.Obj("Canvas/Window_Lose").SetActive(true);
        Assert.Contains("scene: War_Scene", Play.Do("wait 0.1", "press RestartLevel"));
        Assert.Contains("quit", Play.Do("wait 0.1", "press QuitGame"));
        Play.Map(0);
        Assert.Contains("scene: MainMenu", Play.Do("key Escape", "press GoToMainMenu"));
        Play.Map(0);
        Assert.Contains("quit", Play.Do("key Escape", "press AppQuit"));
    }

    [Fact]
    public void AdsShowAndEffectsRunOnTheirObjects()
    {
        Play.Boot("tutorial_gameplay=1");
        // Starting over and letting the map load prints the banner request placed at the top.
        Assert.Contains("ad: banner banner-test at Top", Play.Do("press StartOver", "wait 0.5"));
        MeshRenderer select = Play.Get<MeshRenderer>("Select_Map");
        bool blink = select.enabled;
        // The map selection marker blinks, so its renderer's enabled state flips within 0.35 s.
        Play.Do("wait 0.35");
        Assert.NotEqual(blink, select.enabled);
        // In this host the rewarded video completes and logs completion, not cancellation.
        string video = Play.Do("press RequestRewardBasedVideo");
        Assert.Contains("ad: rewarded rewarded-test", video);
        Assert.Contains("log: UserCompletedTheVideo", video);
        Assert.DoesNotContain("log: UserCancelTheVideo", video);
        Assert.Contains("ad: interstitial interstitial-test", Play.Battle(("Tank_1", 1)));

        Assert.True(Play.Until(() => Play.Units("Enemy_Container").Count > 0, 5));
        // 500 damage is expected to destroy the first enemy and leave a TankDestroied effect whose
        // light flickers within 0.05 s.
        Play.Units("Enemy_Container")[0].SendMessage("Damage", 500, SendMessageOptions.DontRequireReceiver);
        Play.Do("wait 0.1");
        GameObject effect = GameObject.Find("TankDestroied(Clone)");
        Light light = effect.GetComponent<Light>();
        bool lit = light.enabled;
        Play.Do("wait 0.05");
        Assert.NotEqual(lit, light.enabled);
        // The billboard turns its own copy of the mesh toward the camera; the prefab's stays as it is.
        Mesh prefab = ((ParticleSystemRenderer)Resources.Load("Effects/TankDestroied", typeof(ParticleSystemRenderer))).mesh;
        Mesh turned = effect.GetComponent<ParticleSystemRenderer>().mesh;
        Assert.NotSame(prefab, turned);
        // The copy's first vertex must equal the prefab's vertex turned by the camera rotation and
        // brought into the effect's local space; Unity's Vector3 == compares within a small
        // tolerance.
        Assert.True(Quaternion.Inverse(effect.transform.rotation) * (Camera.main.transform.rotation * prefab.vertices[0]) == turned.vertices[0]);
        Assert.True(Play.Until(() => effect == null, 3));
        Play.Do("wait 0.1");
        // Once the effect is destroyed, its mesh copy is destroyed too, which Unity's overloaded
        // == reports as null.
        Assert.True(turned == null);
    }
}
