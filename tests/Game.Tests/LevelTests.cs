/*
 * Exercises the gameplay scene end to end. Each test opens a level with chosen Map and MapMax
 * values and drives it with scripted drag, tap and wait steps. It then checks labels, scene
 * objects, stored PlayerPrefs and printed lines. The static helpers at the top are shared by every
 * test: Unlocked treats a buy button as usable only when it has a BoxCollider, and Walker picks
 * enemies by their child order under Enemies. The tests cover starting money and waves, placement
 * and its price, wave spawning and the countdown, enemy damage and death, losing, and winning with
 * star records.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// mapMax falls back to map when it is zero or negative, so Level(5) passes MapMax 5, and
        /// only a larger explicit value widens it.
        /// </summary>
        static void Level(int map, int mapMax = 0) => G.Start("GamePlay", ("Map", map), ("MapMax", mapMax > 0 ? mapMax : map));
        /// <summary>
        /// A slot counts as unlocked only when its buy button carries a BoxCollider, so a button
        /// that never got one reads as locked.
        /// </summary>
        static bool Unlocked(int slot) => G.Find("Button_BuyFireCreacker" + slot).GetComponent<BoxCollider>() != null;
        static Transform Field => G.Find("Enemies").transform;
        /// <summary>
        /// Index i is the child position under Enemies at the moment of the call, so children that
        /// leave that parent shift the later ones down.
        /// </summary>
        static Enemy Walker(int i) => Field.GetChild(i).GetComponent<Enemy>();

        [Fact]
        public void MapOneIsSetUpWithItsMoneyWavesHealthAndTheHandHint()
        {
            Level(1);
            // Select maps each object name to its text in the same order as the expected array.
            Assert.Equal(new[] { "Map 1", "100$", "30", "WAVE 1/2" }, new[] { "MapLabel", "Money", "Health", "Wave" }.Select(G.Text));
            // Map 1 opens exactly slots 1 and 2.
            Assert.True(Unlocked(1) && Unlocked(2) && !Unlocked(3));
            Assert.True(G.Find("Hand"));
            // The hand hint sits exactly on the first buy button.
            Assert.Equal(G.Find("Button_BuyFireCreacker1").transform.position, G.Find("Hand").transform.position);
        }

        [Fact]
        public void MapFiveUnlocksSlotsThreeToSixWithoutTheHand()
        {
            Level(5);
            Assert.Equal(new[] { "Map 5", "250$", "WAVE 1/6" }, new[] { "MapLabel", "Money", "Wave" }.Select(G.Text));
            // Checking slots 3 and 6 brackets the slots opened at map 5, and slot 7 stays closed.
            Assert.True(Unlocked(3) && Unlocked(6) && !Unlocked(7));
            Assert.Equal(0, G.Find("Button_BuyFireCreacker6").transform.childCount);
            Assert.Null(G.Find("Hand"));
        }

        [Fact]
        public void AMapAboveTheLastIsCapped()
        {
            // Map 9 is past the last map, so the label reads Map 6 and slot 7 opens, just as at
            // the top map.
            Level(9);
            Assert.Equal("Map 6", G.Text("MapLabel"));
            Assert.True(Unlocked(7));
        }

        [Fact]
        public void PlacingAFirecrackerCostsItsPriceAndStartsTheWaveAndTheCharge()
        {
            Level(1);
            // A drop at (0, 1.8) takes money from 100$ to 70$, so the slot 1 firecracker costs 30.
            G.Run("drag Button_BuyFireCreacker1 0 1.8", "wait 1.1");
            Assert.True(new Vector3(0, 1.8f, 0) == G.Find("FireCreacker1").transform.position);
            Assert.Equal("70$", G.Text("Money"));
            Assert.StartsWith("Next Wave ", G.Text("NextWave"));
            Assert.Null(G.Find("Hand"));
            // Percent7 is the slot 7 charge label, and it has begun rising once the wave is
            // running.
            Assert.NotEqual("0%", G.Find("Percent7").GetComponent<UILabel>().text);
            Assert.Equal(new Color(0.4f, 0.4f, 0.4f), G.Find("Button_BuyFireCreacker6").GetComponent<UITexture>().color);
            Assert.Equal(Color.white, G.Find("Button_BuyFireCreacker5").GetComponent<UITexture>().color);
        }

        [Fact]
        public void ReleasingOffTheLandOrOnATurretPlacesNothing()
        {
            Level(5);
            // Releasing at y 2.9 places nothing. No ToBuy-tagged ghost is left behind, money stays
            // 250$, and the countdown text stays empty.
            G.Run("drag Button_BuyFireCreacker1 0 2.9", "wait 0.1");
            Assert.Null(G.Find("FireCreacker1"));
            Assert.Null(GameObject.FindWithTag("ToBuy"));
            Assert.Equal("250$", G.Text("Money"));
            Assert.Equal("", G.Text("NextWave"));
            // The second drop lands only 0.2 from the first turret, so only the first is built and
            // only its 30 is charged: 250$ becomes 220$.
            G.Run("drag Button_BuyFireCreacker1 0 1.8", "drag Button_BuyFireCreacker2 0.2 1.8");
            Assert.True(G.Find("FireCreacker1"));
            Assert.Null(G.Find("FireCreacker2"));
            Assert.Equal("220$", G.Text("Money"));
        }

        [Fact]
        public void TooLittleMoneyGivesNoGhost()
        {
            Level(1);
            // Two slot 2 turrets take the money from 100$ to 0$, so the later slot 1 drag has
            // nothing to pay with and no FireCreacker3 appears.
            G.Run("drag Button_BuyFireCreacker2 0 1.8", "drag Button_BuyFireCreacker2 0 0");
            Assert.Equal("0$", G.Text("Money"));
            G.Run("drag Button_BuyFireCreacker1 -2 1");
            Assert.Null(G.Find("FireCreacker3"));
            Assert.Equal("0$", G.Text("Money"));
        }
    
        [Fact]
        public void WavesSpawnAlongThePathCountDownAndCanBeCalledEarly()
        {
            Level(5);
            // 10.2 s after the tap, only the first enemy is out, on the path row at y 3 between x
            // -4.5 and 2. The wave button stays disabled while its group is still spawning.
            G.Run("tap ButtonWave", "wait 10.2");
            Assert.Equal("WAVE 1/6", G.Text("Wave"));
            Assert.Equal(1, Field.childCount);
            Assert.Equal(3f, Field.GetChild(0).position.y, 3);
            Assert.InRange(Field.GetChild(0).position.x, -4.5f, 2f);
            Assert.False(G.Find("ButtonWave").GetComponent<BoxCollider>().enabled);
            // 1.5 s later the group of three is complete and the button is enabled again. Tapping
            // it calls wave 2 early, and its first enemy makes four.
            G.Run("wait 1.5");
            Assert.Equal(3, Field.childCount);
            Assert.True(G.Find("ButtonWave").GetComponent<BoxCollider>().enabled);
            G.Run("tap ButtonWave", "wait 0.1");
            Assert.Equal("WAVE 2/6", G.Text("Wave"));
            Assert.Equal(4, Field.childCount);
        }

        [Fact]
        public void AWaveWithTwoGroupsOfOneKindSpawnsThemAll()
        {
            // Unlike Level, this start lets the wave list be edited before ButtonWave is tapped.
            G.Load("GamePlay", ("Map", 1));
            CrateDataMap data = G.Get<CrateDataMap>(G.Find("EnemyMoveController").GetComponent<EnemyMoveController>(), "dataMap");
            // Adding a second group of enemySort 1 to parameterMap[0] should make the first wave
            // spawn 3 + 8 enemies.
            data.parameterMap[0].lisEnemySortInWave.Add(new ParameterSortEnemy { enemySort = 1, numberEnemy = 8, timeAppearEnemy = 0.1f });
            G.Run("tap ButtonWave", "wait 13");
            Assert.Equal(3 + 8, Field.childCount);
            // Engine.Output is scanned so that an exception logged while the extra group spawns
            // fails the test even if the count matches.
            Assert.DoesNotContain(Engine.Output, l => l.Contains("Exception"));
        }

        [Fact]
        public void TheCountdownRunsBetweenWavesAndTheAlarmSoundsNearTheEnd()
        {
            Level(1);
            G.Run("tap ButtonWave", "wait 3.5");
            Assert.Equal("Next Wave 7", G.Text("NextWave"));
            bool alarm = false, countdown = false;
            // Polls in 0.1 s steps for at most 40 s until wave 2 starts. It records whether an
            // Alarm object ever existed and whether the countdown showed while Enemies was empty.
            for (int i = 0; i < 400 && G.Text("Wave") == "WAVE 1/2"; i++)
            {
                G.Run("wait 0.1");
                alarm |= G.Find("Alarm");
                countdown |= Field.childCount == 0 && G.Text("NextWave").StartsWith("Next Wave");
            }
            Assert.True(alarm && countdown);
            Assert.Equal("WAVE 2/2", G.Text("Wave"));
        }

        [Fact]
        public void TheTimeCalibrationStoresTheFrameTimeAndSetsTheEnemySpeed()
        {
            Level(1);
            G.Run("wait 1");
            // After one second the stored frame time is 0.017, and speedTestMobie is that value
            // times 68: 0.017 × 68 = 1.156, which is also the printed Speed line.
            Assert.Equal(0.017f, PlayerPrefs.GetFloat("DentaTimeStable", -1));
            Assert.Equal(0.017f * 68, G.Get<float>(EnemyMoveController.instan, "speedTestMobie"), 4);
            Assert.True(G.Printed("Speed 1.156"));
        }

        [Fact]
        public void HitsShrinkTheBarAndADeathPaysOnceAndLeavesTheEnemyLayer()
        {
            Level(1);
            G.Run("tap ButtonWave", "wait 11");
            Enemy enemy = Walker(0);
            // Damage 2 shrinks the bar to 0.75, so full health is 8 (6 / 8). The two hits of 10
            // that follow both land past zero.
            enemy.LossHeartEnemy(2);
            Assert.Equal(0.75f, G.Get<GameObject>(enemy, "heartObject").transform.localScale.x, 3);
            enemy.LossHeartEnemy(10);
            enemy.LossHeartEnemy(10);
            // Money rises from 100$ to 110$ only once even though two killing hits land.
            Assert.Equal("110$", G.Text("Money"));
            // The dead enemy moves to layer 12, shows its death effect and is detached from
            // Enemies. One second later it is deactivated.
            Assert.Equal(12, enemy.gameObject.layer);
            Assert.True(G.Get<GameObject>(enemy, "efxWhenDie").activeSelf);
            Assert.Null(enemy.transform.parent);
            G.Run("wait 1");
            Assert.False(enemy.gameObject.activeSelf);
        }

        [Fact]
        public void AnUndefendedLevelLosesHealthAtTheEndAndLoses()
        {
            Level(5);
            // After 32 s with no turret, health reads 27.
            G.Run("tap ButtonWave", "wait 32");
            Assert.Equal("27", G.Text("Health"));
            // With health forced down by SetHelth(-26), the next 30 s are expected to end the game
            // with the YouLose board and the Rate Game prompt.
            GameController.instan.SetHelth(-26);
            G.Run("wait 30");
            Assert.True(GameController.isEndGame);
            Assert.Equal("YouLose", G.Find("Board").GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(G.Find("Rate Game"));
            G.Run("wait 3.5");
            Assert.True(G.Printed("Ad: show interstitial") || G.Printed("Ad: start interstitial"));
        }

        [Fact]
        public void DefendingMapOneWinsWithStarsAndUnlocksMapTwo()
        {
            Level(1);
            // Two slot 1 turrets spend the 60 and are expected to win both waves within 90 s.
            G.Run("drag Button_BuyFireCreacker1 0 1.8", "drag Button_BuyFireCreacker1 0 0", "wait 90");
            Assert.True(G.Printed("YOU WIN"));
            Assert.True(G.Printed("Ad: show interstitial") || G.Printed("Ad: start interstitial"));
            Assert.Equal("Win", G.Find("Board").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(2, PlayerPrefs.GetInt("MapMax", 0));
            int stars = new[] { "Star1", "Star2", "Star3" }.Count(s => G.Find(s));
            int health = int.Parse(G.Text("Health"));
            // Stars follow the remaining health: 30 gives 3, 21 to 29 gives 2, and 20 or less
            // gives 1. The stars shown must equal the saved NumberStar1.
            Assert.Equal(health == 30 ? 3 : health > 20 ? 2 : 1, stars);
            Assert.Equal(stars, PlayerPrefs.GetInt("NumberStar1", 1));
        }

        [Fact]
        public void AWorseResultKeepsTheBetterStars()
        {
            // MapMax is already 4 and map 1 already has 3 stars. Winning again with a single
            // turret keeps NumberStar1 at 3 and does not lower MapMax to 2.
            G.Start("GamePlay", ("Map", 1), ("MapMax", 4), ("NumberStar1", 3));
            G.Run("drag Button_BuyFireCreacker1 0 1.8", "wait 90");
            Assert.True(G.Printed("YOU WIN"));
            Assert.Equal(3, PlayerPrefs.GetInt("NumberStar1", 1));
            Assert.Equal(4, PlayerPrefs.GetInt("MapMax", 0));
        }
    }
}
