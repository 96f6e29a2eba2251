/*
 * Checks game components by driving scenes through scripted steps, then reading scene objects,
 * audio sources, cameras and engine state. The tests cover a pool of one-shot sources with music
 * that restarts itself, one sound manager kept over reloads, and the curtain's clips. They also
 * cover menu layout, a timed effect with a following shadow, and a firework that advances while
 * time is frozen.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ComponentTests
    {
        static AudioSource Source(string name) => G.Find(name).GetComponent<AudioSource>();
        /// <summary>
        /// Clip names of the sources Single1 to Single4, with null for a source that has no clip.
        /// </summary>
        static string[] Singles => Enumerable.Range(1, 4).Select(i => Source("Single" + i).clip?.name).ToArray();

        [Fact]
        public void OneShotClipsGoRoundThePoolAndMusicIsChosenWhenNonePlays()
        {
            G.Start("GamePlay", ("Map", 5), ("MapMax", 5));
            AudioClip[] clips = Build.Clips("Shot", 5);
            foreach (AudioClip clip in clips) SoundManager.instan.PlaySingle(clip);
            // Five clips through four sources leave Shot1 replaced, so the fifth clip reuses the
            // first source; the names are sorted because which source holds which clip is not
            // checked.
            Assert.Equal(new[] { "Shot2", "Shot3", "Shot4", "Shot5" }, Singles.OrderBy(n => n));
            AudioSource music = Source("Music");
            Assert.True(music.isPlaying);
            music.Stop();
            // Music is stopped by hand; after 24 seconds the assertions expect a clip whose name
            // starts with Music to be playing again.
            G.Run("wait 24");
            Assert.True(music.isPlaying);
            Assert.StartsWith("Music", music.clip.name);
        }

        [Fact]
        public void OneSoundManagerLastsAcrossLevelLoads()
        {
            G.Start("GamePlay", ("Map", 5), ("MapMax", 5));
            SoundManager first = SoundManager.instan;
            G.Run("tap ButtonSetting", "tap Restart Mission", "wait 2");
            Assert.Equal("GamePlay", Engine.SceneName);
            // The same instance and a single object of that name show the manager was kept and no
            // second copy survived the reload.
            Assert.Same(first, SoundManager.instan);
            Assert.Single(Engine.SceneObjects, g => g.name == "SoundManager");
        }

        [Fact]
        public void TheLevelCurtainPlaysItsClipsThroughTheSoundManager()
        {
            G.Start("GamePlay", ("Map", 5), ("MapMax", 5));
            Assert.Contains("OpenWellCome", Singles);
            G.Run("tap ButtonSetting", "tap Restart Mission", "wait 0.1");
            Assert.Contains("CloseWellCome", Singles);
        }

        [Fact]
        public void MenuComponentsSortTheTitleFitTheViewportAndPinTheButtons()
        {
            G.Start();
            Assert.Equal(5, G.Find("Title").GetComponent<Renderer>().sortingOrder);
            Camera viewport = G.Find("ViewportCamera").GetComponent<Camera>();
            Assert.Equal(new Rect(0.125f, 0.1f, 0.75f, 0.8f).ToString(), viewport.rect.ToString());
            Assert.Equal(0.8f, viewport.orthographicSize, 3);
            G.Run("wait 0.2");
            Transform play = G.Find("ButtonPlay").transform;
            Assert.Equal("FixPosButton", play.parent.name);
            // Only y is compared with a tolerance of three decimals; z must be exactly -20.
            Assert.Equal(-20f, play.position.z);
            Assert.Equal(-3.5f, play.position.y, 3);
        }

        [Fact]
        public void ThePutEffectIsRemovedAfterItsTimeAndThePlaneShadowFollows()
        {
            G.Start("GamePlay", ("Map", 6), ("MapMax", 6));
            G.Run("drag Button_BuyFireCreacker4 3.3 0.5");
            Assert.True(G.Find("PutEffect"));
            G.Run("wait 1.1");
            Assert.DoesNotContain(Engine.SceneObjects, g => g.name == "PutEffect");
            G.Run("wait 20", "drag Button_BuyFireCreacker7 -2 -1.5", "wait 0.5");
            Vector3 plane = G.Find("Plane").transform.position;
            Assert.True(plane - new Vector3(0.3f, 0.3f, 0) == G.Find("PlaneShadow").transform.position);
        }

        [Fact]
        public void TheWinFireworkRunsOnUnscaledTime()
        {
            G.Start("GamePlay", ("Map", 1), ("MapMax", 1));
            G.Run("drag Button_BuyFireCreacker1 0 1.8", "drag Button_BuyFireCreacker1 0 0", "wait 90");
            ParticleSystem particle = G.Find("Particle1").GetComponent<ParticleSystem>();
            float time = particle.time;
            G.Run("wait 1");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(particle.time >= time + 0.9f);
            Assert.True(G.Find("Particle3"));
        }
    }
}
