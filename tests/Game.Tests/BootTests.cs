using System;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Game.Tests
{
    public class BootTests : GameTest
    {
        // J01/J02 through the host's own scenes: splash (build index 0) -> menu -> the MAIN screen.
        [Fact]
        public void SplashSceneBootsIntoMenuShowingMainScreen()
        {
            Scenes.Register();
            UnitySceneManager.LoadScene(0);

            EngineLoop.RunFrames(10);

            Assert.Equal("menu", UnitySceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("MAIN", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<ScreenControl>(), s => s.screenID));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelMenu>());
        }
    }
}
