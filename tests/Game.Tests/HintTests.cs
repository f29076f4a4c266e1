/*
 * Plays the hint flow end to end. A Hint trigger zone built in code marks the active hint when the
 * character walks in. The HINT screen then offers the locked hint and unlocks it when a bulb is
 * dragged onto its drop target, while SaveManager records the spent bulb and the unlocked hint.
 * Other tests cover the balloon that opens the screen when tapped, the screen with no bulbs or an
 * already saved hint, the circular layout of hint items, and BulbCounter's text and events. Bulbs
 * and hints all come from the second level GameAsset lists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J19: using hints, spending bulbs (Hint zone, HINT screen with HintScreenControl, ItemDragger/ItemSlot, BulbCounter).
    public class HintTests : GameTest
    {
        // The level as GameAsset lists it.
        static LevelAsset Ocean { get { return GameAsset.Instance.levels[1]; } }

        /// <summary>
        /// The object is kept inactive while the collider and Hint are added and hintAsset is set.
        /// Unity defers Awake and OnEnable on an inactive object until it is activated, so the zone
        /// starts up already holding its asset.
        /// </summary>
        static Hint HintZone(HintAsset asset, float x)
        {
            var go = new GameObject("Hint");
            go.SetActive(false);
            go.transform.position = new Vector3(x, 0.5f, 0);
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            var hint = go.AddComponent<Hint>();
            hint.hintAsset = asset;
            go.SetActive(true);
            return hint;
        }

        /// <summary>
        /// Finds the child named Bulb under the counter and drags it from its screen position 300
        /// pixels up in five steps, releasing over the drop target. Two frames follow so the screen
        /// can react before the caller checks it.
        /// </summary>
        static void DragBulb(HintScreenControl screen)
        {
            GameObject bulb = screen.bulbCounter.transform.Find("Bulb").gameObject;
            Vector2 from = PointerSimulator.ScreenPositionOf(bulb);
            PointerSimulator.Drag(bulb, from, from + new Vector2(0, 300), 5, screen.dropTarget.gameObject);
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void EnteringAHintZoneThenUnlockingOnTheHintScreenSavesTheHintAndSpendsABulb()
        {
            // One bulb is saved before the walk so the later unlock has something to spend.
            var c = Hero.Spawn();
            var asset = Ocean.hints[0];
            var zone = HintZone(asset, 2f);
            int entered = 0;
            // The listener counts entries, so the test can tell that the zone's own event fired
            // and not only that the static active asset changed.
            zone.onTriggerEnter.AddListener(h => entered++);
            SaveManager.SaveBulb(Ocean.bulbs[0]);

            // The walk must take the character into the zone placed at x = 2, after which
            // Hint.activeHintAsset is that zone's asset.
            Hero.Walk(c, 1, 60);
            Assert.Same(asset, Hint.activeHintAsset);
            Assert.True(entered > 0);

            var screen = Flow.Open<HintScreenControl>(CanvasSwitcher.HINT);
            Assert.True(screen.locked);
            Assert.False(screen.unlockedContainer.activeSelf);
            // On a phone without a game pad the screen offers the touch path: the bulb is dragged onto the drop target.
            Assert.True(screen.lockedContainerTouch.activeSelf);
            Assert.False(screen.lockedContainerGamePad.activeSelf);
            // After the drag the screen must show the unlocked container and count one bulb as
            // spent. The saved hint must have all the asset's hints unlocked, and an event named
            // "usedHint " + level name + " " + hint asset name must be recorded.
            DragBulb(screen);

            Assert.False(screen.locked);
            Assert.True(screen.unlockedContainer.activeSelf);
            Assert.Equal(1, SaveManager.GetSpentBulbs());
            Assert.Equal(asset.hints.Length, SaveManager.GetHint(asset).unlockedHints);
            Assert.Contains(UnityEngine.Analytics.Analytics.recordedEvents, e => e.name == "usedHint " + Ocean.name + " " + asset.name);
            // One HintItemControl per hint in the asset must be built under the radial layout.
            Assert.Equal(asset.hints.Length, screen.radialLayout.GetComponentsInChildren<HintItemControl>().Length);
        }

        // A hint balloon as a level's balloon prefab holds it: the animator, a graphic, the rope
        // handles, the floating body and the two colliders.
        static GameObject BalloonPrefab()
        {
            // Assembled inactive so every reference is set before BalloonAnimator wakes up. It is
            // then activated and moved to y = 100.
            var go = new GameObject("Balloon Hint");
            go.SetActive(false);
            var b = go.AddComponent<BalloonAnimator>();
            b.animator = go.AddComponent<Animator>();
            b.balloonGraphics = LevelScene.Child(go.transform, "Graphics", Vector3.zero).AddComponent<SVGImporter.VrSVGRenderer>();
            b.ground = LevelScene.Child(go.transform, "Ground", Vector3.zero).AddComponent<AnimatedRopeHandle>();
            b.midPoint = LevelScene.Child(go.transform, "Mid Point", Vector3.zero).AddComponent<AnimatedRopeHandle>();
            var body = LevelScene.Child(go.transform, "Balloon", Vector3.zero);
            b.balloon = body.AddComponent<Rigidbody2D>();
            b.balloonCollider = body.AddComponent<CircleCollider2D>();
            b.tapCollider = LevelScene.Child(body.transform, "Tap", Vector3.zero).AddComponent<CircleCollider2D>();
            b.tapCollider.isTrigger = true;
            go.SetActive(true);
            go.transform.position = new Vector3(0, 100, 0);
            return go;
        }

        [Fact]
        public void PoppingTheInflatedHintBalloonOpensTheHintScreen()
        {
            var c = Hero.Spawn();
            var zone = HintZone(Ocean.hints[0], 0f);
            CanvasSwitcher.instance.showScreen(CanvasSwitcher.GAME);
            EngineLoop.RunFrames(3);

            // The renderer's object is parented to the zone and kept inactive until the prefab and
            // the tap listener are in place, so it starts with both when activated.
            var go = new GameObject("Hint Renderer");
            go.SetActive(false);
            go.transform.SetParent(zone.transform, false);
            var renderer = go.AddComponent<HintRenderer>();
            renderer.BalloonHintPrefab = BalloonPrefab();
            int taps = 0;
            renderer.onHintTap.AddListener(() => taps++);
            go.SetActive(true);
            var balloon = renderer.balloonAnimator;
            // A freshly built balloon sits at the renderer's deflated value, cannot be tapped and
            // has its tap collider off.
            Assert.Equal(renderer.deflated, balloon.inflation);
            Assert.False(balloon.interactable);
            Assert.False(balloon.tapCollider.enabled);

            // Inflating takes between 0.5 and 1.1 seconds. The balloon must still be
            // non-interactable after 0.5 s, and interactable at the inflated value after another
            // 0.6 s.
            renderer.Inflate();
            EngineLoop.RunSeconds(0.5f);
            Assert.False(balloon.interactable);
            EngineLoop.RunSeconds(0.6f);
            Assert.True(balloon.interactable);
            Assert.Equal(renderer.inflated, balloon.inflation, 3);

            // The tap is reported with a delay: no onHintTap after 0.2 s and exactly one after 0.4
            // s. Three more frames later the HINT screen must be active.
            balloon.OnTapCollider();
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(0, taps);
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(1, taps);
            EngineLoop.RunFrames(3);
            Assert.True(CanvasSwitcher.isScreenActive(CanvasSwitcher.HINT));
            Assert.NotNull(Object.FindObjectOfType<HintScreenControl>());
        }

        [Fact]
        public void WithNoBulbsLeftTheHintScreenRefusesTheUnlockAndASavedHintOpensUnlockedWithoutSpending()
        {
            Hero.Spawn();
            var asset = Ocean.hints[0];
            HintZone(asset, 0f);
            EngineLoop.RunFrames(3);

            // With no bulbs saved, dragging the bulb must leave the screen locked, store no hint
            // and spend nothing.
            var screen = Flow.Open<HintScreenControl>(CanvasSwitcher.HINT);
            Assert.True(screen.locked);
            DragBulb(screen);
            Assert.True(screen.locked);
            Assert.Null(SaveManager.GetHint(asset));
            Assert.Equal(0, SaveManager.GetSpentBulbs());

            // Saving the hint directly and reopening the screen after closeAll must show it
            // unlocked and hide the bulb counter. It must still spend nothing, and every hint item
            // must be unlocked.
            SaveManager.SaveHint(asset);
            CanvasSwitcher.instance.closeAll();
            screen = Flow.Open<HintScreenControl>(CanvasSwitcher.HINT);
            Assert.False(screen.locked);
            Assert.False(screen.bulbCounter.gameObject.activeSelf);
            Assert.Equal(0, SaveManager.GetSpentBulbs());
            Assert.True(screen.radialLayout.GetComponentsInChildren<HintItemControl>().All(h => !h.locked));
        }

        // The dial lays the hints out at the prefab's size and radius in units, round its centre.
        [Fact]
        public void TheHintScreensDialLaysItsHintsOnACircleAtThePrefabsSizeAndRadius()
        {
            Hero.Spawn();
            HintZone(Ocean.hints[0], 0f);
            EngineLoop.RunFrames(3);
            var screen = Flow.Open<HintScreenControl>(CanvasSwitcher.HINT);
            // Each item must be 200 units wide and sit 300 units from the layout's centre. For
            // example, local (0, 300) passes, while (200, 200), at a distance of about 283, fails.
            var items = screen.radialLayout.GetComponentsInChildren<HintItemControl>();
            Assert.Equal(Ocean.hints[0].hints.Length, items.Length);
            foreach (var h in items)
            {
                var r = (RectTransform)h.transform;
                Assert.Equal(200f, r.rect.width, 2);
                Assert.Equal(300f, ((Vector2)r.localPosition).magnitude, 2);
            }
        }

        [Fact]
        public void BulbCounterShowsWhatIsLeftAndTellsWhetherAnyIsLeft()
        {
            // The counter is built inactive with a Text on the same object, so both exist when it
            // first enables and writes its label.
            var go = new GameObject("Counter");
            go.SetActive(false);
            var counter = go.AddComponent<BulbCounter>();
            counter.text = go.AddComponent<Text>();
            int none = 0, some = 0;
            // The two listeners count how often the counter reports no bulbs left and bulbs
            // available.
            counter.onNonBulbs.AddListener(() => none++);
            counter.onHaveBulbs.AddListener(() => some++);

            // Enabling it with nothing saved shows "0" with the plural label and fires the
            // no-bulbs event once.
            go.SetActive(true);
            Assert.Equal("0 " + I2.Loc.ScriptLocalization.UI_HINTS.HINT_BULBS, counter.text.text);
            Assert.Equal(1, none);

            // Two bulbs saved and one spent leave one, shown with the singular label, and fire the
            // bulbs-available event.
            SaveManager.SaveBulb(Ocean.bulbs[0]);
            SaveManager.SaveBulb(Ocean.bulbs[1]);
            counter.SpentBulb();
            Assert.Equal("1 " + I2.Loc.ScriptLocalization.UI_HINTS.HINT_BULB, counter.text.text);
            Assert.Equal(1, some);
            // The second spend empties the counter, and the third still counts as spent with none
            // left. That makes three spent in total, the plural label at zero, and the no-bulbs
            // event fired once for each of those two spends.
            counter.SpentBulb();
            counter.SpentBulb();
            Assert.Equal(3, SaveManager.GetSpentBulbs());
            Assert.Equal("0 " + I2.Loc.ScriptLocalization.UI_HINTS.HINT_BULBS, counter.text.text);
            Assert.Equal(3, none);

            // Debug mode: infinite, nothing spent.
            SaveManager.debugMode = true;
            // In debug mode the spend is not recorded, the refreshed label reads "infinite", and
            // the bulbs-available event fires a second time.
            counter.SpentBulb();
            counter.UpdateText(SaveManager.GetSpentBulbs());
            Assert.Equal(3, SaveManager.GetSpentBulbs());
            Assert.Equal("infinite", counter.text.text);
            Assert.Equal(2, some);

            // Disabled, it no longer hears spending.
            SaveManager.debugMode = false;
            // Once the object is inactive, spending through SaveManager no longer reaches the
            // counter, so the no-bulbs count stays at 3.
            go.SetActive(false);
            SaveManager.AddSpentBulb(1);
            Assert.Equal(3, none);
        }
    }
}
