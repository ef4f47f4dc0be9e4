using HotfixScript;
using UIFramework;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start as the host runs it: GameClient.Init() on the stand-ins, frames until the login screen.</summary>
    [Collection("Game 1 Boot")]
    [TestCaseOrderer("Game.Tests.SourceOrderer", "Game.Tests")]
    public class BootTests
    {
        public BootTests(GameFixture game) { }

        [Fact]
        public void BootsToTheLoginScreen()
        {
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UILoginView));
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UIPopupTextView));
            Assert.Equal(1, MainBoot.loadFinish);
            // The loading overlay fades out and hides itself.
            Assert.True(GameFixture.PumpUntil(() => UIManager.FindActive("RawImage") == null));
            Assert.Empty(GameFixture.Errors);
        }
    }
}
