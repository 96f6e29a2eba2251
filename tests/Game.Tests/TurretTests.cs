/*
 * Tests each turret kind on map 6, where every slot is open. It covers aiming, damage timing,
 * homing rockets, beams, slowing, burning, chain lightning and which turret owns a shared looping
 * sound. Level6 starts the level and Place drops a turret and returns the newest child of
 * FireCreackers, so a test can place several in turn. WaitUntil polls in 0.1 s steps up to a time
 * limit, and Firing and Target read private fields by name. Enemies start with 8 health, and the
 * damage checks count from that.
 */
using System.Linq;
using UnityEngine;
using Play;
using Xunit;

namespace Game.Tests
{
    public class TurretTests
    {
        /// <summary>
        /// Indexed by slot number, with index 0 empty, so Kinds[slot] is the expected turret name.
        /// </summary>
        static readonly string[] Kinds = { "", "Normal", "Rocket", "Laze", "Slow", "BurnFire", "Lightning" };

        // Map 6 with every kind unlocked; the turret stands beside the top of the path.
        static ParentFireCreacker Place(int slot, float x = 0, float y = 1.8f)
        {
            G.Run($"drag Button_BuyFireCreacker{slot} {x} {y}");
            Transform placed = G.Find("FireCreackers").transform;
            // The last child under FireCreackers is taken as the turret just placed.
            return placed.GetChild(placed.childCount - 1).GetComponent<ParentFireCreacker>();
        }

        static ParentFireCreacker Level6(int slot, float x = 0, float y = 1.8f)
        {
            G.Start("GamePlay", ("Map", 6), ("MapMax", 6));
            return Place(slot, x, y);
        }

        static Enemy Enemy(int n) => G.Find("enemy" + n).GetComponent<Enemy>();
        /// <summary>
        /// Gives the smaller angle between two headings, from 0 to 180. C# % keeps the sign, so 540
        /// is added first: for 10 and 350, (-340 + 540) % 360 - 180 = 20.
        /// </summary>
        static float Off(float a, float b) => Mathf.Abs(((a - b) % 360 + 540) % 360 - 180);

        static void WaitUntil(System.Func<bool> done, float seconds = 30)
        {
            // Runs at most seconds × 10 steps, and the final assert makes a timeout fail the test.
            for (int i = 0; i < seconds * 10 && !done(); i++) G.Run("wait 0.1");
            Assert.True(done());
        }

        static bool Firing(ParentFireCreacker t) => G.Get<bool>(t, "isFire");
        static GameObject Target(ParentFireCreacker t) => G.Get<GameObject>(t, "targetToFire");

        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        [InlineData(5)]
        [InlineData(6)]
        public void EachKindAimsAtItsTargetBeforeItHurtsIt(int slot)
        {
            ParentFireCreacker turret = Level6(slot);
            Enemy first = null;
            // ??= keeps the first enemy seen as the target, so a later retarget does not replace
            // it.
            WaitUntil(() => (first ??= Target(turret)?.GetComponent<Enemy>()) != null);
            Assert.False(Firing(turret));
            WaitUntil(() => Firing(turret));
            Transform rotator = G.Get<GameObject[]>(turret, "fireCreackerRotat")[0].transform;
            Vector3 d = first.transform.position - turret.transform.position;
            // Takes the heading to the enemy minus 90, so the rotator must point its local y axis
            // at the enemy to within 1 degree once firing starts.
            float aim = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90;
            Assert.InRange(Off(rotator.eulerAngles.z, aim), 0, 1f);
            G.Run("wait 0.5");
            Assert.True(first.heart < 8f);
            // Each kind is named for its slot, so slot 5 is BurnFire.
            Assert.Equal(Kinds[slot], turret.name);
        }
    
        [Fact]
        public void NormalFiresInBurstsThenWaitsTheBurstDelay()
        {
            ParentFireCreacker turret = Level6(1);
            WaitUntil(() => Firing(turret));
            Enemy target = Target(turret).GetComponent<Enemy>();
            G.Run("wait 0.4");
            // 0.4 s after firing starts, three shots of 2 have landed (8 − 6 = 2). After 0.5 s
            // more it is still at 2 during the burst delay, and the next burst kills it.
            Assert.Equal(8f - 3 * 2f, target.heart);
            G.Run("wait 0.5");
            Assert.Equal(2f, target.heart);
            G.Run("wait 0.5");
            Assert.True(target.heart <= 0);
        }

