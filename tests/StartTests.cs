using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LicenceCheckQuitsTheProgramAtOnce()
        {
            using (var host = new TestHost(Scenes.CONTENT_MANAGER, withLicence: true))
            {
                var printed = host.Play("wait 5");

                Assert.True(Engine.QuitRequested);
                Assert.Contains("[Application] Quit", printed);
                Assert.Contains("stopped at frame 1", printed);
            }
        }

        [Fact]
        public void FirstSceneBehindTheCheckDownloadsContentForTheChosenSlot()
        {
            using (var host = new TestHost())
            {
                var printed = host.StartToMenu(2);

                Assert.False(Engine.QuitRequested);
                Assert.Equal(2, SaveController.GlobalSaveId);
                Assert.Contains("[BalanceLoader] -> Loaded: BalanceUltimate.db", printed);
                Assert.Equal("y", PlayerPrefs.GetString(PrivacyPolicyUIController.PRIVACY_POLICY_KEY));
                Assert.Contains("Loaded MenuScene", printed);
            }
        }
    }
}
