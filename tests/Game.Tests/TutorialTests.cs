/*
 * Builds the tutorial hint components by hand, with no prefabs, and drives them frame by frame
 * through EngineLoop: a drag hint tied to a player zone, a tap hint, an InteractionHint's target
 * stepping, and a wheel hint. The shared Cursor helper supplies the finger cursor for three of
 * them. Checks read cursor positions, animator state names, outline visibility and the tutorial's
 * enabled flag.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J42: finger-hint tutorials around the MainCharacter prefab in a loaded level.
    public class TutorialTests : GameTest
    {
        /// <summary>
        /// A finger cursor with an Animator and six named clips.
        /// </summary>
        static TutorialCursor Cursor()
        {
            var go = new GameObject("Cursor");
            // Unity defers Awake and OnEnable on an inactive object, so the animator and clips are
            // assigned before they run; the same inactive-then-activate pattern is used for every
            // tutorial object below.
            go.SetActive(false);
            var cursor = go.AddComponent<TutorialCursor>();
            cursor.animator = go.AddComponent<Animator>();
            cursor.showAnimation = new AnimationClip { name = "show" };
            cursor.hideAnimation = new AnimationClip { name = "hide" };
            cursor.idleAnimation = new AnimationClip { name = "idle" };
            cursor.tapAnimation = new AnimationClip { name = "tap" };
            cursor.mouseDownAnimation = new AnimationClip { name = "down" };
            cursor.mouseUpAnimation = new AnimationClip { name = "up" };
            go.SetActive(true);
            return cursor;
        }

        // A drag hint for a cloud at (8, 2) to go to (12, 2), shown while the player stands in a
        // 4 x 2 zone around (5, 1).
        static MoveToTutorialTrigger DragHint()
        {
            var go = new GameObject("Drag Tutorial");
            go.SetActive(false);
            var zone = LevelScene.Child(go.transform, "Zone", new Vector3(5, 1, 0));
            var box = zone.AddComponent<BoxCollider2D>();
            box.size = new Vector2(4, 2);
            box.isTrigger = true;
            var tutorial = go.AddComponent<MoveToTutorialTrigger>();
            // The zone's CollisionTrigger only approves the Player tag, and the tests read whether
            // the player is inside through trigger.occupied.
            tutorial.trigger = zone.AddComponent<CollisionTrigger>();
            tutorial.trigger.approveTags = new[] { "Player" };
            tutorial.movingObject = LevelScene.Child(go.transform, "Cloud", new Vector3(8, 2, 0)).transform;
            tutorial.finalPosition = LevelScene.Child(go.transform, "Goal", new Vector3(12, 2, 0)).transform;
            // The outline sits at the goal, (12, 2), so showing it marks where the cloud should
            // go.
            tutorial.cloudOutline = LevelScene.Child(go.transform, "Outline", new Vector3(12, 2, 0)).transform;
            tutorial.cursor = Cursor();
            go.SetActive(true);
            return tutorial;
        }

        // The cursor's furthest x to the right (or left) over the next `seconds`.
        static float Extreme(Transform cursor, float seconds, bool right)
        {
            // Starts from the current x, so a cursor that never moves returns its starting
            // position.
            float x = cursor.position.x;
            // One step per sixtieth of a second: 1.5 s gives 90 steps, 0.6 s gives 36.
            for (int i = 0; i < seconds * 60; i++)
            {
                EngineLoop.Step();
                x = right ? Mathf.Max(x, cursor.position.x) : Mathf.Min(x, cursor.position.x);
            }
            return x;
        }

        [Fact]
        public void DragHintLoopsTheCursorFromObjectToGoalUntilTheObjectArrives()
        {
            var scene = LevelScene.Load();
            var tutorial = DragHint();
            var cursor = tutorial.cursor.transform;
            // Putting the cursor on the cloud first makes the first rightward sweep start at x =
            // 8.
            cursor.position = tutorial.movingObject.position;
            scene.player.Teleport(new Vector3(5, 0, 0));
            // A few frames let the trigger register the teleported player before occupied is
            // checked.
            EngineLoop.RunFrames(3);
            Assert.True(tutorial.trigger.occupied);

            tutorial.ChangeStateStart();
            Assert.True(tutorial.cloudOutline.gameObject.activeSelf);
            // Dragged to the goal in 1.5 s, back in 0.5 s, and again.
            Assert.InRange(Extreme(cursor, 1.5f, true), 11.85f, 12.01f);
            // The return leg takes 0.5 s, so 0.6 s gives margin; the range brackets the cloud's x
            // of 8.
            Assert.InRange(Extreme(cursor, 0.6f, false), 7.99f, 8.15f);
            Assert.InRange(Extreme(cursor, 1.5f, true), 11.85f, 12.01f);

            // 0.3 short of the goal is expected to count as arrived, which both disables the
            // tutorial and hides the outline within one step.
            tutorial.movingObject.position = new Vector3(11.7f, 2, 0);
            EngineLoop.Step();
            Assert.False(tutorial.enabled);
            Assert.False(tutorial.cloudOutline.gameObject.activeSelf);
        }

        [Fact]
        public void DragHintStopsWhenThePlayerLeavesAndNeedsThePlayerToStart()
        {
            var scene = LevelScene.Load();
            var tutorial = DragHint();
            // Hiding the outline first means a later true reading can only come from
            // ChangeStateStart.
            tutorial.cloudOutline.gameObject.SetActive(false);

            // Nobody in the zone: no hint.
            tutorial.ChangeStateStart();
            EngineLoop.RunFrames(2);
            Assert.False(tutorial.cloudOutline.gameObject.activeSelf);

            scene.player.Teleport(new Vector3(5, 0, 0));
            EngineLoop.RunFrames(3);
            tutorial.ChangeStateStart();
            Assert.True(tutorial.cloudOutline.gameObject.activeSelf);

            // Leaving the zone hides the outline but, unlike arriving, leaves the tutorial enabled
            // so it can start again.
            scene.player.Teleport(new Vector3(-5, 0, 0));
            EngineLoop.RunFrames(3);
            Assert.False(tutorial.trigger.occupied);
            Assert.False(tutorial.cloudOutline.gameObject.activeSelf);
            Assert.True(tutorial.enabled);
        }

        [Fact]
        public void TapHintStopsTappingOnNoneAndTapsAgainOnStart()
        {
            var cursor = Cursor();
            // The controller needs states named hide, idle and tap, or IsName could never match
            // them.
            var controller = new RuntimeAnimatorController();
            foreach (var n in new[] { "hide", "idle", "tap" })
                controller.states.Add(new AnimatorStateDefinition { name = n });
            cursor.animator.runtimeAnimatorController = controller;
            var go = new GameObject("Tap Tutorial");
            go.SetActive(false);
            var tutorial = go.AddComponent<TapTutorialTrigger>();
            tutorial.cursor = cursor;
            go.SetActive(true);

            tutorial.ChangeStateStart();
            EngineLoop.RunSeconds(1f);
            // After 1.5 s in the None state the cursor is expected to have reached hide.
            tutorial.ChangeStateNone();
            EngineLoop.RunSeconds(1.5f);
            Assert.True(cursor.animator.GetCurrentAnimatorStateInfo(0).IsName("hide"));
            // Start again is expected to reach tap within two frames, not waiting for a full
            // cycle.
            tutorial.ChangeStateStart();
            EngineLoop.RunFrames(2);
            Assert.True(cursor.animator.GetCurrentAnimatorStateInfo(0).IsName("tap"));
        }

        // InteractionHint steps through all its targets, forward and back.
        [Fact]
        public void InteractionHintNextAndPreviousReachEveryTarget()
        {
            var go = new GameObject("Hint");
            go.SetActive(false);
            var hint = go.AddComponent<InteractionHint>();
            // The hint moves this modifier's svgTransform onto the current target, which is what
            // the asserts compare.
            hint.uvModifier = go.AddComponent<SVGImporter.SVGUVModifier>();
            var t = new Transform[3];
            for (int i = 0; i < 3; i++)
                t[i] = LevelScene.Child(go.transform, "T" + i, new Vector3(i, 0, 0)).transform;
            // Only two of the three targets at first, so one Next from the start lands on t[1].
            hint.interactionTargets = new[] { t[0], t[1] };
            go.SetActive(true);

            hint.Next();
            hint.Stop();
            Assert.Equal((Vector2)t[1].position, hint.uvModifier.svgTransform.position);
            hint.interactionTargets = t;
            // With three targets after Reset, Previous wraps from the first to the last, t[2].
            hint.Reset();
            hint.Previous();
            hint.Stop();
            Assert.Equal((Vector2)t[2].position, hint.uvModifier.svgTransform.position);
            // The test expects two Next calls after Stop to land on t[2], the same as counting
            // from the first target.
            hint.Next();
            hint.Next();
            hint.Stop();
            Assert.Equal((Vector2)t[2].position, hint.uvModifier.svgTransform.position);
        }

        [Fact]
        public void WheelHintCirclesTheCursorUntilTheWheelReachesItsAngleThenCompletesOnce()
        {
            LevelScene.Load();
            var wheel = new GameObject("Wheel").AddComponent<RotateWithFinger>();
            var go = new GameObject("Wheel Tutorial");
            go.SetActive(false);
            // The cursor is expected to circle this point at a distance of 1, checked after one
            // second.
            go.transform.position = new Vector3(3, 2, 0);
            var tutorial = go.AddComponent<WheelTutorialTrigger>();
            tutorial.wheel = wheel;
            tutorial.cursor = Cursor();
            // 70 degrees must not count as reaching 90, while 85 must.
            tutorial.destinationAngle = 90;
            int completed = 0;
            // Counting calls checks that completion fires exactly once, not once per frame after
            // the angle is reached.
            tutorial.onTutorialComplete.AddListener(() => completed++);
            go.SetActive(true);

            tutorial.ChangeStateStart();
            EngineLoop.RunSeconds(1);
            Assert.Equal(1f, Vector2.Distance(tutorial.cursor.transform.position, go.transform.position), 2);
            wheel.RotateTo(70);
            EngineLoop.RunSeconds(1.2f);
            Assert.Equal(0, completed);

            wheel.RotateTo(85);
            EngineLoop.RunSeconds(1.2f);
            Assert.Equal(1, completed);
            // After completing, the tutorial disables itself.
            Assert.False(tutorial.enabled);
        }
    }
}