        [Fact]
        public void RocketsHomeOnTheTargetAndRetargetWhenItDiesFirst()
        {
            Level6(2);
            GameObject rocket = null;
            WaitUntil(() => (rocket = G.Find("Rocket1")) != null);
            CartrigdeRocket cartridge = rocket.GetComponent<CartrigdeRocket>();
            Enemy first = cartridge.targetObject.GetComponent<Enemy>();
            WaitUntil(() => !rocket.activeSelf, 5);
            // One rocket takes 4 from 8.
            Assert.Equal(8f - 4, first.heart);
            WaitUntil(() => G.Find("Rocket1"));
            GameObject old = cartridge.targetObject;
            // The rocket's target is killed while the rocket flies. 0.55 s later the same rocket
            // is still active, now homing on another enemy on the Scenes.Enemy layer.
            old.GetComponent<Enemy>().LossHeartEnemy(100);
            G.Run("wait 0.55");
            Assert.True(rocket.activeSelf);
            Assert.NotEqual(old, cartridge.targetObject);
            Assert.Equal(Scenes.Enemy, cartridge.targetObject.layer);
        }

        [Fact]
        public void LazeBeamIsStretchedToTheMovingTarget()
        {
            ParentFireCreacker turret = Level6(3);
            WaitUntil(() => G.Find("LazeBeam"));
            for (int i = 0; i < 3; i++)
            {
                G.Run("wait 0.3");
                float distance = Vector2.Distance(Target(turret).transform.position, turret.transform.position);
                // Compared to one decimal place three times as the target moves, so the beam's y
                // scale tracks the distance.
                Assert.Equal(distance, G.Find("LazeBeam").transform.localScale.y, 1);
            }
        }

        [Fact]
        public void SlowBeamSlowsByDamageSlowOnlyWhileInside()
        {
            ParentFireCreacker turret = Level6(4);
            WaitUntil(() => Firing(turret));
            Enemy target = Target(turret).GetComponent<Enemy>();
            // Inside the beam, speed drops from 1.5 by 0.5 to 1.0 and no health is lost. Beyond 3
            // units speed is back to 1.5.
            WaitUntil(() => target.speedMove == 1.5f - 0.5f, 2);
            Assert.Equal(8f, target.heart);
            WaitUntil(() => Vector2.Distance(target.transform.position, turret.transform.position) > 3);
            Assert.Equal(1.5f, target.speedMove);
        }

        [Fact]
        public void TheFlameSetsTheTargetBurningOnlyForTheBurnTime()
        {
            ParentFireCreacker turret = Level6(5);
            WaitUntil(() => G.Find("Phun Lua1"));
            G.Run("wait 0.1");
            Enemy target = Target(turret).GetComponent<Enemy>();
            Assert.True(G.Get<GameObject>(target, "efxCartrigdedBurnFire").activeSelf);
            WaitUntil(() => Vector2.Distance(target.transform.position, turret.transform.position) > 2.5f);
            // Once the target is more than 2.5 away, its health stays the same over 0.8 s, so the
            // burn has stopped and the target is still alive.
            float heart = target.heart;
            G.Run("wait 0.8");
            Assert.True(heart > 0);
            Assert.Equal(heart, target.heart);
        }

        [Fact]
        public void LightningChainsRaysToNearbyEnemiesAndHurtsThem()
        {
            ParentFireCreacker turret = Level6(6);
            var chain = G.Get<System.Collections.Generic.List<GameObject>>(turret, "listEnemyChileFilled");
            WaitUntil(() => chain.Count > 0);
            G.Run("wait 0.2");
            GameObject main = Target(turret), ray = G.Get<GameObject[]>(turret, "rayLight")[1];
            // The chain excludes the main target and holds every other enemy within 1.2 of it.
            Assert.NotEqual(main, chain[0]);
            Transform field = G.Find("Enemies").transform;
            Assert.All(Enumerable.Range(0, field.childCount).Select(i => field.GetChild(i).gameObject)
                .Where(e => e != main && Vector2.Distance(e.transform.position, main.transform.position) < 1.2f), e => Assert.Contains(e, chain));
            Assert.True(chain[0].GetComponent<Enemy>().heart < 8);
            // Ray 1 is active and sits at the main target's x and y.
            Assert.True(ray.activeSelf && (Vector2)ray.transform.position == (Vector2)main.transform.position);
        }

        [Fact]
        public void ABeamLoopBelongsToTheTurretThatStartedItLast()
        {
            // Two laze turrets 3 apart share the LoopLaze source. After the first stops, the
            // second still fires and the loop keeps playing LazeFire.
            ParentFireCreacker first = Level6(3, -3, 1.8f), second = Place(3, 0, 1.8f);
            AudioSource loop = G.Find("LoopLaze").GetComponent<AudioSource>();
            WaitUntil(() => Firing(first) && Firing(second));
            WaitUntil(() => !Firing(first));
            G.Run("wait 0.1");
            Assert.True(Firing(second));
            Assert.True(loop.isPlaying);
            Assert.Equal("LazeFire", loop.clip.name);
        }
    }
}
