using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    // J01 boot, J02 the level menu, J03 screens, dialogs and the Back action (T5).
    public class MenuTests : GameTest
    {
        // J01/J02 through the host's own scenes: splash (build index 0) -> menu -> the MAIN screen, starting
        // the services on the way.
        [Fact]
        public void SplashSceneBootsIntoMenuShowingMainScreenAndAReceiptFoundByTheStoreMakesThePlayerPremium()
        {
            StoreStandIn.SetOwnedForTest(IAP.goPremiumID);
            Flow.Start();

            Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(CanvasSwitcher.MAIN, Flow.top.screenID);
            Assert.NotNull(Flow.menu);
            Assert.NotNull(GameObject.Find("IAP"));
            // The black cover exists (the menu hides it): showing it needs no new one.
            BlackCam.visible = true;
            Assert.True(BlackCam.visible);
            Assert.NotNull(GameObject.Find("Quality Settings Manager"));
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Null(Object.FindObjectOfType<SplashScreenManager>());
            Assert.True(SaveManager.isPremium());
        }

        // Each screen name spawns its prefab from Resources (the settings prefab also serves SKINS,
        // SLOTS and STATS; HINT, which needs a hint zone, is HintTests'); the controls map opens from its
        // settings module and Done returns.
        [Fact]
        public void EveryScreenNameOpensItsPrefab()
        {
            Flow.Play(0);
            foreach (string name in new[] { CanvasSwitcher.MAIN, CanvasSwitcher.SETTINGS, CanvasSwitcher.SLOTS, CanvasSwitcher.SKINS,
                CanvasSwitcher.STATS, CanvasSwitcher.LOADING, CanvasSwitcher.GAME, CanvasSwitcher.PAUSE,
                CanvasSwitcher.WINSCREEN, CanvasSwitcher.ENDSCREEN, CanvasSwitcher.DEATHSCREEN, CanvasSwitcher.GOPREMIUMSCREEN })
            {
                CanvasSwitcher.instance.showScreen(name);
                EngineLoop.RunFrames(2);
                bool settingsPage = name == CanvasSwitcher.SKINS || name == CanvasSwitcher.SLOTS || name == CanvasSwitcher.STATS;
                Assert.Equal(settingsPage ? CanvasSwitcher.SETTINGS : name, Flow.top.screenID);
            }

            // The settings page does not place this module; its prefab is made as a module would be.
            Object.Instantiate(Resources.Load<ControlsMapSettingsModule>("Screens/Settings/ControlsMapModule")).OpenControlsMapping();
            EngineLoop.RunFrames(2);
            Assert.Equal(CanvasSwitcher.MAPCONTROLS, Flow.top.screenID);
            Object.FindObjectOfType<ControlsMappingDoneButton>().Done();
            EngineLoop.RunFrames(2);
            Assert.Equal(CanvasSwitcher.SETTINGS, Flow.top.screenID);
        }

        [Fact]
        public void TheLevelMenuBuildsOneButtonAndScreenPerLevelAfterTheChallengeSlot()
        {
            SaveManager.AddLevel(Flow.levels[1].guid, Flow.levels[1].checkpoints[1].guid);
            SaveManager.SetLevelCompleted(Flow.levels[1].guid);
            SaveManager.Save();
            Flow.Start();

            LevelMenu menu = Flow.menu;
            LevelAsset[] levels = Flow.levels;
            Assert.Equal(levels.Length + 1, menu.levelButtons.Length);
            Assert.Equal(levels.Length + 1, menu.levelScreens.Length);
            Assert.IsType<ChallengeScreen>(menu.levelScreens[0]);
            Assert.Same(levels[0], menu.levelScreens[0].level);
            for (int i = 0; i < levels.Length; i++)
            {
                Assert.Same(levels[i], menu.levelScreens[i + 1].level);
                Assert.Equal(i + 1, menu.levelButtons[i + 1].index);
                Assert.Equal(levels[i].checkpoints.Length, Flow.Page(i).checkpointButtons.Length);
            }
            // The first checkpoint is always open; a later one stays locked for a player who is not
            // premium, even once visited in the save.
            Assert.False(Flow.Page(0).checkpointButtons[0].lockImage.enabled);
            Assert.True(Flow.Page(0).checkpointButtons[1].lockImage.enabled);
            Assert.True(Flow.Page(1).checkpointButtons[1].lockImage.enabled);
            // Not premium: Go-Premium offered, the menu opens on the challenge slot.
            Assert.True(menu.goPremiumButton.gameObject.activeSelf);
            Assert.Equal(0, menu.levelScreenScroll.currentIndex);
            // Only the completed level's icon has its crown; icons away from the slot shown are faded.
            for (int i = 1; i < menu.levelButtons.Length; i++)
                Assert.Equal(i == 2, menu.levelButtons[i].crown.activeSelf);
            Assert.Equal(0.5f, menu.levelButtons[3].levelImg.color.a);

            Flow.Click(menu.levelButtons[3].button.gameObject);
            EngineLoop.RunSeconds(1);
            Assert.Equal(3, menu.levelScreenScroll.currentIndex);
        }

        [Fact]
        public void BackClosesTheTopScreenAndTheQuitDialogsOkQuits()
        {
            Flow.Start();

            Flow.Tap(CanvasSwitcher.MAIN, "SettingsButton");
            EngineLoop.RunFrames(3);
            Assert.Equal(CanvasSwitcher.SETTINGS, Flow.top.screenID);
            Assert.False(CanvasSwitcher.isScreenActive(CanvasSwitcher.MAIN));

            Flow.Back();
            Assert.Equal(CanvasSwitcher.MAIN, Flow.top.screenID);
            Assert.False(CanvasSwitcher.isScreenActive(CanvasSwitcher.SETTINGS));

            // Back on MAIN asks before quitting; Back again cancels and MAIN is rebuilt.
            Flow.Back();
            var dialog = Assert.IsType<DialogControl>(Flow.top);
            Assert.Equal(32767, dialog.canvas.sortingOrder);
            Assert.True(dialog.okButton.gameObject.activeSelf && dialog.cancelButton.gameObject.activeSelf);
            Flow.Back();
            Assert.Equal(CanvasSwitcher.MAIN, Flow.top.screenID);
            Assert.Null(Object.FindObjectOfType<DialogControl>());
            Assert.False(EngineLoop.quitRequested);

            Flow.Tap(CanvasSwitcher.MAIN, "QuitButton");
            EngineLoop.RunFrames(2);
            Flow.Click(Assert.IsType<DialogControl>(Flow.top).okButton.gameObject);
            Assert.True(EngineLoop.quitRequested);
        }

        // The menu's vector art: an asset gives its atlas materials, solid or gradient, before its mesh is read.
        [Fact]
        public void VectorArtGivesItsAtlasMaterialsWhenAskedFirst()
        {
            var gradient = ScriptableObject.CreateInstance<SVGImporter.VrSVGAsset>();
            T2.Set(gradient, "_sharedMesh", new Mesh());
            T2.Set(gradient, "_sharedGradients", new[] { new SVGImporter.Rendering.CCGradient() });
            T2.Set(gradient, "_sharedShaders", new[] { SVGImporter.Rendering.SVGShader.GradientColorOpaque.name });
            var solid = ScriptableObject.CreateInstance<SVGImporter.VrSVGAsset>();
            T2.Set(solid, "_sharedMesh", new Mesh());
            T2.Set(solid, "_sharedShaders", new[] { SVGImporter.Rendering.SVGShader.SolidColorOpaque.name });

            var materials = gradient.sharedMaterials;
            Assert.NotNull(SVGImporter.SVGAtlas.Instance.opaqueGradient);
            Assert.Same(SVGImporter.SVGAtlas.Instance.opaqueGradient, materials[0]);
            Assert.NotNull(SVGImporter.SVGAtlas.Instance.opaqueSolid);
            Assert.Same(SVGImporter.SVGAtlas.Instance.opaqueSolid, solid.sharedMaterials[0]);
        }

        // The quit dialog hides MAIN below it: the switcher's listeners hear that MAIN is disabled.
        [Fact]
        public void HidingAScreenUnderADialogTellsTheSwitchersListenersItIsDisabled()
        {
            Flow.Start();
            var log = new List<string>();
            CanvasSwitcher.OnScreenDisabled += s => log.Add("disabled " + s.screenID);
            CanvasSwitcher.OnScreenEnabled += s => log.Add("enabled " + s.screenID);

            Flow.Back();
            Assert.False(CanvasSwitcher.getActiveScreen(CanvasSwitcher.MAIN).canvas.enabled);
            Assert.Equal(new[] { "disabled " + CanvasSwitcher.MAIN }, log);
        }

        // A SelectUIElement enabled with no selectable set selects nothing and throws nothing.
        [Fact]
        public void ASelectUIElementWithNoSelectableSelectsNothing()
        {
            Flow.Start();
            var errors = new System.IO.StringWriter();
            var old = System.Console.Error;
            System.Console.SetError(errors);
            try { new GameObject("Select").AddComponent<SelectUIElement>(); EngineLoop.RunFrames(1); }
            finally { System.Console.SetError(old); }
            Assert.Equal("", errors.ToString());
        }

        // J02: a zig-zag row of one child gives its parent finite sizes, here its padding of 0.
        [Fact]
        public void AZigZagRowOfOneChildGivesFiniteLayoutSizes()
        {
            var row = Hero.UI<ZigZagLayoutGroup>(Hero.Canvas(), "Row");
            new GameObject("Icon").AddComponent<RectTransform>().SetParent(row.transform, false);
            row.spacing = 10;
            Assert.Equal(0f, row.minWidth);
            Assert.Equal(0f, row.preferredWidth);
        }

        [Fact]
        public void TheMainMenuPromptUnloadsTheLevelAndAPremiumMenuReturnsToIt()
        {
            StoreStandIn.SetOwnedForTest(IAP.goPremiumID);
            Flow.Play(2);
            Assert.Same(Flow.levels[2], Melderel.SceneManager.loadedScene.level);

            Flow.Back();
            Flow.Tap(CanvasSwitcher.PAUSE, "MenuButton");
            EngineLoop.RunFrames(2);
            Flow.Click(Assert.IsType<DialogControl>(Flow.top).okButton.gameObject);
            EngineLoop.RunSeconds(1.5f);

            Assert.Null(Melderel.SceneManager.loadedScene);
            Assert.Null(Object.FindObjectOfType<Melderel.SceneManager>());
            Assert.Equal(CanvasSwitcher.MAIN, Flow.top.screenID);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Flow.menu.goPremiumButton.gameObject.activeSelf);
            Assert.Equal(3, Flow.menu.levelScreenScroll.currentIndex);
        }
    }
}
