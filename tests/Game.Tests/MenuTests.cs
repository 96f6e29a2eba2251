/*
 * Tests start-up and the map selection menu. It covers the ad set-up at launch, the marker and map
 * sprites built from MapMax and the NumberStarN values, the swipeable map strip, choosing a map
 * and the scene change, the Escape quit pop-up and the menu audio. Map buttons are found and
 * tapped by their numeric object names. A map tap only counts after ButtonPlay has opened the
 * selection, which is why taps are separated by waits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Map buttons are named by their number, so "" + n turns the int into that name.
        /// </summary>
        static Transform Map(int n) => G.Find("" + n).transform;
        static Vector3 Strip => G.Find("SwipeMap").transform.position;

        [Fact]
        public void StartUpSetsUpTheAdAndOpensTheMenuKeepingAdMobClass()
        {
            G.Start();
            // Only the start of the unit id is matched.
            Assert.True(G.Printed("Ad: init, interstitial unit ca-app-pub"));
            Assert.True(G.Printed("Ad: load interstitial"));
            Assert.Equal("Menu", Engine.SceneName);
            // The AdMobClass instance still exists once the Menu scene is open.
            Assert.True(AdMobClass.instan);
        }

        [Fact]
        public void ProgressPutsTheMarkerOnTheHighestMapWithFinishedMapsAndStars()
        {
            G.Start("Menu", ("MapMax", 3), ("NumberStar1", 3), ("NumberStar2", 2));
            // With MapMax 3 the marker sits on map 3 at x 0.
            Assert.Equal(Map(3).position, G.Find("Target").transform.position);
            Assert.Equal(0f, G.Find("Target").transform.position.x, 3);
            // Maps below MapMax use MapFinished and the MapMax map uses MapTarget. Each map's
            // first child shows its saved stars, or NoStar when it has none.
            Assert.Equal("MapFinished", Map(2).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("MapTarget", Map(3).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("Star3", Map(1).GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("Star2", Map(2).GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("NoStar", Map(3).GetChild(0).GetComponent<SpriteRenderer>().sprite.name);

            // MapMax 7 is past the last map, so the marker falls back to map 6, which is drawn
            // finished with its stars, and no exception is logged.
            G.Start("Menu", ("MapMax", 7), ("NumberStar6", 3));
            Assert.DoesNotContain(Engine.Output, l => l.Contains("Exception"));
            Assert.Equal(Map(6).position, G.Find("Target").transform.position);
            Assert.Equal(0f, G.Find("Target").transform.position.x, 3);
            Assert.Equal("MapFinished", Map(6).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("Star3", Map(6).GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
            G.Run("tap ButtonPlay", "wait 2", "tap 6", "wait 4");
            Assert.Equal("Map 6", G.Text("MapLabel"));
        }

        [Fact]
        public void WithoutASavedGameMapOneIsTheTarget()
        {
            G.Start();
            Assert.Equal(Map(1).position, G.Find("Target").transform.position);
            // With nothing saved, map 2 is locked.
            Assert.Equal("MapLocked", Map(2).GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void SwipeMovesTheStripWithTheFingerAndEasesBackPastTheEnds()
        {
            G.Start();
            // Dragging from x 2 to x -2 moves the strip by -4, and it stays there after 2 s.
            G.Run("swipe 2 -2 -2 -2");
            Assert.Equal(-4f, Strip.x, 1);
            G.Run("wait 2");
            Assert.Equal(-4f, Strip.x, 1);
            // A 3 unit drag to the right from -4 gives -1. A second one takes it to 2, past the
            // end, and it eases back to 0 within 2 s.
            G.Run("swipe -2 -2 1 -2");
            Assert.Equal(-1f, Strip.x, 1);
            G.Run("swipe -2 -2 1 -2", "wait 2");
            Assert.InRange(Strip.x, -0.05f, 0.05f);
        }

        [Fact]
        public void ChoosingAnUnlockedMapStoresItAndLoadsTheLevel()
        {
            G.Start("Menu", ("MapMax", 2));
            // The tapped map is stored in Map at once, and the GamePlay scene for map 2 follows
            // about 2 s later.
            G.Run("tap ButtonPlay", "wait 1", "tap 2", "wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt("Map", 0));
            G.Run("wait 2");
            Assert.Equal("GamePlay", Engine.SceneName);
            Assert.Equal("Map 2", G.Text("MapLabel"));
        }

        [Fact]
        public void LockedMapsEarlyTapsAndSwipesAreRefused()
        {
            G.Start("Menu", ("MapMax", 2));
            // Tapping a map before ButtonPlay opens the selection leaves isSelectMap false.
            G.Run("tap 1", "wait 1");
            Assert.False(SetAnimationNextScene.instan.isSelectMap);
            // Title gets a collider so the tap step below has something to hit.
            G.Find("Title").AddComponent<BoxCollider>();
            // Tapping the locked map 3, a short swipe and a tap on Title must neither load a level
            // nor store a map.
            G.Run("tap ButtonPlay", "wait 1", "tap 3", "swipe 0 0 0.5 0", "tap Title", "wait 3");
            Assert.Equal("Menu", Engine.SceneName);
            Assert.Equal(0, PlayerPrefs.GetInt("Map", 0));
        }

        [Fact]
        public void ComingBackFromALevelOpensSelectionAtOnce()
        {
            G.Start();
            // With isBackFromGamePlay set before the reload, map 1 can be tapped one second later
            // without tapping ButtonPlay.
            ButtonSceneBegin.isBackFromGamePlay = true;
            Engine.LoadScene("Menu");
            G.Run("wait 1", "tap 1", "wait 3");
            Assert.Equal("GamePlay", Engine.SceneName);
        }

        [Fact]
        public void EscapeSlidesTheQuitPopUpInAndOutAndYesQuits()
        {
            G.Start();
            Vector3 hidden = G.Find("PobUpQuit").transform.position;
            G.Run("key Escape", "wait 0.5");
            Assert.True(new Vector3(0, 0, -5) == G.Find("PobUpQuit").transform.position);
            G.Run("key Escape", "wait 0.5");
            Assert.True(hidden == G.Find("PobUpQuit").transform.position);
            // Ten presses with no wait between them end with the pop-up shown, not hidden as ten
            // plain toggles would leave it.
            G.Run(Enumerable.Repeat("key Escape", 10).ToArray());
            G.Run("wait 0.5");
            Assert.True(new Vector3(0, 0, -5) == G.Find("PobUpQuit").transform.position);
            // No hides the pop-up without requesting quit, and Yes requests it.
            G.Run("tap No", "wait 0.5");
            Assert.True(hidden == G.Find("PobUpQuit").transform.position);
            Assert.False(Engine.QuitRequested);
            G.Run("key Escape", "wait 0.5", "tap Yes");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void MenuSoundPlaysARandomTrackAndTheCurtainClips()
        {
            G.Start();
            AudioSource music = G.Find("Music").GetComponent<AudioSource>(), single = G.Find("Single").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            // Only the MenuMusic prefix is checked, so any of the tracks passes.
            Assert.StartsWith("MenuMusic", music.clip.name);
            G.Run("wait 0.5");
            // OpenWellCome plays on Single within half a second, and choosing a map switches it to
            // CloseWellCome.
            Assert.Equal("OpenWellCome", single.clip.name);
            G.Run("tap ButtonPlay", "wait 1", "tap 1");
            Assert.Equal("CloseWellCome", single.clip.name);
        }

        [Theory]
        [InlineData("SoundNormal", "Single")]
        [InlineData("SoundTrack", "Music")]
        public void SoundSettingsTurnTheirMenuSourceOff(string setting, string source)
        {
            // Each setting saved as 0 disables its own AudioSource in the menu.
            G.Start("Menu", (setting, 0));
            Assert.False(G.Find(source).GetComponent<AudioSource>().enabled);
        }
    }
}
