/*
 * Checks in-level controls by driving scenes through taps, keys, drags, swipes and pinches, then
 * reading time scale, labels, player prefs, audio and camera state. Pause, Faster, settings and
 * sound buttons are tested for what they change and for doing nothing once a level has ended.
 * Restart, Back, next map, Share and Rate are tested for the scene or output they produce. Panning
 * and zoom are tested for their camera limits and for being blocked while a ghost is dragged or a
 * hint is up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Always stores MapMax 6 together with the given map, ahead of any extra prefs.
        /// </summary>
        static void Level(int map, params (string, int)[] prefs) =>
            G.Start("GamePlay", new[] { ("Map", map), ("MapMax", 6) }.Concat(prefs).ToArray());
        static string Percent7 => G.Find("Percent7").GetComponent<UILabel>().text;
        static AudioSource Loop => G.Find("LoopLaze").GetComponent<AudioSource>();
        static Transform ZoomCamera => G.Find("CameraZoomMove").transform;

        [Fact]
        public void PauseFreezesTheGameAndMutesTheLoopsUntilResumed()
        {
            Level(5);
            G.Run("drag Button_BuyFireCreacker3 0 1.8", "wait 13", "tap ButtonPause");
            // Enemy position and countdown text are taken after the pause tap, so the later
            // equality checks show that nothing moved or counted down during the 2 seconds.
            Vector3 enemy = G.Find("enemy0").transform.position;
            string countdown = Percent7;
            G.Run("wait 2");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(enemy, G.Find("enemy0").transform.position);
            Assert.Equal(countdown, Percent7);
            Assert.Equal(0f, Loop.volume);
            G.Run("tap ButtonFaster");
            Assert.Equal(0f, Time.timeScale);
            G.Run("tap ButtonPause", "wait 0.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1f, Loop.volume);
            Assert.NotEqual(enemy, G.Find("enemy0").transform.position);
        }

        [Fact]
        public void FasterTogglesDoubleSpeedAndNothingAnswersAfterTheEnd()
        {
            Level(5);
            G.Run("tap ButtonFaster");
            Assert.Equal(2f, Time.timeScale);
            Assert.Equal("Faster2x", G.Find("ButtonFaster").GetComponent<UITexture>().mainTexture.name);
            G.Run("tap ButtonFaster");
            Assert.Equal(1f, Time.timeScale);
            GameController.instan.SetHelth(-30);
            // After SetHelth(-30) and 2.5 seconds, Faster and Pause taps are expected to change
            // nothing: time stays frozen and the button keeps its Faster1x texture.
            G.Run("wait 2.5", "tap ButtonFaster", "tap ButtonPause");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Faster1x", G.Find("ButtonFaster").GetComponent<UITexture>().mainTexture.name);
        }

        [Fact]
        public void SettingsPauseOpenThePanelAndATapOnNothingClosesIt()
        {
            Level(5);
            G.Run("tap ButtonSetting", "wait 0.1");
            Assert.True(ButtonGame.instan.isSetting);
            Assert.Equal("Pause", G.Find("Board").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(0f, Time.timeScale);
            G.Run("tap MapLabel", "wait 0.1");
            Assert.Null(G.Find("Panel"));
            Assert.Equal(1f, Time.timeScale);
            G.Run("key Escape", "wait 0.1");
            Assert.True(G.Find("Panel"));
            G.Run("key Escape", "wait 0.1");
            Assert.Null(G.Find("Panel"));
            // Ten presses with no wait between them are expected to leave the panel open, so they
            // do not act as ten separate toggles.
            G.Run(Enumerable.Repeat("key Escape", 10).ToArray());
            Assert.True(G.Find("Panel"));
        }

        [Fact]
        public void SoundTogglesFlipTheirTextsAndSettingsAndLastIntoTheNextLevel()
        {
            Level(5);
            G.Run("tap ButtonSetting", "tap Button_SoundNormal", "tap Button_SoundTrack");
            Assert.Equal("Sound Off", G.Text("Button_SoundNormal"));
            Assert.Equal("Music Off", G.Text("Button_SoundTrack"));
            // The default of 1 here and of 0 further down make each check pass only if the value
            // was actually written.
            Assert.Equal(0, PlayerPrefs.GetInt("SoundNormal", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("SoundTrack", 1));
            Assert.Equal(0f, G.Find("Music").GetComponent<AudioSource>().volume);
            G.Run("tap Restart Mission", "wait 2", "tap ButtonSetting");
            Assert.Equal("Sound Off", G.Text("Button_SoundNormal"));
            G.Run("tap Button_SoundNormal");
            Assert.Equal("Sound On", G.Text("Button_SoundNormal"));
            Assert.Equal(1, PlayerPrefs.GetInt("SoundNormal", 0));
        }

        [Fact]
        public void GetMoneyOrHealthIsGivenOnceALevelThroughTheAd()
        {
            Level(5);
            G.Run("tap ButtonSetting", "tap Button_GetMoney", "tap Button_GetHealth", "wait 0.5");
            Assert.True(G.Printed("Ad: start interstitial"));
            // Both buttons are tapped but only the money is given: it rises from 250 to 370 only
            // after the panel closes, and health stays 30.
            Assert.Equal("250$", G.Text("Money"));
            G.Run("tap ButtonSetting", "wait 0.5");
            Assert.Equal("370$", G.Text("Money"));
            Assert.Equal("30", G.Text("Health"));
            G.Run("tap ButtonSetting", "tap Restart Mission", "wait 2", "tap ButtonSetting", "tap Button_GetHealth", "tap ButtonSetting", "wait 0.5");
            // In the reloaded level health is given instead, 30 plus 3, and money is back at its
            // starting 250.
            Assert.Equal("33", G.Text("Health"));
            Assert.Equal("250$", G.Text("Money"));
        }

        /// <summary>
        /// Used to end a level; Restart Mission, Back, Share and Rate Game are only tapped after
        /// this has run.
        /// </summary>
        static void Lose() { GameController.instan.SetHelth(-30); G.Run("wait 2.5"); }

        [Fact]
        public void RestartReloadsTheLevelAfresh()
        {
            Level(5);
            G.Run("drag Button_BuyFireCreacker1 0 1.8", "wait 12");
            Lose();
            G.Run("tap Restart Mission", "wait 1");
            Assert.Equal("GamePlay", Engine.SceneName);
            G.Run("wait 1");
            // Money, health and wave labels are expected at their starting values and the bought
            // cracker gone, with time at normal speed.
            Assert.Equal(new[] { "250$", "30", "WAVE 1/6" }, new[] { "Money", "Health", "Wave" }.Select(G.Text));
            Assert.Null(G.Find("FireCreacker1"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void BackReturnsToTheMenuWithSelectionOpenAndEscapeDoesTooAfterTheEnd()
        {
            Level(5);
            Lose();
            G.Run("tap Back", "wait 1.5");
            Assert.Equal("Menu", Engine.SceneName);
            G.Run("wait 1", "tap 5", "wait 3");
            Assert.Equal("GamePlay", Engine.SceneName);
            Lose();
            // Escape is expected to do what Back does once the level has ended.
            G.Run("key Escape", "wait 1.5");
            Assert.Equal("Menu", Engine.SceneName);
        }

        [Fact]
        public void ShareAndRatePrintTheShareAndTheStoreAddress()
        {
            Level(5);
            Lose();
            G.Run("tap Share", "tap Rate Game");
            // Both printed lines must end with the same store address, one from Share and one from
            // Rate Game.
            Assert.True(G.Printed("Share:  https://play.google.com/store/apps/details?id=com.example.towergame"));
            Assert.True(G.Printed("OpenURL https://play.google.com/store/apps/details?id=com.example.towergame"));
        }

        [Fact]
        public void NextMapLoadsTheMapTheWinUnlocked()
        {
            G.Start("GamePlay", ("Map", 1), ("MapMax", 1));
            // Two crackers bought on map 1 and a 90 second wait win the level, as the firework
            // test also relies on, before NextMap is tapped.
            G.Run("drag Button_BuyFireCreacker1 0 1.8", "drag Button_BuyFireCreacker1 0 0", "wait 90", "tap NextMap", "wait 2");
            Assert.Equal("Map 2", G.Text("MapLabel"));
            Assert.Equal(2, PlayerPrefs.GetInt("Map", 0));
        }

        [Fact]
        public void OneFingerPansAndTwoFingersZoomInsideTheMap()
        {
            Level(5);
            G.Run("wait 0.2", "swipe 0 0 1 0.5");
            Assert.DoesNotContain(Engine.Output, l => l.Contains("Exception"));
            Assert.Same(ZoomCamera.parent.GetComponent<CameraController>(), CameraController.instan);
            // The camera moves opposite the finger: a swipe of (1, 0.5) leaves it at about (-1,
            // -0.5).
            Assert.Equal(-1f, ZoomCamera.position.x, 1);
            Assert.Equal(-0.5f, ZoomCamera.position.y, 1);
            G.Run("swipe 0 0 -5 -5");
            // A swipe of (-5, -5) only reaches about (1.46, 1.02), so the camera is held inside
            // the map limits.
            Assert.Equal(1.46f, ZoomCamera.position.x, 2);
            Assert.Equal(1.02f, ZoomCamera.position.y, 2);
            // Pinching out from 100 to 500 sets both cameras to size 2; pinching back in gives
            // size 5 and recentres x at 0.
            G.Run("pinch 100 500");
            Assert.Equal(2f, G.Find("CameraZoomMove").GetComponent<Camera>().orthographicSize);
            Assert.Equal(2f, G.Find("CameraVibrate").GetComponent<Camera>().orthographicSize);
            G.Run("pinch 500 100");
            Assert.Equal(5f, G.Find("CameraZoomMove").GetComponent<Camera>().orthographicSize);
            Assert.Equal(0f, ZoomCamera.position.x);
        }

        [Fact]
        public void NoPanningWhileAGhostIsDraggedOrTheHandHintIsUp()
        {
            Level(5);
            // Dragging a purchase ghost across the map leaves the camera x at 0.
            G.Run("wait 0.2", "drag Button_BuyFireCreacker1 2 -2");
            Assert.Equal(Vector3.zero.x, ZoomCamera.position.x);
            // Map 1 is used for the hand hint case, and its swipe is expected not to pan.
            Level(1);
            G.Run("wait 0.2", "swipe 0 0 1 0.5");
            Assert.Equal(0f, ZoomCamera.position.x);
        }
    }
}
