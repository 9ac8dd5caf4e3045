using Xunit;

namespace Game.Tests
{
    public class SmokeTests : PlayerTest
    {
        [Fact]
        public void GameStartShowsTheSongSelection()
        {
            ToSelection();
            Assert.Contains("MenuGUI/MusicName: カナリアスキップ", Do("show"));
        }
    }
}
