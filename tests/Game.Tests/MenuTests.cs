using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartUpSetsUpTheAdAndOpensTheMenuKeepingAdMobClass()
        {
            G.Start();
            Assert.True(G.Printed("Ad: init, interstitial unit ca-app-pub"));
            Assert.True(G.Printed("Ad: load interstitial"));
            Assert.Equal("Menu", Engine.SceneName);
            Assert.True(AdMobClass.instan);
            Assert.True(G.Find("AdMobClass"));
        }
    }
}
