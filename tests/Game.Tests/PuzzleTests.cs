/*
 * Tests puzzle components by building GameObjects in code, feeding them simulated pointer input
 * and advancing time only through EngineLoop frames, seconds and steps, then asserting on their
 * events, state fields and transforms. Most setups keep an object inactive while fields are
 * assigned and activate it last, so the component starts up with the test's configuration. Static
 * helpers build dials, circles, shift boards, jigsaw tiles and slots, rhythm puzzles, chess
 * figures and finger wheels for the facts that follow. Timing asserts depend on the exact frame
 * and second counts passed to EngineLoop, so changing an animation or tween length can break them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class PuzzleTests : GameTest
    {
        // J52
        [Fact]
        public void RotateByStepTapsTurnDialAndReportMatchOnTargetStep()
        {
            T2.Camera();
            var go = new GameObject("Dial");
            // Kept inactive while stepsCount and targetStep are set, so the dial starts with 4
            // steps and target 2 rather than its defaults.
            go.SetActive(false);
            // The collider is what the simulated clicks hit; without it no tap reaches the dial.
            go.AddComponent<BoxCollider2D>();
            var dial = go.AddComponent<RotateByStep>();
            dial.stepsCount = 4;
            dial.targetStep = 2;
            var events = new List<string>();
            dial.onComplete.AddListener(() => events.Add("complete"));
            dial.onUncomplete.AddListener(() => events.Add("uncomplete"));
            dial.onTap.AddListener(() => events.Add("tap"));
            go.SetActive(true);
            // Activation alone, at step 0, which is not targetStep 2, reports one onUncomplete
            // before any tap.
            Assert.Equal(new[] { "uncomplete" }, events);

            PointerSimulator.Click(T2.Screen(Vector2.zero));
            PointerSimulator.Click(T2.Screen(Vector2.zero));
            // The first tap moves step 0 to 1, not the target, giving uncomplete then tap; the
            // second moves 1 to 2, the target, giving complete then tap. On each tap the match
            // event is raised before onTap.
            Assert.Equal(new[] { "uncomplete", "uncomplete", "tap", "complete", "tap" }, events);
            Assert.Equal(2, dial.step);
            // The turn is animated, so two seconds run before the angle is read: step 2 of 4 at
            // 360/4 = 90 degrees per step gives 180.
            EngineLoop.RunSeconds(2f);
            Assert.Equal(180f, go.transform.eulerAngles.z, 0);

            // Past the last step it wraps to 0.
            dial.NextStep();
            dial.NextStep();
            // From step 2, two more steps go to 3 and then 0, since stepsCount 4 allows steps 0 to
            // 3.
            Assert.Equal(0, dial.step);
        }

        /// <summary>
        /// Builds a RotateWithFinger with _rotation assigned while inactive, so the circle starts
        /// at that angle; it has no collider and is turned only from code.
        /// </summary>
        static RotateWithFinger Circle(float rotation)
        {
            var go = new GameObject("Circle");
            go.SetActive(false);
            var c = go.AddComponent<RotateWithFinger>();
            c._rotation = rotation;
            go.SetActive(true);
            return c;
        }

        [Fact]
        public void MatchCirclesCompletesOnceWhenAllCirclesAreWithinDeviation()
        {
            // Circle a starts 5 degrees from its destination 90 and counts as matched; circle b
            // starts 180 degrees from its destination, so the set is not complete.
            var a = Circle(95);
            var b = Circle(0);
            var go = new GameObject("Match");
            go.SetActive(false);
            var match = go.AddComponent<MatchCircles>();
            var itemA = new MathCirclesItem { circle = a, destinationAngle = 90 };
            var itemB = new MathCirclesItem { circle = b, destinationAngle = 180 };
            match.circles = new[] { itemA, itemB };
            int completed = 0, matchedA = 0;
            match.onComplete.AddListener(() => completed++);
            itemA.onMatch.AddListener(() => matchedA++);
            go.SetActive(true);

            EngineLoop.RunFrames(3);
            // onMatch fires once for a within three frames, not once for every frame it stays in
            // place.
            Assert.Equal(1, matchedA);
            Assert.Equal(0, completed);
            // A matched circle stays turnable until every circle in the set matches.
            Assert.True(a.moveable);

            // 172 is 8 degrees short of 180. Once the 1.2 seconds let the turn finish, both
            // circles are within deviation, so onComplete fires once, both circles are locked and
            // MatchCircles disables itself.
            b.RotateTo(172);
            EngineLoop.RunSeconds(1.2f);
            Assert.Equal(1, completed);
            Assert.False(a.moveable);
            Assert.False(b.moveable);
            Assert.False(match.enabled);
        }

        [Fact]
        public void MatchCirclesSnapsACircleTurnedBackToItsDestination()
        {
            // -350 is 10 modulo 360, so the circle already sits on its destination 10; the assert
            // expects _rotation to stay -350 rather than being rewritten to 10 or turned a full
            // circle.
            var c = Circle(-350);
            var go = new GameObject("Match");
            go.SetActive(false);
            go.AddComponent<MatchCircles>().circles = new[] { new MathCirclesItem { circle = c, destinationAngle = 10 } };
            go.SetActive(true);
            EngineLoop.RunSeconds(1.2f);
            Assert.Equal(-350f, c._rotation, 1);
        }

        [Fact]
        public void AutoWheelArmsItsSpringWithinToleranceOfItsEndAndHitsItOnce()
        {
            var go = new GameObject("Auto");
            go.SetActive(false);
            var wheel = go.AddComponent<RotateWithFingerAuto>();
            wheel.autoSpeed = 100;
            // Both limits are on; minAngle keeps its default and only maxAngle is set, to 100,
            // which is 50 degrees above the start.
            wheel.limitMinAngle = wheel.limitMaxAngle = true;
            wheel.maxAngle = 100;
            wheel.springTolerance = 0.2f;
            wheel._rotation = 50;
            int hits = 0;
            wheel.onSpringHit.AddListener(() => hits++);
            go.SetActive(true);
            // Two seconds let the wheel run from 50 up to its end and stay there; onSpringHit must
            // fire once, not again on each frame spent within springTolerance of the end.
            EngineLoop.RunSeconds(2f);
            Assert.Equal(1, hits);
        }

        // J53
        [Fact]
        public void DestructiblePlatformBreaksAfterRequiredTaps()
        {
            T2.Camera();
            var platform = T2.Platform<CorePlatform>(Vector2.zero, new Vector2(2, 1));
            // A dynamic body with no gravity stays in place until the break, and the asserts
            // detect the break switching it back to kinematic.
            platform.masterRigidBody.isKinematic = false;
            platform.masterRigidBody.gravityScale = 0;
            var breaker = platform.gameObject.AddComponent<DestructiblePlatform>();
            breaker.platform = platform;
            var taps = new List<int>();
            int completed = 0;
            breaker.onTap.AddListener(n => taps.Add(n));
            breaker.onComplete.AddListener(() => completed++);

            // onTap receives the running tap count; the first two taps leave the platform whole
            // and its collider on.
            PointerSimulator.Click(T2.Screen(Vector2.zero));
            PointerSimulator.Click(T2.Screen(Vector2.zero));
            Assert.Equal(0, completed);
            Assert.True(platform.GetComponent<Collider2D>().enabled);
            // The third tap reaches the required count: onTap gets 3, onComplete fires once, the
            // body turns kinematic and the collider is disabled.
            PointerSimulator.Click(T2.Screen(Vector2.zero));
            Assert.Equal(new[] { 1, 2, 3 }, taps);
            Assert.Equal(1, completed);
            Assert.True(platform.masterRigidBody.isKinematic);
            Assert.False(platform.GetComponent<Collider2D>().enabled);

            // Disabled: further taps do nothing.
            breaker.OnPointerDown(new PointerEventData(EventSystem.current));
            // The count stays 3 because the completed breaker also ignores a direct OnPointerDown
            // call, not only clicks that miss the disabled collider.
            Assert.Equal(3, taps.Count);
        }

        [Fact]
        public void FallingTreeFallsAfterThreeChops()
        {
            T2.Camera();
            var go = new GameObject("Tree");
            go.SetActive(false);
            // Clicks hit this collider; the fall rotates only the trunk child, which is what the
            // last assert reads.
            go.AddComponent<BoxCollider2D>();
            var trunk = new GameObject("Trunk").transform;
            trunk.SetParent(go.transform, false);
            var tree = go.AddComponent<FallingTree>();
            tree.treeTransform = trunk;
            go.SetActive(true);
            var events = new List<string>();
            tree.onChop.AddListener(() => events.Add("chop"));
            tree.onFallStart.AddListener(() => events.Add("fall"));
            tree.onFallComplete.AddListener(() => events.Add("down"));

            // Each round taps twice at once and then waits 0.3 seconds so the chop animation ends
            // before the next round; only the first tap of a round counts.
            for (int i = 0; i < 3; i++)
            {
                PointerSimulator.Click(T2.Screen(Vector2.zero));
                // A tap during the chop animation is ignored.
                PointerSimulator.Click(T2.Screen(Vector2.zero));
                EngineLoop.RunSeconds(0.3f);
            }
            // The fall starts right after the third chop, before the long wait, and onFallComplete
            // follows within 3.5 seconds.
            Assert.Equal(new[] { "chop", "chop", "chop", "fall" }, events);
            EngineLoop.RunSeconds(3.5f);
            Assert.Equal("down", events[events.Count - 1]);
            Assert.True(tree.completed);
            Assert.NotEqual(Quaternion.identity, trunk.localRotation);
        }

        // J54: a 2x2 board, tiles 0,1,2 in cells 0,1,2, the gap in cell 3; tile 2 belongs in cell 3.
        static ShiftPuzzle Board(out ShiftPuzzleTile[] tiles)
        {
            // Children are attached before ShiftPuzzle is added, and the object stays inactive
            // until the end, so the puzzle finds all three tiles when it starts; tile i starts in
            // cell i, as the asserts on position show.
            var go = new GameObject("Shift");
            go.SetActive(false);
            go.AddComponent<BoxCollider2D>();
            tiles = new ShiftPuzzleTile[3];
            // Tiles 0 and 1 are already home and tile 2 belongs in cell 3, the gap, so a single
            // slide of tile 2 solves the board.
            int[] final = { 0, 1, 3 };
            for (int i = 0; i < 3; i++)
            {
                var t = new GameObject("Tile" + i).AddComponent<ShiftPuzzleTile>();
                t.transform.SetParent(go.transform, false);
                t.finalPosition = final[i];
                tiles[i] = t;
            }
            var puzzle = go.AddComponent<ShiftPuzzle>();
            // Two columns and two rows with spacing 1 put the cell centres at plus or minus 0.5 on
            // each axis; the linear curve makes tween progress follow time.
            puzzle.columns = puzzle.rows = 2;
            puzzle.tileSpacing = 1;
            puzzle.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            go.SetActive(true);
            return puzzle;
        }

        [Fact]
        public void ShiftPuzzleTapSlidesTileIntoGapAndCompletes()
        {
            T2.Camera();
            ShiftPuzzleTile[] tiles;
            var puzzle = Board(out tiles);
            int moved = 0, completed = 0;
            puzzle.onTileMove.AddListener(() => moved++);
            puzzle.onComplete.AddListener(() => completed++);

            // Cell 2 is bottom-left at (-0.5, -0.5); the gap is bottom-right.
            PointerSimulator.Click(T2.Screen(new Vector2(-0.5f, -0.5f)));
            // Half a second covers the slide tween; tile 2 ends in cell 3 at the bottom-right
            // centre (0.5, -0.5), and the board reports solved once.
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(1, moved);
            Assert.Equal(3, tiles[2].position);
            Assert.Equal(0.5f, tiles[2].transform.localPosition.x, 3);
            Assert.Equal(-0.5f, tiles[2].transform.localPosition.y, 3);
            Assert.Equal(1, completed);
            Assert.True(puzzle.completed);

            // Solved: the ended tween does not open the board to taps again.
            PointerSimulator.Click(T2.Screen(new Vector2(-0.5f, 0.5f)));
            EngineLoop.RunSeconds(0.5f);
            // Tile 0 in the top-left cell is now directly above the new gap in cell 2, so only the
            // solved state keeps this tap from moving it.
            Assert.Equal(1, moved);
        }

        [Fact]
        public void ShiftPuzzleRefusesTileNotInLineWithGapAndWrongTileCount()
        {
            T2.Camera();
            ShiftPuzzleTile[] tiles;
            var puzzle = Board(out tiles);
            int moved = 0;
            puzzle.onTileMove.AddListener(() => moved++);

            // Cell 0 (top-left) is diagonal to the gap: nothing moves.
            PointerSimulator.Click(T2.Screen(new Vector2(-0.5f, 0.5f)));
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(0, moved);
            Assert.Equal(0, tiles[0].position);

            // Cell 1 (top-right) is above the gap: it moves down, and the board is not solved.
            puzzle.TileClicked(1);
            // TileClicked raises onTileMove before any frame runs; tile 1 now sits in cell 3,
            // which belongs to tile 2, so completed stays false.
            Assert.Equal(1, moved);
            Assert.Equal(3, tiles[1].position);
            Assert.False(puzzle.completed);

            // A board with a tile missing stays untappable.
            Object.DestroyImmediate(tiles[0].gameObject);
            // DestroyImmediate removes the tile before Init runs again, leaving two tiles on a 2x2
            // board; Init then disables the collider and fills editorMessage.
            puzzle.Init();
            Assert.False(puzzle.GetComponent<BoxCollider2D>().enabled);
            Assert.NotEqual(string.Empty, puzzle.editorMessage);
        }

        // J55
        static JigsawSlot Slot(Vector2 at, DragAndDropPlatform tile)
        {
            // Condition is added before JigsawSlot, so the slot has a Condition on its own object
            // to complete when filled.
            var go = new GameObject("Slot");
            go.transform.position = at;
            go.AddComponent<Condition>();
            var slot = go.AddComponent<JigsawSlot>();
            slot.targetTile = tile;
            return slot;
        }

        static DragAndDropPlatform Tile(Vector2 at)
        {
            // A dynamic body with gravity 0 stays wherever it is teleported; snapping into a slot
            // makes it kinematic. dropSlots is set to an empty list.
            var platform = T2.Platform<CorePlatform>(at, Vector2.one);
            platform.masterRigidBody.isKinematic = false;
            platform.masterRigidBody.gravityScale = 0;
            var tile = platform.gameObject.AddComponent<DragAndDropPlatform>();
            tile.platform = platform;
            tile.dropSlots = new List<DragAndDropSlot>();
            return tile;
        }

        [Fact]
        public void JigsawSlotSnapsTileInReachAndCompletesItsCondition()
        {
            // Three units away, the tile is out of the slot's reach, so five frames pass without a
            // fill.
            var tile = Tile(new Vector2(3, 0));
            var slot = Slot(Vector2.zero, tile);
            int filled = 0;
            slot.onSlotFilled.AddListener(() => filled++);
            EngineLoop.RunFrames(5);
            Assert.Equal(0, filled);

            // (0.1, 0.05) is within reach: inside half a second the slot pulls the tile to exactly
            // (0, 0, 0), fills once, completes its Condition, disables the dragging and makes the
            // body kinematic.
            tile.platform.Teleport(new Vector3(0.1f, 0.05f, 0));
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(1, filled);
            Assert.True(slot.completed);
            Assert.True(slot.GetComponent<Condition>().completed);
            Assert.False(tile.enabled);
            Assert.True(tile.platform.masterRigidBody.isKinematic);
            Assert.Equal(Vector3.zero, tile.platform.transform.position);
        }

        [Fact]
        public void JigsawSlotWaitsForItsRequiredSlots()
        {
            // The first slot at x 5 has its tile at x 8, out of reach; the second slot's tile
            // starts on it, but that slot must wait for the first.
            var first = Slot(new Vector2(5, 0), Tile(new Vector2(8, 0)));
            var tile = Tile(Vector2.zero);
            var second = Slot(Vector2.zero, tile);
            second.requiredSlots.Add(first);
            EngineLoop.RunFrames(5);
            Assert.False(second.completed);
            // While it waits, the slot leaves its tile draggable.
            Assert.True(tile.enabled);

            // Once the first tile is on its slot, both slots complete within five frames: the
            // second fills as soon as its required slot has.
            first.targetTile.platform.Teleport(new Vector3(5, 0, 0));
            EngineLoop.RunFrames(5);
            Assert.True(first.completed);
            Assert.True(second.completed);
        }

        // J56
        static RhythmicPuzzle Rhythm()
        {
            // Two gaps make three taps: a start, then one 0.5 s later, then one 1 s after that,
            // each allowed to be off by the 0.1 tolerance.
            var go = new GameObject("Rhythm");
            go.SetActive(false);
            go.AddComponent<BoxCollider2D>();
            var r = go.AddComponent<RhythmicPuzzle>();
            r.signalMarker = new GameObject("Marker");
            r.signalGaps = new List<float> { 0.5f, 1f };
            r.tolerance = 0.1f;
            go.SetActive(true);
            return r;
        }

        [Fact]
        public void RhythmPuzzleCompletesWhenTapsMatchTheGaps()
        {
            var r = Rhythm();
            var events = new List<string>();
            r.onPressed.AddListener(() => events.Add("pressed"));
            r.onFailed.AddListener(() => events.Add("failed"));
            r.onComplete.AddListener(() => events.Add("complete"));
            // The first signal is shown and hidden within Awake; the next flashes after the first gap.
            Assert.False(r.signalMarker.activeSelf);
            // 0.52 s is just past the first gap of 0.5, when the marker flashes; 0.1 s later it is
            // hidden again.
            EngineLoop.RunSeconds(0.52f);
            Assert.True(r.signalMarker.activeSelf);
            EngineLoop.RunSeconds(0.1f);
            Assert.False(r.signalMarker.activeSelf);

            // Taps spaced exactly 0.5 and 1 second apart match both gaps, giving three onPressed
            // and then onComplete, after which the collider is disabled.
            PointerSimulator.Click(r.gameObject);
            EngineLoop.RunSeconds(0.5f);
            PointerSimulator.Click(r.gameObject);
            EngineLoop.RunSeconds(1f);
            PointerSimulator.Click(r.gameObject);
            Assert.Equal(new[] { "pressed", "pressed", "pressed", "complete" }, events);
            Assert.True(r.completed);
            Assert.False(r.GetComponent<Collider2D>().enabled);

            // Taps after completion are ignored.
            r.OnPointerDown(null);
            Assert.Equal(4, events.Count);
        }

        [Fact]
        public void RhythmPuzzleFailsOnEarlyTapAndOnMissedBeat()
        {
            var r = Rhythm();
            int failed = 0;
            r.onFailed.AddListener(() => failed++);

            // The second tap comes 0.25 s after the first, 0.25 off the 0.5 gap and beyond the 0.1
            // tolerance, so onFailed fires once.
            PointerSimulator.Click(r.gameObject);
            EngineLoop.RunSeconds(0.25f);
            PointerSimulator.Click(r.gameObject);
            Assert.Equal(1, failed);

            // Start again and never tap: the beat's window closes.
            PointerSimulator.Click(r.gameObject);
            // From the restart tap, 0.55 s is still inside 0.5 ± 0.1, so there is no failure yet;
            // at 0.65 s the window has closed and onFailed fires without a tap.
            EngineLoop.RunSeconds(0.55f);
            Assert.Equal(1, failed);
            EngineLoop.RunSeconds(0.1f);
            Assert.Equal(2, failed);
            Assert.False(r.completed);
        }

        // J57
        static ChessFigure Figure(ChessFigure.ChessType type, bool left, float x)
        {
            // Builds a figure with a straight five-unit spline toward the other side (rightward
            // for left figures, leftward for right ones), a body without gravity, and one Animator
            // serving all three animator roles, so the asserts read Kill and Death from
            // figureAnimator.
            var go = new GameObject(type + (left ? "L" : "R"));
            go.SetActive(false);
            go.transform.position = new Vector3(x, 0, 0);
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
            var anim = go.AddComponent<Animator>();
            var mover = go.AddComponent<MovingObject>();
            mover.spline = T2.Line(new Vector3(x, 0, 0), new Vector3(x + (left ? 5 : -5), 0, 0), BaseSpline.SplineWrapMode.Once);
            mover.targetTransform = go.transform;
            var f = go.AddComponent<ChessFigure>();
            f.type = type;
            f.leftSide = left;
            f.figureAnimator = f.fallEffectAnimator = f.explodeEffectAnimator = anim;
            f.movingObject = mover;
            f.spawnable = go.AddComponent<Spawnable>();
            go.SetActive(true);
            return f;
        }

        // The king's animator (Resources/Animators/ChessKing): after the fight animation its walk
        // state turns the king round and starts the path mover it stands on.
        [Fact]
        public void ChessKingFightEndsInAWalkAlongItsPath()
        {
            var path = new GameObject("King Path");
            path.SetActive(false);
            var mover = path.AddComponent<MovingObject>();
            mover.spline = T2.Line(Vector3.zero, new Vector3(4, 0, 0), BaseSpline.SplineWrapMode.Once);
            var kingGo = new GameObject("King");
            kingGo.transform.SetParent(path.transform);
            var king = kingGo.AddComponent<ChessKing>();
            king.animator = kingGo.AddComponent<Animator>();
            king.animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/ChessKing");
            path.SetActive(true);
            // Two frames after activation the path mover has not been started; only the walk state
            // reached after Fight starts it.
            EngineLoop.RunFrames(2);
            Assert.False(mover.movementActivated);

            king.Fight();
            // Three seconds cover the fight animation and its move into the walk state.
            EngineLoop.RunSeconds(3f);
            Assert.True(king.animator.GetCurrentAnimatorStateInfo(0).IsName("4 walk like boss"));
            Assert.Equal(-1f, kingGo.transform.localScale.x);
            Assert.True(mover.movementActivated);
        }

        [Fact]
        public void ChessFiguresFightByRockPaperScissors()
        {
            // The left tower at 0 and the right king at 0.5 start overlapping, so they fight
            // within three frames.
            var tower = Figure(ChessFigure.ChessType.Tower, true, 0);
            var king = Figure(ChessFigure.ChessType.King, false, 0.5f);
            int towerKills = 0;
            tower.onKillOponnent.AddListener(() => towerKills++);
            EngineLoop.RunFrames(3);
            Assert.Equal(1, towerKills);
            // The winner's animator gets Kill and the loser's gets Death, and the loser's collider
            // is switched off at once.
            Assert.True(tower.figureAnimator.GetBool("Kill"));
            Assert.True(king.figureAnimator.GetBool("Death"));
            Assert.False(king.GetComponent<Collider2D>().enabled);
            EngineLoop.RunSeconds(2f);
            // king == null uses Unity's equality, which is true once the object is destroyed; the
            // loser is gone within two seconds while the winner remains.
            Assert.True(king == null);
            Assert.True(tower != null);

            // The chess king loses to the tower that beats it.
            var leftKing = Figure(ChessFigure.ChessType.King, true, 10);
            var rightTower = Figure(ChessFigure.ChessType.Tower, false, 10.5f);
            int rightKills = 0;
            rightTower.onKillOponnent.AddListener(() => rightKills++);
            // Equal figures destroy each other.
            var h1 = Figure(ChessFigure.ChessType.Horse, true, 20);
            var h2 = Figure(ChessFigure.ChessType.Horse, false, 20.5f);
            int both = 0;
            h1.onKillBoth.AddListener(() => both++);
            // The pairs at x 10 and x 20 lie far from the first fight and from each other, so each
            // fights only its partner; both fights resolve in the same three frames.
            EngineLoop.RunFrames(3);
            Assert.Equal(1, rightKills);
            Assert.False(leftKing.GetComponent<Collider2D>().enabled);
            // For the tie, onKillBoth fires once on h1.
            Assert.Equal(1, both);
            EngineLoop.RunSeconds(2.5f);
            // The losing king and both horses are destroyed within 2.5 seconds.
            Assert.True(leftKing == null && h1 == null && h2 == null);
            Assert.True(rightTower != null);
        }

        /// <summary>
        /// Counts only the spawner's active direct children.
        /// </summary>
        static int ActiveChildren(Spawner s)
        {
            int n = 0;
            foreach (Transform t in s.transform) if (t.gameObject.activeSelf) n++;
            return n;
        }

        [Fact]
        public void ChessGameSpawnsPlayerFigureWithCooldownAndKingAIEveryThreeAndAHalfSeconds()
        {
            var go = new GameObject("Chess");
            var game = go.AddComponent<ChessGame>();
            // One pool for each side and figure type.
            Spawner Pool() => T2.Spawner(true, 0);
            game.leftHorseSpawner = Pool(); game.leftTowerSpawner = Pool(); game.leftKingSpawner = Pool();
            game.rightHorseSpawner = Pool(); game.rightTowerSpawner = Pool(); game.rightKingSpawner = Pool();
            game.horseButton = new GameObject("HB").AddComponent<BoxCollider2D>();
            game.towerButton = new GameObject("TB").AddComponent<BoxCollider2D>();
            game.kingButton = new GameObject("KB").AddComponent<BoxCollider2D>();
            game.coolDownAnimator = go.AddComponent<Animator>();
            int cooled = 0, wins = 0, kingWins = 0;
            game.onCoolDownEnd.AddListener(() => cooled++);
            game.onMelderelWins.AddListener(() => wins++);
            game.onKingWins.AddListener(() => kingWins++);

            // A player spawn puts one tower in the left pool, disables the buttons and sets
            // CoolDownTrigger; 2.1 seconds later the cooldown has ended once and the buttons are
            // back on.
            game.SpawnTower();
            Assert.Equal(1, ActiveChildren(game.leftTowerSpawner));
            Assert.False(game.horseButton.enabled);
            Assert.True(game.coolDownAnimator.GetBool("CoolDownTrigger"));
            EngineLoop.RunSeconds(2.1f);
            Assert.Equal(1, cooled);
            Assert.True(game.kingButton.enabled);

            // The AI spawns its first right-side figure between 3.4 and 3.6 seconds after
            // StartGame.
            game.StartGame();
            EngineLoop.RunSeconds(3.4f);
            int right() => ActiveChildren(game.rightHorseSpawner) + ActiveChildren(game.rightTowerSpawner) + ActiveChildren(game.rightKingSpawner);
            Assert.Equal(0, right());
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(1, right());
            // This brings the total to 10.6 s, with spawns at 3.5, 7 and 10.5 seconds, three in
            // all.
            EngineLoop.RunSeconds(7f);
            // The shuffled bag gives each type once per three spawns.
            Assert.Equal(1, ActiveChildren(game.rightHorseSpawner));
            Assert.Equal(1, ActiveChildren(game.rightTowerSpawner));
            Assert.Equal(1, ActiveChildren(game.rightKingSpawner));

            // The first point wins; the game ends and the other side can no longer win.
            game.MelderelScores();
            game.KingScores();
            Assert.Equal(1, wins);
            Assert.Equal(0, kingWins);
            Assert.False(game.towerButton.gameObject.activeSelf);
            // Four more seconds bring no new right-side figure, so spawning has stopped with the
            // game's end, and the three figures already spawned stay active.
            EngineLoop.RunSeconds(4f);
            Assert.Equal(3, right());
        }
    
        // J52: a finger circling the dial's centre turns it.
        static RotateWithFinger Wheel()
        {
            // Radius 3 keeps the simulated finger, which circles at radius 2, on the collider;
            // graphics is a child of the wheel.
            var go = new GameObject("Wheel");
            go.SetActive(false);
            go.AddComponent<CircleCollider2D>().radius = 3;
            var wheel = go.AddComponent<RotateWithFinger>();
            wheel.graphics = new GameObject("Graphics").transform;
            wheel.graphics.SetParent(go.transform, false);
            go.SetActive(true);
            return wheel;
        }

        /// <summary>
        /// Presses at the first point, then moves through frames further points along an arc of
        /// radius 2 around the world origin, stepping the engine once per point; from 0 to 90 in 60
        /// frames each move is 1.5 degrees. It never releases the pointer, so callers send
        /// PointerUp.
        /// </summary>
        static void Circle(GameObject target, float fromDeg, float toDeg, int frames)
        {
            for (int i = 0; i <= frames; i++)
            {
                float a = Mathf.Lerp(fromDeg, toDeg, (float)i / frames) * Mathf.Deg2Rad;
                Vector2 p = T2.Screen(new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 2);
                if (i == 0) PointerSimulator.PointerDown(target, p);
                else PointerSimulator.PointerMove(target, p);
                EngineLoop.Step();
            }
        }

        [Fact]
        public void WheelTurnsWithFingerAroundItAndReportsAngle()
        {
            T2.Camera();
            var wheel = Wheel();
            float angle = 0;
            wheel.onAngleChanged.AddListener(a => angle = a);

            // A quarter turn: after release and one second the wheel lies between 80 and 95
            // degrees, the last onAngleChanged reported that same value, and the transform is
            // turned to match.
            Circle(wheel.gameObject, 0, 90, 60);
            PointerSimulator.PointerUp(wheel.gameObject, T2.Screen(new Vector2(0, 2)));
            EngineLoop.RunSeconds(1f);
            Assert.InRange(wheel._rotation, 80f, 95f);
            Assert.Equal(wheel._rotation, angle);
            Assert.InRange(wheel.transform.eulerAngles.z, 80f, 95f);
        }

        [Fact]
        public void WheelStopsAtItsLimitAndReportsItOnce()
        {
            T2.Camera();
            var wheel = Wheel();
            wheel.limitMaxAngle = true;
            wheel.maxAngle = 45;
            wheel.limitMinAngle = true;
            wheel.minAngle = -10;
            var reached = new List<float>();
            wheel.maxAngleReached.AddListener(a => reached.Add(a));

            // The finger passes 45 degrees halfway through the arc; the rotation is clamped there,
            // and maxAngleReached fires once with 45 although the finger goes on to 90.
            Circle(wheel.gameObject, 0, 90, 60);
            EngineLoop.RunFrames(10);
            Assert.Equal(45f, wheel._rotation);
            Assert.Equal(new[] { 45f }, reached);

            // Not moveable: the finger no longer turns it.
            PointerSimulator.PointerUp(wheel.gameObject, T2.Screen(new Vector2(0, 2)));
            wheel.Moveable(false);
            // After Moveable(false), a reverse arc leaves the rotation at 45.
            Circle(wheel.gameObject, 90, 0, 30);
            Assert.Equal(45f, wheel._rotation);
        }

        [Fact]
        public void WheelSnapsToTheNearestStep()
        {
            var go = new GameObject("Wheel");
            go.SetActive(false);
            var wheel = go.AddComponent<RotateWithFinger>();
            wheel.snap = true;
            wheel._rotation = 40;
            go.SetActive(true);
            // With no input, snap carries the wheel from 40 to about 45 within three seconds, so
            // 45 is the nearest snap step to 40 with default settings.
            EngineLoop.RunSeconds(3f);
            Assert.InRange(wheel._rotation, 44.5f, 45.5f);
        }

        [Fact]
        public void WheelLockedDuringADragIsReleasedWhenTheDragEnds()
        {
            T2.Camera();
            var wheel = Wheel();
            Circle(wheel.gameObject, 0, 45, 30);
            wheel.Moveable(false);
            PointerSimulator.PointerUp(wheel.gameObject, T2.Screen(new Vector2(0, 2)));
            // Locked during the drag and then released after a 45 degree arc, the wheel does not
            // move between one and two seconds after release.
            EngineLoop.RunSeconds(1f);
            float angle = wheel._rotation;
            EngineLoop.RunSeconds(1f);
            Assert.Equal(angle, wheel._rotation);

            // The UI dial, unlocked again at once, snaps after such a drag.
            var ui = new GameObject("Dial");
            ui.SetActive(false);
            ui.transform.position = new Vector3(640, 360, 0);
            var dial = ui.AddComponent<RotateUI>();
            dial.snap = true;
            ui.SetActive(true);
            Circle(ui, 0, 30, 20);
            dial.Moveable(false);
            PointerSimulator.PointerUp(ui, T2.Screen(new Vector2(0, 2)));
            // Unlocked again right after release, the UI dial snaps: a 30 degree drag ends at
            // about 45 after five seconds.
            dial.Moveable(true);
            EngineLoop.RunSeconds(5f);
            Assert.InRange(dial._rotation, 44f, 46f);
        }

        // Dials placed turned by 30 degrees keep their angle and, dragged past their limit, stop on it.
        [Fact]
        public void TurnedDialsKeepTheirAngleAndStopOnTheirLimit()
        {
            T2.Camera();
            var ui = new GameObject("Dial");
            var go = new GameObject("Wheel");
            ui.SetActive(false);
            go.SetActive(false);
            ui.transform.position = new Vector3(640, 360, 0);
            // Both objects are placed turned by 30 degrees, yet their _rotation starts at 0, so it
            // counts from the placed angle.
            ui.transform.rotation = go.transform.rotation = Quaternion.Euler(0, 0, 30);
            var dial = ui.AddComponent<RotateUI>();
            var wheel = go.AddComponent<RotateWithFinger>();
            dial.limitMaxAngle = wheel.limitMaxAngle = true;
            dial.maxAngle = wheel.maxAngle = 45;
            ui.SetActive(true);
            go.SetActive(true);
            EngineLoop.RunFrames(2);
            Assert.Equal(0f, dial._rotation);
            Assert.Equal(0f, wheel._rotation);

            foreach (var o in new[] { ui, go })
            {
                // Each dial gets a quarter-turn drag and a release, and both stop on maxAngle 45.
                Circle(o, 0, 90, 60);
                PointerSimulator.PointerUp(o, T2.Screen(new Vector2(0, 2)));
            }
            EngineLoop.RunSeconds(1f);
            Assert.Equal(45f, dial._rotation);
            Assert.Equal(45f, wheel._rotation);
        }

        // J55: UI drag and drop of an item into a slot it accepts.
        [Fact]
        public void ItemDroppedOnAcceptingSlotMovesInElseReturns()
        {
            // The item starts under home; only good is listed in dragger.slots, so bad never
            // accepts it.
            var home = new GameObject("Home").transform;
            home.position = new Vector3(100, 100, 0);
            var item = new GameObject("Item");
            item.transform.SetParent(home, false);
            item.AddComponent<CanvasGroup>();
            var dragger = item.AddComponent<ItemDragger>();
            dragger.canvasGroup = item.GetComponent<CanvasGroup>();
            var good = new GameObject("Good").AddComponent<ItemSlot>();
            good.transform.position = new Vector3(400, 100, 0);
            var bad = new GameObject("Bad").AddComponent<ItemSlot>();
            bad.transform.position = new Vector3(400, 400, 0);
            dragger.slots = new[] { good };
            var events = new List<string>();
            good.onAdded.AddListener(d => events.Add("added"));
            good.onRemoved.AddListener(d => events.Add("removed"));
            bad.onAdded.AddListener(d => events.Add("bad"));

            // Dropped on bad, nothing is added and the item returns under home.
            PointerSimulator.Drop(item, bad.gameObject, 5);
            EngineLoop.RunSeconds(0.5f);
            Assert.Empty(events);
            Assert.Equal(home, item.transform.parent);

            // Dropped on good, onAdded fires once, the item is reparented to the slot with
            // localPosition zero, and blocksRaycasts is back on after the drag.
            PointerSimulator.Drop(item, good.gameObject, 5);
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(new[] { "added" }, events);
            Assert.Equal(good.transform, item.transform.parent);
            Assert.Equal(Vector3.zero, item.transform.localPosition);
            Assert.True(dragger.canvasGroup.blocksRaycasts);
        }

        // J55: a drag that OnBeginDrag refused moves the item nowhere and no slot takes it.
        [Fact]
        public void ItemNotDragableStaysHomeAndNoSlotTakesIt()
        {
            var home = new GameObject("Home").transform;
            var item = new GameObject("Item");
            item.transform.SetParent(home, false);
            var dragger = item.AddComponent<ItemDragger>();
            dragger.canvasGroup = item.AddComponent<CanvasGroup>();
            dragger.dragable = false;
            var slot = new GameObject("Slot").AddComponent<ItemSlot>();
            slot.transform.position = new Vector3(400, 100, 0);
            int added = 0;
            slot.onAdded.AddListener(d => added++);

            PointerSimulator.Drag(item, Vector2.zero, new Vector2(200, 300), 5);
            EngineLoop.RunSeconds(0.5f);
            PointerSimulator.Drop(item, slot.gameObject, 5);
            EngineLoop.RunSeconds(0.5f);
            // Neither the drag nor the drop moves the item or adds it to the slot.
            Assert.Equal(0, added);
            Assert.Equal(home, item.transform.parent);
            Assert.Equal(Vector3.zero, item.transform.localPosition);
        }
    }
}
