/*
 * Tests for platforms and other moving scene pieces: spline movers, stompers, move-to-position and
 * elevator movers, rotators, pressure pads, connected and slider platforms, drag-and-drop bounds,
 * swings, the ocean turtle and its coconuts, the fleeing chicken, push zones and spline followers.
 * Each test builds its objects directly, advances the engine with EngineLoop.RunSeconds, RunFrames
 * or Step, and then checks positions, flags and how many times each event fired. Where a
 * component's fields must be set before it wakes, its object is created inactive, wired, then
 * activated. Finger input goes through PointerSimulator. A few static helpers build setups that
 * several tests share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class PlatformTests : GameTest
    {
        /// <summary>
        /// Builds a MovingPlatform on an inactive object and activates it only once spline, target
        /// and speed are set. Unity runs Awake and OnEnable as soon as a component is added to an
        /// active object, so activating last means those callbacks already see these fields.
        /// </summary>
        static MovingPlatform Mover(CorePlatform target, BezierSplineComponent spline, float speed)
        {
            var go = new GameObject("Mover");
            go.SetActive(false);
            var m = go.AddComponent<MovingPlatform>();
            m.spline = spline;
            m.targetPlatform = target;
            m.speed = speed;
            go.SetActive(true);
            return m;
        }

        // J43
        [Fact]
        public void MovingPlatformCarriesRiderAlongSplineAndStopsAtItsEnd()
        {
            // The platform is 3 wide, and the rider spawns just above it at y 0.8.
            var platform = T2.Platform<CorePlatform>(Vector2.zero, new Vector2(3, 0.5f));
            var rider = Hero.SpawnOnly(0, 0.8f);
            var mover = Mover(platform, T2.Line(Vector3.zero, new Vector3(2, 0, 0), BaseSpline.SplineWrapMode.Once), 1f);
            int finished = 0;
            mover.onMovementFinished.AddListener(() => finished++);
            // Ten frames let the rider land, so the platform has listed it in characters before
            // any movement begins.
            EngineLoop.RunFrames(10);
            Assert.Contains(rider, platform.characters);

            // At speed 1 on the 2-unit line, the platform should be near the middle after 1
            // second. Its x must fall in 0.9 to 1.1, and the rider's range is a little wider
            // because it only rides along.
            mover.ActivateMovement();
            EngineLoop.RunSeconds(1f);
            Assert.InRange(platform.transform.position.x, 0.9f, 1.1f);
            Assert.InRange(rider.position.x, 0.85f, 1.15f);
            Assert.Equal(0, finished);

            // After 2.5 seconds in total the 2-unit path is done. With the Once wrap the platform
            // sits exactly at x 2, the finished event has fired once, and movementActivated is
            // cleared.
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(2f, platform.transform.position.x, 3);
            Assert.Equal(1, finished);
            Assert.False(mover.movementActivated);
            Assert.InRange(rider.position.x, 1.85f, 2.15f);
        }

        [Fact]
        public void MovingPlatformRepeatWrapJumpsBackToStartAndPingPongTurnsBack()
        {
            // Both paths here are 1 unit long at speed 1, so each takes 1 second. After 1.25
            // seconds the Repeat platform has wrapped once and is 0.25 into its next run. The
            // PingPong platform reached x 1 and has come back 0.25, to about 0.75, without firing
            // finished.
            var repeatPlatform = T2.Platform<CorePlatform>(Vector2.zero, Vector2.one);
            var repeat = Mover(repeatPlatform, T2.Line(Vector3.zero, new Vector3(1, 0, 0), BaseSpline.SplineWrapMode.Repeat), 1f);
            int repeated = 0;
            repeat.onMovementRepeated.AddListener(() => repeated++);

            var pingPlatform = T2.Platform<CorePlatform>(new Vector2(0, 5), Vector2.one);
            var ping = Mover(pingPlatform, T2.Line(new Vector3(0, 5, 0), new Vector3(1, 5, 0), BaseSpline.SplineWrapMode.PingPong), 1f);
            int pingFinished = 0;
            ping.onMovementFinished.AddListener(() => pingFinished++);

            repeat.ActivateMovement();
            ping.ActivateMovement();
            EngineLoop.RunSeconds(1.25f);

            Assert.Equal(1, repeated);
            Assert.InRange(repeatPlatform.transform.position.x, 0.1f, 0.4f);
            Assert.InRange(pingPlatform.transform.position.x, 0.6f, 0.9f);
            Assert.Equal(0, pingFinished);
            Assert.True(ping.movementActivated);

            // A move to start on the repeating path stops at the start instead of wrapping past it.
            repeat.MoveToStart(0.7f);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(0f, repeatPlatform.transform.position.x, 3);
            Assert.False(repeat.movementActivated);
            Assert.Equal(1, repeated);

            // Going backward from the start wraps once to the end, then runs back with its interpolation.
            var backPlatform = T2.Platform<CorePlatform>(new Vector2(0, 10), Vector2.one);
            // Interpolation is set before the mover is made, so that the later assertion can show
            // that wrapping backward leaves this setting alone.
            backPlatform.masterRigidBody.interpolation = RigidbodyInterpolation2D.Interpolate;
            // A speed of -1 starting at the path's start wraps once to x 1 and then runs back.
            // After 0.75 seconds that puts it near 0.25.
            var back = Mover(backPlatform, T2.Line(new Vector3(0, 10, 0), new Vector3(1, 10, 0), BaseSpline.SplineWrapMode.Repeat), -1f);
            int backRepeated = 0;
            back.onMovementRepeated.AddListener(() => backRepeated++);
            back.ActivateMovement();
            EngineLoop.RunSeconds(0.75f);
            Assert.Equal(1, backRepeated);
            Assert.InRange(backPlatform.transform.position.x, 0.1f, 0.4f);
            Assert.Equal(RigidbodyInterpolation2D.Interpolate, backPlatform.masterRigidBody.interpolation);
        }

        [Fact]
        public void MovingPlatformWaitsForItsDelayAndDeactivationStopsIt()
        {
            // No speed is set on this mover, so the component's own default applies. The test only
            // checks that motion starts after the delay.
            var platform = T2.Platform<CorePlatform>(Vector2.zero, Vector2.one);
            var go = new GameObject("Mover");
            go.SetActive(false);
            var m = go.AddComponent<MovingPlatform>();
            m.spline = T2.Line(Vector3.zero, new Vector3(4, 0, 0), BaseSpline.SplineWrapMode.Once);
            m.targetPlatform = platform;
            m.delay = 0.5f;
            m.moveOnAwake = true;
            go.SetActive(true);

            // At 0.4 seconds the 0.5-second delay has not run out, so the platform is still at 0.
            // By 1.0 seconds it has been moving for about half a second, which should put it
            // between 0.4 and 0.7.
            EngineLoop.RunSeconds(0.4f);
            Assert.Equal(0f, platform.transform.position.x, 3);
            EngineLoop.RunSeconds(0.6f);
            float x = platform.transform.position.x;
            Assert.InRange(x, 0.4f, 0.7f);

            // Once deactivated, the platform may drift a little over the next half second but no
            // more than 0.03, because a platform still in motion would travel much further than
            // that.
            m.DeactivateMovement();
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(platform.transform.position.x, x - 0.03f, x + 0.03f);
        }

        [Fact]
        public void StompersFollowCurveBackAndForthAndHitGroundOncePerCycle()
        {
            var platform = T2.Platform<CorePlatform>(Vector2.zero, Vector2.one);
            // A 4-unit vertical line. The stompers drive this mover through the linear 0-to-1
            // curve set below.
            var mover = Mover(platform, T2.Line(Vector3.zero, new Vector3(0, 4, 0), BaseSpline.SplineWrapMode.Once), 1f);
            var go = new GameObject("Stompers");
            go.SetActive(false);
            var stompers = go.AddComponent<AnimatedPlatforms>();
            stompers.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // The entry wraps the mover, and its hit-ground event is the one counted. Listeners
            // are added before activation so that the first hit is not missed.
            var entry = new AnimatedPlatform { movingPlatform = mover };
            stompers.animatedPlatforms.Add(entry);
            int hits = 0;
            entry.onPlatformHitGround.AddListener(() => hits++);
            go.SetActive(true);

            // At 1 second the platform is about half way up the 4-unit path (y between 1.8 and
            // 2.1) and has hit the ground once. At 3 seconds it is back near the same height, with
            // one more hit for the second cycle.
            EngineLoop.RunSeconds(1f);
            Assert.InRange(platform.transform.position.y, 1.8f, 2.1f);
            Assert.Equal(1, hits);
            EngineLoop.RunSeconds(2f);
            // Past the curve's end it runs back: 1.5 of the way is 0.5.
            Assert.InRange(platform.transform.position.y, 1.8f, 2.1f);
            Assert.Equal(2, hits);
        }

        // J44
        [Fact]
        public void PlatformMovesToTargetAndReportsArrivalOnce()
        {
            // This mover is never told to start: it begins on its own once platform, target and
            // speed are set.
            var platform = T2.Platform<CorePlatform>(Vector2.zero, Vector2.one);
            var target = new GameObject("Target").transform;
            target.position = new Vector3(1, 1, 0);
            var mover = new GameObject("MoveTo").AddComponent<MovePlatformToPosition>();
            mover.platform = platform;
            mover.target = target;
            mover.speed = 2f;
            int started = 0, reached = 0;
            mover.onStartMoving.AddListener(() => started++);
            mover.onTargetReached.AddListener(() => reached++);

            // The target at (1, 1) is √2 ≈ 1.414 units away. At speed 2, 0.3 seconds covers 0.6
            // along the diagonal, so x ≈ 0.6 / √2 ≈ 0.42, inside the 0.35 to 0.5 window.
            EngineLoop.RunSeconds(0.3f);
            Assert.True(mover.moving);
            Assert.InRange(platform.transform.position.x, 0.35f, 0.5f);

            // Arrival takes about 0.71 seconds, so 1.3 seconds in total is enough for the platform
            // to sit exactly on the target. By then each event has fired once and moving is
            // cleared.
            EngineLoop.RunSeconds(1f);
            Assert.Equal(new Vector3(1, 1, 0), platform.transform.position);
            Assert.Equal(1, started);
            Assert.Equal(1, reached);
            Assert.False(mover.moving);
        }

        [Fact]
        public void SafePigStartsElevatorOnFirstCoinAndHidesUsedTriggers()
        {
            // The elevator and the pig share one object, which stays inactive until the spline,
            // target, looping audio and both trigger objects are in place.
            var platform = T2.Platform<CorePlatform>(Vector2.zero, Vector2.one);
            var pigGo = new GameObject("SafePig");
            pigGo.SetActive(false);
            var elevator = pigGo.AddComponent<ElevatorPlatform>();
            elevator.spline = T2.Line(Vector3.zero, new Vector3(0, 3, 0), BaseSpline.SplineWrapMode.Once);
            elevator.targetPlatform = platform;
            var pig = pigGo.AddComponent<SafePig>();
            pig.activeAudio = pigGo.AddComponent<AudioSource>();
            pig.activeAudio.clip = new AudioClip();
            pig.activeAudio.loop = true;
            var t0 = new GameObject("Trigger0");
            var t1 = new GameObject("Trigger1");
            pig.triggers.Add(t0);
            pig.triggers.Add(t1);
            pigGo.SetActive(true);

            var coin = new GameObject("Coin").AddComponent<CircleCollider2D>();
            // Comparing the coin with == null uses Unity's overloaded equality, which is true for
            // a destroyed object. So the first coin is consumed, the elevator starts, and the
            // looped audio plays.
            pig.StartMoving(coin);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(coin == null);
            Assert.True(elevator.movementActivated);
            Assert.True(pig.activeAudio.isPlaying);
            // Half a second of elevator movement puts the platform between y 0.3 and 0.6 on the
            // 3-unit rise. The first trigger is still shown.
            Assert.InRange(platform.transform.position.y, 0.3f, 0.6f);
            Assert.True(t0.activeSelf);

            // A second coin hides the first trigger and leaves the second one active.
            pig.StartMoving(new GameObject("Coin2").AddComponent<CircleCollider2D>());
            Assert.False(t0.activeSelf);
            Assert.True(t1.activeSelf);
        }

        // J45
        static RotationPlatform Rotator(CorePlatform target, RotatingAbstract.WrapModes wrap)
        {
            // With speed 90 and limits from 0 to 90, one full sweep takes 1 second, which is why
            // 0.5 seconds reads as about 45 degrees in the tests below.
            var r = new GameObject("Rotator").AddComponent<RotationPlatform>();
            r.targetPlatform = target;
            r.speed = 90f;
            r.wrapMode = wrap;
            r.limitMinAngle = r.limitMaxAngle = true;
            r.minAngle = 0;
            r.maxAngle = 90;
            return r;
        }

        [Fact]
        public void RotationPlatformTurnsAtSpeedAndStopsAtMaxAngle()
        {
            var platform = T2.Platform<CorePlatform>(Vector2.zero, new Vector2(2, 0.2f));
            var rot = Rotator(platform, RotatingAbstract.WrapModes.once);
            float progress = -1;
            int finished = 0;
            rot.onProgressUpdate.AddListener(p => progress = p);
            rot.onMovementFinished.AddListener(() => finished++);

            // After 0.5 seconds the angle is about 45 and the reported progress is about 0.5, the
            // same fraction of the 0 to 90 range.
            rot.ActivateRotation();
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(platform.transform.eulerAngles.z, 43f, 47f);
            Assert.InRange(progress, 0.48f, 0.52f);
            Assert.Equal(0, finished);

            // By 1.5 seconds the Once rotation has been held at 90. The test only asks that
            // finished fired at least once, not an exact count.
            EngineLoop.RunSeconds(1f);
            Assert.Equal(90f, platform.transform.eulerAngles.z, 2);
            Assert.True(finished > 0);
        }

        [Fact]
        public void RotationWrapRepeatRestartsAtMinAndPingPongTurnsBack()
        {
            var a = T2.Platform<CorePlatform>(Vector2.zero, Vector2.one);
            var repeat = Rotator(a, RotatingAbstract.WrapModes.repeat);
            int repeated = 0;
            repeat.onMovementRepeated.AddListener(() => repeated++);
            var b = T2.Platform<CorePlatform>(new Vector2(5, 0), Vector2.one);
            var ping = Rotator(b, RotatingAbstract.WrapModes.pingPong);

            // After 1.5 seconds each rotator reached 90 at the 1-second mark. Repeat then restarts
            // at 0 and climbs to about 45, with one repeat event. PingPong turns back from 90 to
            // about 45. Both are read through _rotation.
            repeat.ActivateRotation();
            ping.ActivateRotation();
            EngineLoop.RunSeconds(1.5f);

            Assert.Equal(1, repeated);
            Assert.InRange(repeat._rotation, 20f, 50f);
            Assert.InRange(ping._rotation, 40f, 70f);

            // Set by progress, no wrap: 0.5 of 0..90, and the inverse.
            ping.DeactivateRotation();
            ping.SetProgress(0.5f);
            EngineLoop.RunFrames(2);
            Assert.Equal(45f, b.transform.eulerAngles.z, 2);
            // The inverse progress of 0.25 gives 90 × (1 − 0.25) = 67.5 degrees.
            ping.SetInverseProgress(0.25f);
            EngineLoop.RunFrames(2);
            Assert.Equal(67.5f, b.transform.eulerAngles.z, 2);
        }

        [Fact]
        public void ElectricRotatorsLimitEachOtherToHalfATurn()
        {
            // The rotators and finger inputs are bare components, and the test calls RotateTower
            // and RotateLock directly without running frames.
            var go = new GameObject("Rotators");
            var er = go.AddComponent<ElectricRotators>();
            er.towerRotator = new GameObject("TowerRot").AddComponent<RotatingObject>();
            er.lockRotator = new GameObject("LockRot").AddComponent<RotatingObject>();
            er.towerInput = new GameObject("TowerIn").AddComponent<RotateWithFinger>();
            er.lockInput = new GameObject("LockIn").AddComponent<RotateWithFinger>();
            er.towerSign = new GameObject("TowerSign").transform;
            er.lockSign = new GameObject("LockSign").transform;

            // A tower angle of 30 gives the lock a window of 30 − 90 = −60 to 30 + 90 = 120. The
            // tower sign turns to 30.
            er.RotateTower(30);
            Assert.Equal(-60f, er.lockRotator.minAngle);
            Assert.Equal(120f, er.lockInput.maxAngle);
            Assert.Equal(30f, er.towerSign.eulerAngles.z, 2);

            // A lock angle of −10 gives the tower a window of −10 − 90 = −100 to −10 + 90 = 80.
            er.RotateLock(-10);
            Assert.Equal(-100f, er.towerInput.minAngle);
            Assert.Equal(80f, er.towerRotator.maxAngle);
        }

        // J48
        [Fact]
        public void PressurePadReportsCharacterStepOnAndOff()
        {
            var platform = T2.Platform<CorePlatform>(Vector2.zero, new Vector2(2, 0.5f), false);
            // The pad is added while the platform is still inactive and is activated after that,
            // so the pad is in place before the platform wakes.
            var pad = platform.gameObject.AddComponent<PressurePadTrigger>();
            pad.platform = platform;
            platform.gameObject.SetActive(true);
            var events = new List<string>();
            pad.onCharacterEnter.AddListener(c => events.Add("enter " + c.name));
            pad.onCharacterExit.AddListener(c => events.Add("exit " + c.name));

            // The rider lands on the pad within 10 frames. Events carry the character's object
            // name, here the spawned clone's.
            var rider = Hero.SpawnOnly(0, 0.9f);
            EngineLoop.RunFrames(10);
            Assert.Equal(new[] { "enter MainCharacter(Clone)" }, events);

            // Three frames into a jump the rider has left the pad, which adds an exit event after
            // the enter.
            rider.Jump(1f);
            EngineLoop.RunFrames(3);
            Assert.Equal(new[] { "enter MainCharacter(Clone)", "exit MainCharacter(Clone)" }, events);

            // Landing back steps on again; a disabled pad no longer relays.
            EngineLoop.RunSeconds(2f);
            Assert.Equal(3, events.Count);
            pad.enabled = false;
            rider.Jump(1f);
            EngineLoop.RunFrames(3);
            Assert.Equal(3, events.Count);
        }

        [Fact]
        public void ConnectedPlatformsRiseWhileOccupiedThenReturn()
        {
            // The rider stands on the trigger platform at x 0. The target platform at x 5 rises
            // toward the top limit at y 0.5.
            var trigger = T2.Platform<CorePlatform>(Vector2.zero, new Vector2(2, 0.5f));
            var target = T2.Platform<CorePlatform>(new Vector2(5, 0), new Vector2(2, 0.5f));
            var top = new GameObject("Top").transform;
            top.position = new Vector3(5, 0.5f, 0);
            var go = new GameObject("Connected");
            go.SetActive(false);
            var cp = go.AddComponent<ConnectedPlatforms>();
            cp.topLimit = top;
            cp.connectedPlatforms.Add(new ConnectedPlatformsConnection { triggerPlatform = trigger, targetPlatform = target });
            go.SetActive(true);
            int topReached = 0, restarted = 0;
            cp.onTopReached.AddListener(() => topReached++);
            cp.onRestart.AddListener(() => restarted++);

            // While the rider stands on the trigger, the target is part way up at 0.5 seconds
            // (0.15 to 0.3). By 1.5 seconds it sits exactly at 0.5, and the top event has fired
            // once.
            var rider = Hero.SpawnOnly(0, 0.9f);
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(target.transform.position.y, 0.15f, 0.3f);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(0.5f, target.transform.position.y, 3);
            Assert.Equal(1, topReached);

            // After the teleport the trigger is empty. There is no restart within 0.9 seconds, but
            // one comes within 1.9 seconds, and it puts the target back at y 0.
            rider.Teleport(new Vector3(-10, 0, 0));
            EngineLoop.RunSeconds(0.9f);
            Assert.Equal(0, restarted);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(1, restarted);
            Assert.Equal(0f, target.transform.position.y, 3);
        }

        [Fact]
        public void SliderPlatformPushesRiderAlong()
        {
            // A 10-wide slider, so the rider stays on it for the whole second measured.
            var slider = T2.Platform<SliderPlatform>(Vector2.zero, new Vector2(10, 0.5f));
            slider.sliderSpeed = 2f;
            var rider = Hero.SpawnOnly(0, 0.9f);
            // The start x is taken after five frames so that the landing does not count. At slider
            // speed 2, one second should move the rider about 2 units.
            EngineLoop.RunFrames(5);
            float x = rider.position.x;
            EngineLoop.RunSeconds(1f);
            Assert.InRange(rider.position.x - x, 1.8f, 2.2f);
        }
    
        // J50
        static DragAndDropPlatform BoundedTile(out BoundedPlatform platform, out SplineMovementBounds bounds, out DragAndDropSlot slot)
        {
            // Shared drag setup: a 4-unit spline with bounds at drag speed 1, a bounded platform
            // carrying a DragAndDropPlatform, and one slot at the spline's end, x 4. The platform
            // is activated only after all of these are wired.
            var spline = T2.Line(Vector3.zero, new Vector3(4, 0, 0), BaseSpline.SplineWrapMode.Once);
            bounds = spline.gameObject.AddComponent<SplineMovementBounds>();
            bounds.spline = spline;
            bounds.dragSpeed = 1f;
            platform = T2.Platform<BoundedPlatform>(Vector2.zero, Vector2.one, false);
            platform.bounds = bounds;
            var tile = platform.gameObject.AddComponent<DragAndDropPlatform>();
            tile.platform = platform;
            tile.force = new Vector2(5, 5);
            tile.clampForce = 10;
            tile.gravityScale = 0;
            slot = new GameObject("Slot").AddComponent<DragAndDropSlot>();
            slot.transform.position = new Vector3(4, 0, 0);
            tile.dropSlots = new List<DragAndDropSlot> { slot };
            platform.gameObject.SetActive(true);
            return tile;
        }

        [Fact]
        public void DraggedPlatformFollowsFingerAlongItsSplineAndDropsIntoSlot()
        {
            T2.Camera();
            BoundedPlatform platform; SplineMovementBounds bounds; DragAndDropSlot slot;
            var tile = BoundedTile(out platform, out bounds, out slot);
            int dropped = 0, taken = 0;
            tile.onDropped.AddListener(() => dropped++);
            tile.onTaken.AddListener(() => taken++);
            var go = platform.gameObject;

            // The finger goes from (0, 0) to (2, 2), but only the part of the drag along the
            // spline moves the platform. Its last in-bounds y stays 0, while x lands anywhere from
            // 0.3 to 2.5.
            PointerSimulator.PointerDown(go, T2.Screen(Vector2.zero));
            PointerSimulator.PointerMove(go, T2.Screen(new Vector2(2, 2)));
            EngineLoop.RunSeconds(0.5f);
            // Each physics step puts it back on the spline (the finger's pull applies between steps).
            Assert.InRange(platform.lastInBoundsPosition.x, 0.3f, 2.5f);
            Assert.Equal(0f, platform.lastInBoundsPosition.y, 3);
            Assert.Equal(0, dropped);

            // Moving the finger onto the slot at x 4 drops the tile: dropped fires once, the slot
            // records the tile, and the platform sits at x 4.
            PointerSimulator.PointerMove(go, T2.Screen(new Vector2(4, 0)));
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(1, dropped);
            Assert.Equal(tile, slot.filledDroppable);
            Assert.Equal(4f, platform.transform.position.x, 2);

            // Pulled out again in a new drag, once the finger leaves the slot.
            PointerSimulator.PointerUp(go, T2.Screen(new Vector2(4, 0)));
            PointerSimulator.PointerDown(go, T2.Screen(new Vector2(4, 0)));
            PointerSimulator.PointerMove(go, T2.Screen(new Vector2(2, 0)));
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(1, taken);
            Assert.Null(slot.filledDroppable);
        }

        // An animated progress along the spline carries the platform (its animation overrides dragging).
        [Fact]
        public void SplineAnimationMovesThePlatformToItsProgressAlongTheSpline()
        {
            BoundedPlatform platform; SplineMovementBounds bounds; DragAndDropSlot slot;
            BoundedTile(out platform, out bounds, out slot);
            // The platform from the shared setup is deactivated so that the animation can be added
            // and given its bounds and progress before any of its callbacks run.
            platform.gameObject.SetActive(false);
            var anim = platform.gameObject.AddComponent<SplineAnimation>();
            anim.splineMovementBounds = bounds;
            anim.boundedPlatform = platform;
            anim.progress = 0.5f;
            platform.gameObject.SetActive(true);
            // Progress 0.5 on the 4-unit spline gives x 2.
            EngineLoop.RunFrames(3);
            Assert.Equal(2f, platform.transform.position.x, 2);
        }

        [Fact]
        public void SplineBoundsReportEndReachedOnceAndCanBlockThemselves()
        {
            var spline = T2.Line(Vector3.zero, new Vector3(2, 0, 0), BaseSpline.SplineWrapMode.Once);
            var bounds = spline.gameObject.AddComponent<SplineMovementBounds>();
            bounds.spline = spline;
            bounds.dragSpeed = 1f;
            bounds.blockWhenEndReached = true;
            int ends = 0;
            bounds.onEndReached.AddListener(() => ends++);

            // The start position sits 0.01 along the spline from its start. Every later x in this
            // test carries that same offset.
            Assert.Equal(new Vector2(0.01f, 0), bounds.StartPosition(Vector2.zero));
            // Only the part of a drag along the spline moves: a drag straight up does nothing.
            Assert.Equal(0.01f, bounds.MovePoint(Vector2.zero, new Vector2(0, 1)).x, 3);
            // Only the horizontal 1 of the (1, 1) drag counts at drag speed 1, giving 0.01 + 1 =
            // 1.01, with y held at 0.
            Vector2 p = bounds.MovePoint(Vector2.zero, new Vector2(1, 1));
            Assert.Equal(1.01f, p.x, 2);
            Assert.Equal(0f, p.y, 3);
            Assert.Equal(0, ends);

            // A further drag of 5 is clamped at 1.99, 0.01 short of the end at 2. The end event
            // fires once, the bounds block, and another move leaves the point at 1.99.
            p = bounds.MovePoint(p, new Vector2(5, 0));
            Assert.Equal(1.99f, p.x, 2);
            Assert.Equal(1, ends);
            Assert.True(bounds.blocked);
            Assert.Equal(1.99f, bounds.MovePoint(p, Vector2.zero).x, 2);

            // An end event set at half way fires there; the platform stays where it was dragged.
            var half = spline.gameObject.AddComponent<SplineMovementBounds>();
            half.spline = spline;
            half.dragSpeed = 1f;
            half.endReachedPercent = 0.5f;
            int halfEnds = 0;
            half.onEndReached.AddListener(() => halfEnds++);
            half.StartPosition(Vector2.zero);
            // With the end set at half way, the event fires when the point passes x 1. The point
            // itself still goes to 0.01 + 1.5 = 1.51.
            Assert.Equal(1.51f, half.MovePoint(Vector2.zero, new Vector2(1.5f, 0)).x, 2);
            Assert.Equal(1, halfEnds);
        }

        [Fact]
        public void AreaBoundsOutlineShowsAgainAfterTheBoundsAreReEnabled()
        {
            var go = new GameObject("Area");
            // A square outline from −1 to 1 with a renderer. ShowBounds turns the renderer on
            // within a second.
            go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
            var mr = go.AddComponent<MeshRenderer>();
            mr.sharedMaterial = new Material();
            var area = go.AddComponent<AreaMovementBounds>();
            area.ShowBounds();
            EngineLoop.RunSeconds(1f);
            Assert.True(mr.enabled);

            // Disabling and then re-enabling the bounds hides the renderer at once. A new
            // ShowBounds brings it back.
            area.enabled = false;
            area.enabled = true;
            Assert.False(mr.enabled);
            area.ShowBounds();
            EngineLoop.RunSeconds(1f);
            Assert.True(mr.enabled);
        }

        // J51
        [Fact]
        public void SwingDraggedAroundItsJointFiresFullLoopOnce()
        {
            T2.Camera();
            var joint = new GameObject("Joint").transform;
            // The swing hangs 2 below the joint at the origin, so every position along the drag is
            // at radius 2.
            var swing = T2.Platform<SwingPlatform>(new Vector2(0, -2), new Vector2(1, 0.2f), false);
            swing.jointTransform = joint;
            swing.gameObject.SetActive(true);
            int loops = 0;
            swing.onTrigger360.AddListener(() => loops++);
            var go = swing.gameObject;

            EngineLoop.RunFrames(2);
            PointerSimulator.PointerDown(go, T2.Screen(new Vector2(0, -2)));
            // The finger starts at −90 degrees and moves in steps of 37.5 degrees, reaching −90 +
            // 12 × 37.5 = 360 degrees at (2, 0) by the twelfth step. The sweep passes a full turn,
            // yet only one loop event fires.
            for (int i = 1; i <= 12; i++)
            {
                float a = (-90 + 37.5f * i) * Mathf.Deg2Rad;
                PointerSimulator.PointerMove(go, T2.Screen(new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 2));
                EngineLoop.RunSeconds(0.4f);
            }
            EngineLoop.RunSeconds(1f);
            Assert.Equal(1, loops);
            // The platform hangs where the finger is, at the joint's radius: 360 degrees, right of the joint.
            Assert.InRange(swing.transform.position.x, 1.8f, 2.1f);
            Assert.InRange(swing.transform.position.y, -0.3f, 0.3f);

            PointerSimulator.PointerUp(go, T2.Screen(new Vector2(2, 0)));
            float minX = 10;
            // After release, the lowest x over 60 steps is tracked. Going below 0 shows the swing
            // fell past the bottom to the far side.
            for (int i = 0; i < 60; i++) { EngineLoop.Step(); minX = Mathf.Min(minX, swing.transform.position.x); }
            // Let go, gravity swings it down through the bottom.
            Assert.True(minX < 0);
            Assert.Equal(1, loops);
        }

        [Fact]
        public void SwingKeepsWithinItsAngleLimits()
        {
            T2.Camera();
            var joint = new GameObject("Joint").transform;
            var swing = T2.Platform<SwingPlatform>(new Vector2(0, -2), new Vector2(1, 0.2f), false);
            swing.jointTransform = joint;
            swing.limitAngle = true;
            // The allowed window is −120 to −60 degrees, all below the joint. A finger at (2, 0),
            // which is 0 degrees, is held at the nearer limit, −60.
            swing.minAngle = -120;
            swing.maxAngle = -60;
            swing.gameObject.SetActive(true);
            var go = swing.gameObject;

            PointerSimulator.PointerDown(go, T2.Screen(new Vector2(0, -2)));
            PointerSimulator.PointerMove(go, T2.Screen(new Vector2(2, 0)));
            EngineLoop.RunSeconds(1f);
            // -60 degrees at radius 2: (1, -1.73).
            Assert.Equal(1f, swing.transform.position.x, 2);
            Assert.Equal(-1.732f, swing.transform.position.y, 2);

            // Made unmoveable mid-drag, it is let go when the finger lifts and gravity swings it back.
            swing.moveable = false;
            PointerSimulator.PointerUp(go, T2.Screen(new Vector2(2, 0)));
            float minX = 10;
            for (int i = 0; i < 60; i++) { EngineLoop.Step(); minX = Mathf.Min(minX, swing.transform.position.x); }
            Assert.True(minX < 0.5f, "min x " + minX);
        }

        // J58
        static OceanTurtle Turtle(out CorePlatform body, out Transform goal)
        {
            // The turtle's body is a 3 × 1 platform at the origin with a MovePlatformToPosition on
            // the same object. The turtle drives that mover toward a goal at x 10.
            body = T2.Platform<CorePlatform>(Vector2.zero, new Vector2(3, 1));
            goal = new GameObject("Goal").transform;
            goal.position = new Vector3(10, 0, 0);
            var mover = body.gameObject.AddComponent<MovePlatformToPosition>();
            mover.platform = body;
            var turtle = body.gameObject.AddComponent<OceanTurtle>();
            turtle.moveToPosition = mover;
            turtle.target = goal;
            return turtle;
        }

        // A coconut spawner (template off) and the coconut it put in the scene.
        static Spawnable Coconut(Vector2 at, bool completed)
        {
            // The coconut template is left inactive while its physics and components are set, so
            // only the copies made by the spawner are active ones. Gravity is 0 and the body is
            // not kinematic.
            var template = T2.Platform<CorePlatform>(at, new Vector2(0.5f, 0.5f), false);
            template.masterRigidBody.isKinematic = false;
            template.masterRigidBody.gravityScale = 0;
            template.gameObject.AddComponent<Condition>();
            template.gameObject.AddComponent<OceanTurtleCoconut>();
            var spawnable = template.gameObject.AddComponent<Spawnable>();
            // The spawner stays inactive until it has its prefab and spawn point. The coconut it
            // makes is found among its children.
            var sgo = new GameObject("CocoSpawner");
            sgo.transform.position = at;
            sgo.SetActive(false);
            var spawner = sgo.AddComponent<Spawner>();
            spawner.prefabObject = spawnable;
            spawner.spawnPoint = sgo.transform;
            template.gameObject.SetActive(true);
            sgo.SetActive(true);
            var coco = sgo.GetComponentInChildren<Spawnable>();
            // Completing the coconut's Condition is what decides, in the tests below, whether the
            // turtle accepts it.
            if (completed) coco.GetComponent<Condition>().Complete();
            return coco;
        }

        [Fact]
        public void CompletedCoconutInWaterFloatsAndCarriesTurtleToItsGoal()
        {
            CorePlatform body; Transform goal;
            var turtle = Turtle(out body, out goal);
            var coco = Coconut(new Vector2(0, 3), true);
            int splashes = 0;
            coco.GetComponent<OceanTurtleCoconut>().onFallInWater.AddListener(() => splashes++);

            // A completed coconut that lands in water splashes once, gets zero gravity and a drift
            // of (0.6, 0), and joins the turtle's list. No frames run before these checks.
            turtle.CocosWater(coco.GetComponent<Collider2D>());
            Assert.Equal(1, splashes);
            Assert.Equal(0f, coco.GetComponent<Rigidbody2D>().gravityScale);
            Assert.Equal(new Vector2(0.6f, 0), coco.GetComponent<Rigidbody2D>().velocity);
            Assert.Contains(coco, turtle.coconuts);

            // With a coconut in its list, the turtle's mover runs toward the goal. After 2 seconds
            // the body is between x 1.5 and 2.1.
            EngineLoop.RunSeconds(2f);
            Assert.True(turtle.moveToPosition.moving);
            Assert.InRange(body.transform.position.x, 1.5f, 2.1f);

            // Eaten: the coconut goes, a new one is spawned, and the turtle stops.
            turtle.AddToMouth(coco.GetComponent<Collider2D>());
            turtle.EatAllInMouth();
            // Half a second is allowed for the body to settle. Its x then has to stay within 0.05
            // for a full second, and both lists are empty.
            EngineLoop.RunSeconds(0.5f);
            float x = body.transform.position.x;
            EngineLoop.RunSeconds(1f);
            Assert.InRange(body.transform.position.x, x - 0.05f, x + 0.05f);
            Assert.Empty(turtle.coconuts);
            Assert.Empty(turtle.mouth);
        }

        [Fact]
        public void UnfinishedCoconutIsRespawnedNotFloatedNorEaten()
        {
            CorePlatform body; Transform goal;
            var turtle = Turtle(out body, out goal);
            var coco = Coconut(new Vector2(0, 3), false);
            // The spawner is saved now because the coconut is destroyed later, and its reference
            // then compares equal to null.
            var spawner = coco.spawner;

            // An unfinished coconut is not floated: it stays out of the list and keeps zero
            // velocity. Eating leaves it in the mouth.
            turtle.CocosWater(coco.GetComponent<Collider2D>());
            Assert.Empty(turtle.coconuts);
            Assert.Equal(Vector2.zero, coco.GetComponent<Rigidbody2D>().velocity);

            turtle.AddToMouth(coco.GetComponent<Collider2D>());
            turtle.EatAllInMouth();
            Assert.Single(turtle.mouth);

            // CocosTrigger removes the coconut, and the spawner ends up with exactly one fresh
            // coconut. The body never moves, so x stays exactly 0.
            turtle.CocosTrigger(coco);
            EngineLoop.RunFrames(2);
            Assert.True(coco == null);
            Assert.Single(spawner.GetComponentsInChildren<Spawnable>());
            EngineLoop.RunSeconds(1f);
            Assert.Equal(0f, body.transform.position.x);
        }
    
        // J44: the chicken steps along its targets away from the character, reporting start and arrival.
        [Fact]
        public void ChickenFleesToNextTargetAwayFromCharacter()
        {
            var targets = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                var t = new GameObject("T" + i).transform;
                // The targets stand at x −2, 0 and 2, and the chicken starts with index 1, the
                // middle one. The player at −5 is given a kinematic body and a box collider so it
                // can be passed to Activate.
                t.position = new Vector3(-2 + 2 * i, 0, 0);
                targets.Add(t);
            }
            var chicken = new GameObject("Chicken").AddComponent<MoveToPosition>();
            chicken.speed = 4;
            var ct = new GameObject("ChickenTarget").AddComponent<ChickenTarget>();
            ct.chicken = chicken;
            ct.targets = targets;
            ct.selectedIndex = 1;
            var events = new List<string>();
            chicken.onMovementStart.AddListener(() => events.Add("start"));
            chicken.onTargetReached.AddListener(() => events.Add("reached"));
            var player = new GameObject("Player");
            player.transform.position = new Vector3(-5, 0, 0);
            player.AddComponent<Rigidbody2D>().isKinematic = true;
            var playerCollider = player.AddComponent<BoxCollider2D>();

            // Before Activate, SelectTarget leaves the chicken with no target.
            ct.SelectTarget();
            Assert.Null(chicken.target);

            EngineLoop.Step();
            // With the player to the left, the chicken moves one target to the right, to index 2
            // at x 2. At speed 4 the 2 units take half a second, and start and reached each fire
            // once.
            ct.Activate(playerCollider);
            ct.SelectTarget();
            EngineLoop.RunSeconds(1f);
            Assert.Equal(2, ct.selectedIndex);
            Assert.Equal(new Vector3(2, 0, 0), chicken.transform.position);
            Assert.Equal(new[] { "start", "reached" }, events);
            // Index 2 is the last target, so a new selection with the player still on the left
            // keeps it.
            ct.SelectTarget();
            Assert.Equal(2, ct.selectedIndex);

            // With the player moved to x 5, the chicken steps back one target, to index 1, rather
            // than jumping to the far end.
            player.transform.position = new Vector3(5, 0, 0);
            EngineLoop.Step();
            ct.SelectTarget();
            Assert.Equal(1, ct.selectedIndex);
        }

        // J48
        [Fact]
        public void PushZoneMovesPlatformsInsideIt()
        {
            var zone = new GameObject("Zone");
            // The 4 × 4 trigger centred on the origin covers x −2 to 2. The push of (1, 0) moves
            // the inner platform about 1 unit per second, while the platform at y 10 is outside
            // and never moves.
            zone.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
            zone.GetComponent<BoxCollider2D>().isTrigger = true;
            var push = zone.AddComponent<CollisionTriggerMovePlatform>();
            push.movement = new Vector2(1, 0);
            var inside = T2.Platform<CorePlatform>(Vector2.zero, new Vector2(0.5f, 0.5f));
            var outside = T2.Platform<CorePlatform>(new Vector2(0, 10), new Vector2(0.5f, 0.5f));

            EngineLoop.RunSeconds(1f);
            Assert.InRange(inside.transform.position.x, 0.9f, 1.05f);
            Assert.Equal(0f, outside.transform.position.x);
            // After 3 seconds a steady push would reach x 3, but the platform is between 2 and
            // 2.4, near the zone's edge at 2.
            EngineLoop.RunSeconds(2f);
            // Pushed out of the zone, it stops.
            Assert.InRange(inside.transform.position.x, 2f, 2.4f);
        }

        // J43
        [Fact]
        public void FollowingObjectTracksTargetAlongSplineFacingIt()
        {
            var go = new GameObject("Bee");
            go.SetActive(false);
            var bee = go.AddComponent<FollowingObject>();
            bee.spline = T2.Line(Vector3.zero, new Vector3(10, 0, 0), BaseSpline.SplineWrapMode.Once);
            // The bee moves its own transform along a 10-unit horizontal spline.
            bee.targetTransform = go.transform;
            bee.speed = 10;
            bee.moveOnAwake = true;
            var flower = new GameObject("Flower").transform;
            flower.position = new Vector3(6, 3, 0);
            go.SetActive(true);
            // The flower is at (6, 3), off the spline. The bee goes to about x 6 while staying at
            // y 0, and a positive x scale means it faces right.
            bee.SetFollowTarget(flower);

            EngineLoop.RunSeconds(3f);
            Assert.InRange(go.transform.position.x, 5.5f, 6.05f);
            Assert.Equal(0f, go.transform.position.y, 3);
            Assert.True(go.transform.localScale.x > 0);

            // With the flower moved to (2, −1), the bee backs up to about x 2, and its x scale
            // turns negative because it now faces left.
            flower.position = new Vector3(2, -1, 0);
            EngineLoop.RunSeconds(3f);
            Assert.InRange(go.transform.position.x, 1.95f, 2.5f);
            Assert.True(go.transform.localScale.x < 0);
        }

        [Fact]
        public void FollowingObjectBackingUpARepeatingSplineDoesNotReportARepeat()
        {
            var go = new GameObject("Bee");
            go.SetActive(false);
            var bee = go.AddComponent<FollowingObject>();
            bee.spline = T2.Line(Vector3.zero, new Vector3(10, 0, 0), BaseSpline.SplineWrapMode.Repeat);
            bee.targetTransform = go.transform;
            bee.speed = 10;
            // A start offset of 0.8 on the 10-unit spline puts the bee at x 8. The flower stays at
            // the origin, so the bee must move backward.
            bee.startPercentOffset = 0.8f;
            bee.moveOnAwake = true;
            int repeated = 0;
            bee.onMovementRepeated.AddListener(() => repeated++);
            go.SetActive(true);
            bee.SetFollowTarget(new GameObject("Flower").transform);

            // After 1 second the bee has moved back below x 8 along the Repeat spline, and the
            // repeat event has not fired.
            EngineLoop.RunSeconds(1f);
            Assert.True(go.transform.position.x < 8f);
            Assert.Equal(0, repeated);
        }

    }
}
