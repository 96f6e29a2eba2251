/*
 * Tests the turret menu opened by tapping a placed turret. It covers the panel sliding in and out,
 * sell and upgrade prices, refused upgrades, the hell fire boost, target modes and the slot 7 air
 * strike. Level starts a map with MapMax equal to that map, runs the given steps and returns the
 * component on FireCreacker1, so those steps must place a turret. MenuX reads the panel's x, which
 * is 6.5 when open and 10 when closed. Lit is the colour of the selected entry.
 */
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuButtonTests
    {
        static ParentFireCreacker Turret(string name) => G.Find(name).GetComponent<ParentFireCreacker>();
        static float MenuX => G.Find("MenuButton").transform.position.x;
        /// <summary>
        /// Yellow (1, 0.9, 0) marks the selected menu entry, and unselected entries are white.
        /// </summary>
        static Color Lit => new Color(1, 0.9f, 0);

        static ParentFireCreacker Level(int map, params string[] drags)
        {
            G.Start("GamePlay", ("Map", map), ("MapMax", map));
            G.Run(drags);
            // The lookup runs after the steps, so FireCreacker1 must have been placed by them.
            return Turret("FireCreacker1");
        }

        [Fact]
        public void TappingATurretSlidesTheMenuInAndTappingElsewhereClosesIt()
        {
            Level(6, "drag Button_BuyFireCreacker1 0 1.8", "tap FireCreacker1", "wait 1");
            Assert.Equal(6.5f, MenuX, 2);
            // A fresh level 0 turret shows Normal, sells for 15 (half its 30 price) and upgrades
            // for 30, with hell fire at 0%.
            Assert.Equal(new[] { "Normal", "Sell 15$", "Up Level 30$", "Hell Fire 0%" },
                new[] { G.Text("TurretName"), G.Text("ButtonSell"), G.Text("ButtonUpgrade"), G.Text("ButtonHellFire") });
            Assert.Equal(Lit, G.Find("ButtonTargetNearest").GetComponent<TextMesh>().color);
            Assert.Equal(Color.white, G.Find("ButtonTargetStrong").GetComponent<TextMesh>().color);
            Assert.True(G.Find("Range"));
            // Tapping MapLabel counts as tapping elsewhere: the panel returns to x 10 and the
            // Range circle is removed.
            G.Run("tap MapLabel", "wait 1");
            Assert.Equal(10f, MenuX, 2);
            Assert.Null(G.Find("Range"));
        }

        [Fact]
        public void SellRefundsTheLevelsSellPrice()
        {
            ParentFireCreacker turret = Level(6, "drag Button_BuyFireCreacker1 0 1.8");
            G.Run("tap FireCreacker1", "wait 1", "tap ButtonSell");
            // Money is 400 − 30 + 15 = 385$, so map 6 starts with 400$ and the sale hides the
            // turret.
            Assert.Equal("385$", G.Text("Money"));
            Assert.False(turret.gameObject.activeSelf);
        }

        [Fact]
        public void UpgradePaysCountsToAHundredAndSwapsToTheNextModel()
        {
            ParentFireCreacker turret = Level(6, "drag Button_BuyFireCreacker1 0 1.8", "tap FireCreacker1", "wait 1", "tap ButtonUpgrade", "wait 1");
            // After buying and upgrading, money is 400 − 30 − 30 = 340$.
            Assert.Equal("340$", G.Text("Money"));
            // One second into the upgrade the Percent label reads between 20% and 40%. After 2.5 s
            // more the turret is on level 1 and the label is cleared.
            Assert.InRange(int.Parse(G.Text("Percent").TrimEnd('%')), 20, 40);
            G.Run("wait 2.5");
            Assert.Equal(1, turret.levelIndex);
            Assert.True(G.Find("Level1") && !G.Find("Level0"));
            Assert.Equal(1.7f / 2, G.Find("FireCreacker1").transform.GetChild(5).localScale.x, 3);
            Assert.Equal("", G.Text("Percent"));
            G.Run("tap FireCreacker1", "wait 0.5");
            // The next upgrade, from level 1, costs 40.
            Assert.Equal("Up Level 40$", G.Text("ButtonUpgrade"));
        }

        [Fact]
        public void UpgradeIsRefusedWithoutMoneyAndAtLevelFour()
        {
            // On map 1, 100 − 30 − 50 leaves 20$, which is less than the 30 upgrade, so UpLevel
            // neither charges nor starts.
            ParentFireCreacker turret = Level(1, "drag Button_BuyFireCreacker1 0 1.8", "drag Button_BuyFireCreacker2 0 0");
            turret.UpLevel();
            Assert.Equal("20$", G.Text("Money"));
            Assert.False(turret.isUpleveling);
            GameController.instan.AddMoney(1000);
            // Four menu upgrades, each given 3.5 s to finish, take the turret to levelIndex 4. A
            // further UpLevel is then refused and leaves the money unchanged.
            for (int i = 0; i < 4; i++) G.Run("tap FireCreacker1", "wait 1", "tap ButtonUpgrade", "wait 3.5");
            Assert.Equal(4, turret.levelIndex);
            int money = GameController.instan.GetMoney();
            turret.UpLevel();
            Assert.False(turret.isUpleveling);
            Assert.Equal(money, GameController.instan.GetMoney());
        }

        [Fact]
        public void HellFireDoublesThatTurretsDamageForItsTimeThenRecharges()
        {
            // The first of two slot 1 turrets is upgraded to level 1, so damagePerLevel[1] is the
            // entry in use.
            ParentFireCreacker turret = Level(6, "drag Button_BuyFireCreacker1 0 1.8", "drag Button_BuyFireCreacker1 -3 1.8",
                "tap FireCreacker1", "wait 1", "tap ButtonUpgrade", "wait 3.5");
            ParentFireCreacker other = Turret("FireCreacker2");
            // Right after the upgrade hell fire is not charged, so tapping it does nothing. Six
            // seconds later it is charged and lit.
            G.Run("tap FireCreacker1", "wait 1", "tap ButtonHellFire", "wait 0.1");
            Assert.False(turret.isHellFiring);
            G.Run("wait 6", "tap FireCreacker1", "wait 1");
            Assert.Equal(Lit, G.Find("ButtonHellFire").GetComponent<TextMesh>().color);
            G.Run("tap ButtonHellFire", "wait 0.1");
            Assert.True(turret.isHellFiring && G.Find("HellFirePicture"));
            // Hell fire doubles only this turret's level 1 damage, from 2.5 to 5, and the other
            // turret keeps 2.5.
            Assert.Equal(5f, G.Get<float[]>(turret, "damagePerLevel")[1]);
            Assert.Equal(2.5f, G.Get<float[]>(other, "damagePerLevel")[1]);
            // A second tap while hell fire is active leaves the damage at 5 rather than 10, and
            // UpLevel is refused while hell fire runs.
            G.Run("tap FireCreacker1", "wait 1", "tap ButtonHellFire", "wait 0.1");
            Assert.Equal(5f, G.Get<float[]>(turret, "damagePerLevel")[1]);
            turret.UpLevel();
            Assert.False(turret.isUpleveling);
            // About 4 s later the effect has ended, damage is back to 2.5, and the charge restarts
            // somewhere from 0 to 20.
            G.Run("wait 4");
            Assert.False(turret.isHellFiring);
            Assert.Equal(2.5f, G.Get<float[]>(turret, "damagePerLevel")[1]);
            Assert.InRange(turret.hellFire, 0, 20);
            // This sequence upgrades and fires hell fire again. Once it ends, entries 1 and 2 are
            // 2.5 and 3, so no level keeps a doubled value.
            G.Run("wait 5", "tap FireCreacker1", "wait 1", "tap ButtonUpgrade", "tap FireCreacker1", "wait 1", "tap ButtonHellFire", "wait 7");
            Assert.False(turret.isHellFiring);
            Assert.Equal(new[] { 2.5f, 3f }, G.Get<float[]>(turret, "damagePerLevel")[1..3]);
        }

        [Fact]
        public void TargetModesChooseTheNearestStrongestOrWeakestEnemy()
        {
            ParentFireCreacker turret = Level(6, "drag Button_BuyFireCreacker4 -2.8 1.8");
            G.Run("wait 12");
            Enemy front = G.Find("enemy0").GetComponent<Enemy>(), middle = G.Find("enemy1").GetComponent<Enemy>(), back = G.Find("enemy2").GetComponent<Enemy>();
            // back loses 3 of its 8 to become the weakest and front is raised to 20 to become the
            // strongest, so each mode picks a different enemy, with middle the nearest.
            back.LossHeartEnemy(3);
            front.heart = 20;
            Assert.Equal(middle.gameObject, turret.ChoseTarget("TargetNearest"));
            Assert.Equal(back.gameObject, turret.ChoseTarget("TargetWeak"));
            Assert.Equal(front.gameObject, turret.ChoseTarget("TargetStrong"));
            // Choosing weakest in the menu stores TargetWeak as nameTargetOldRotate and moves the
            // yellow highlight to that entry.
            G.Run("tap FireCreacker1", "wait 1", "tap ButtonTargetWeakest");
            Assert.Equal("TargetWeak", turret.nameTargetOldRotate);
            Assert.Equal(Lit, G.Find("ButtonTargetWeakest").GetComponent<TextMesh>().color);
            Assert.Equal(Color.white, G.Find("ButtonTargetNearest").GetComponent<TextMesh>().color);
        }

        [Fact]
        public void TheAirStrikeChargesThenItsPlaneShellsEnemiesAndShakesTheCamera()
        {
            Level(6, "drag Button_BuyFireCreacker4 3.3 0.5");
            // The air strike is dropped at 10 s, before it is charged, so no Plane appears.
            G.Run("wait 10", "drag Button_BuyFireCreacker7 -2 3");
            Assert.Null(G.Find("Plane"));
            G.Run("wait 10.5");
            // By 20.5 s the charge shows 100%.
            Assert.Equal("100%", G.Find("Percent7").GetComponent<UILabel>().text);
            Enemy[] enemies = { G.Find("enemy0").GetComponent<Enemy>(), G.Find("enemy1").GetComponent<Enemy>(), G.Find("enemy2").GetComponent<Enemy>() };
            G.Run("drag Button_BuyFireCreacker7 -2 -1.5");
            Assert.True(G.Find("Plane"));
            Animator shake = G.Find("CameraVibrate").GetComponent<Animator>();
            bool shook = false;
            // Polls for 3 s in 0.05 s steps, since isViberate is set only for a while and is false
            // again a second later.
            for (int i = 0; i < 60; i++) { G.Run("wait 0.05"); shook |= shake.GetBool("isViberate"); }
            Assert.True(shook);
            // At least one of the three enemies has lost 5 or more of its 8.
            Assert.Contains(enemies, e => e.heart <= 8 - 5);
            G.Run("wait 1");
            Assert.False(shake.GetBool("isViberate"));
            // After the strike the charge starts over, shown as one or two digits.
            Assert.Matches("^[0-9]{1,2}%$", G.Find("Percent7").GetComponent<UILabel>().text);
        }
    }
}
