/*
 * Checks the small components levels are wired from: timed EventsTrigger sequences,
 * CollisionTrigger zones with their layer, tag and collider filters, and TeleportTrigger. It also
 * covers spawners with and without a pool, Counter, DisableOnGameType and ReparentTrigger.
 * Sequence and Zone build their object inactive, configure it and then activate it, so the
 * component starts with its settings in place. Bodies are kinematic boxes moved by MoveTo, which
 * sets both the transform and the rigidbody position, then runs three frames so physics reports
 * the trigger contacts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J38: trigger zones, timed sequences, teleport, spawning.
    public class LevelGlueTests : GameTest
    {
        /// <summary>
        /// Each item logs its name when fired, so the log shows both firing order and timing.
        /// </summary>
        static EventsTriggerItem Item(float delay, List<string> log, string name)
        {
            var item = new EventsTriggerItem { delay = delay };
            item.onTrigger.AddListener(() => log.Add(name));
            return item;
        }

        /// <summary>
        /// Settings and the item list are set while the object is inactive, so a triggerOnAwake
        /// sequence starts with them when activated.
        /// </summary>
        static EventsTrigger Sequence(bool onAwake, bool loop, params EventsTriggerItem[] items)
        {
            var go = new GameObject("Sequence");
            go.SetActive(false);
            var trigger = go.AddComponent<EventsTrigger>();
            trigger.triggerOnAwake = onAwake;
            trigger.loop = loop;
            trigger.events = new List<EventsTriggerItem>(items);
            go.SetActive(true);
            return trigger;
        }

        static CollisionTrigger Zone()
        {
            var go = new GameObject("Zone");
            go.SetActive(false);
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(2, 2);
            box.isTrigger = true;
            var zone = go.AddComponent<CollisionTrigger>();
            go.SetActive(true);
            return zone;
        }

        /// <summary>
        /// Kinematic, so a body stays where it is put and moves only when a test moves it. The 0.5
        /// box gives the trigger zones a collider to detect.
        /// </summary>
        static Rigidbody2D Body(string name, int layer, Vector2 at)
        {
            var go = new GameObject(name) { layer = layer };
            go.transform.position = at;
            var body = go.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            return body;
        }

        /// <summary>
        /// Setting both positions keeps the transform and the physics body in agreement. The three
        /// frames let physics run and report enter and exit.
        /// </summary>
        static void MoveTo(Component c, Vector2 at)
        {
            c.transform.position = at;
            c.GetComponent<Rigidbody2D>().position = at;
            EngineLoop.RunFrames(3);
        }

        [Fact]
        public void EventsTriggerOnAwakeFiresItemsInOrderAfterTheirDelays()
        {
            // Delays run one after another: a fires at 0.5 s, b 0.25 s later at 0.75 s, and c
            // straight after b. So at 0.4 s nothing has fired, at 0.6 s only a has, and by 0.9 s
            // all three have.
            var log = new List<string>();
            Sequence(true, false, Item(0.5f, log, "a"), Item(0.25f, log, "b"), Item(0, log, "c"));

            EngineLoop.RunSeconds(0.4f);
            Assert.Empty(log);
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(new[] { "a" }, log);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(new[] { "a", "b", "c" }, log);
            // Without loop the sequence ends after its last item, so a further second adds
            // nothing.
            EngineLoop.RunSeconds(1f);
            Assert.Equal(3, log.Count);
        }

        [Fact]
        public void EventsTriggerPauseHoldsTheNextItemDeactivateStopsAndLoopRepeats()
        {
            var log = new List<string>();
            var trigger = Sequence(false, false, Item(0.1f, log, "a"));
            // Paused before it is triggered, the sequence holds its 0.1 s item for half a second.
            // Unpausing lets it fire within two frames.
            trigger.Pause(true);
            trigger.Trigger();
            EngineLoop.RunSeconds(0.5f);
            Assert.Empty(log);
            trigger.Pause(false);
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { "a" }, log);

            log.Clear();
            // Deactivating straight after Trigger must cancel the pending item.
            trigger.Trigger();
            trigger.Deactivate();
            EngineLoop.RunSeconds(0.5f);
            Assert.Empty(log);

            // Looped with a 0.2 s item, the sequence fires at 0.2, 0.4 and 0.6 s, three times
            // within 0.7 s. Deactivate then stops further repeats.
            var looped = Sequence(true, true, Item(0.2f, log, "x"));
            EngineLoop.RunSeconds(0.7f);
            Assert.Equal(3, log.Count);
            looped.Deactivate();
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(3, log.Count);
        }

        [Fact]
        public void CollisionTriggerFiresOnlyForTheMaskedLayerAndTracksOccupancy()
        {
            var zone = Zone();
            // 1 << 8 is the mask 256, which admits layer 8 only, so the body on layer 9 is
            // ignored.
            zone.approveLayers = 1 << 8;
            var log = new List<string>();
            zone.onTriggerEnter.AddListener(c => log.Add("enter " + c.name));
            zone.onTriggerExit.AddListener(c => log.Add("exit " + c.name));
            zone.onBeginBeingOccupied.AddListener(c => log.Add("begin " + c.name));
            zone.onStopBeingOccupied.AddListener(c => log.Add("stop " + c.name));
            // Bodies start well outside the 2 × 2 zone, and two frames settle them before any
            // move.
            var player = Body("player", 8, new Vector2(10, 0));
            var other = Body("other", 9, new Vector2(-10, 0));
            var second = Body("second", 8, new Vector2(20, 0));
            EngineLoop.RunFrames(2);

            MoveTo(other, Vector2.zero);
            Assert.Empty(log);

            // The first approved body fires begin-occupied before its enter. The second only
            // enters, because the zone is already occupied.
            MoveTo(player, Vector2.zero);
            MoveTo(second, Vector2.zero);
            Assert.Equal(new[] { "begin player", "enter player", "enter second" }, log);
            Assert.True(zone.occupied);

            log.Clear();
            // The first body to leave only exits. The last one fires stop-occupied before its
            // exit, and the zone then reports unoccupied.
            MoveTo(player, new Vector2(10, 0));
            MoveTo(second, new Vector2(20, 0));
            Assert.Equal(new[] { "exit player", "stop second", "exit second" }, log);
            Assert.False(zone.occupied);
        }

        [Fact]
        public void CollisionTriggerFiltersByTagAndColliderAndCanDisableItselfOnEnter()
        {
            var zone = Zone();
            // Only the tagged body passes. The untagged body fails the tag filter, and the wrong
            // body has the tag but its collider is not in approveColliders.
            zone.approveTags = new[] { "Player" };
            var count = 0;
            zone.onTriggerEnter.AddListener(c => count++);
            var untagged = Body("untagged", 0, new Vector2(10, 0));
            var tagged = Body("tagged", 0, new Vector2(-10, 0));
            tagged.gameObject.tag = "Player";
            var wrongCollider = Body("wrong", 0, new Vector2(20, 0));
            wrongCollider.gameObject.tag = "Player";
            zone.approveColliders = new Collider2D[] { tagged.GetComponent<Collider2D>() };
            // disableTriggerOnEnter turns the zone off at the first approved enter. The later exit
            // therefore goes unseen, and occupied stays true.
            zone.disableTriggerOnEnter = true;
            EngineLoop.RunFrames(2);

            MoveTo(untagged, Vector2.zero);
            MoveTo(wrongCollider, Vector2.zero);
            Assert.Equal(0, count);

            MoveTo(tagged, Vector2.zero);
            Assert.Equal(1, count);
            Assert.False(zone.enabled);
            MoveTo(tagged, new Vector2(-10, 0));
            Assert.True(zone.occupied);
        }

        [Fact]
        public void TeleportTriggerMovesATeleportableBodyToTheTarget()
        {
            var target = new GameObject("Target").transform;
            target.position = new Vector3(30, 5, 0);
            var portal = new GameObject("Portal");
            portal.SetActive(false);
            portal.AddComponent<BoxCollider2D>().isTrigger = true;
            portal.AddComponent<TeleportTrigger>().teleportTarget = target;
            portal.SetActive(true);
            var box = Body("box", 0, new Vector2(-10, 0));
            // Only the body carrying a CorePlatform must be teleported; the plain body must stay
            // at the origin inside the portal.
            box.gameObject.AddComponent<CorePlatform>();
            var plain = Body("plain", 0, new Vector2(-20, 0));
            EngineLoop.RunFrames(2);

            MoveTo(box, Vector2.zero);
            MoveTo(plain, Vector2.zero);

            // Both the transform and the rigidbody must end up at the target.
            Assert.Equal(new Vector3(30, 5, 0), box.transform.position);
            Assert.Equal(new Vector2(30, 5), box.position);
            Assert.Equal(Vector3.zero, plain.transform.position);
        }

        [Fact]
        public void SpawnerPlacesOneCopyOnAwakeAndMoreOnItsTimer()
        {
            var spawner = T2.Spawner(false, 0.5f);

            // Right after creation the spawner must hold one active child named "Enemy" at (4, 2,
            // 0) that refers back to it, with its prefab object inactive. After 1.1 s it must hold
            // three children.
            Assert.Equal(1, spawner.transform.childCount);
            var first = spawner.transform.GetChild(0);
            Assert.True(first.gameObject.activeSelf);
            Assert.Equal(new Vector3(4, 2, 0), first.position);
            Assert.Equal("Enemy", first.name);
            Assert.Equal(spawner, first.GetComponent<Spawnable>().spawner);
            Assert.False(spawner.prefabObject.gameObject.activeSelf);

            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(3, spawner.transform.childCount);
        }

        [Fact]
        public void PooledSpawnerReusesCopiesAndDestroyReturnsThemToThePool()
        {
            var log = new List<string>();
            var spawner = T2.Spawner(true, 0);
            // This spawner starts with two inactive Spawnable copies, and each gets listeners that
            // log its spawn and destroy events.
            var pooled = spawner.GetComponentsInChildren<Spawnable>(true);
            Assert.Equal(2, pooled.Length);
            Assert.All(pooled, p => Assert.False(p.gameObject.activeSelf));
            foreach (var p in pooled)
            {
                p.onSpawn.AddListener(() => log.Add("spawn"));
                p.onDestroy.AddListener(() => log.Add("destroy"));
            }

            // Spawn must activate one copy at (4, 2, 0) and fire only its onSpawn.
            spawner.Spawn();
            var spawned = spawner.GetComponentInChildren<Spawnable>();
            Assert.Equal(new Vector3(4, 2, 0), spawned.transform.position);
            Assert.Equal(new[] { "spawn" }, log);

            // Destroy must deactivate the copy and fire onDestroy. Unity's == still sees a live
            // object one frame later, so the copy was not destroyed.
            spawned.Destroy();
            EngineLoop.RunFrames(1);
            Assert.False(spawned == null);
            Assert.False(spawned.gameObject.activeSelf);
            Assert.Equal(new[] { "spawn", "destroy" }, log);

            // Three more spawns must leave three children, one more than the two pooled copies.
            spawner.Spawn();
            spawner.Spawn();
            spawner.Spawn();
            Assert.Equal(3, spawner.transform.childCount);
        }

        [Fact]
        public void CounterFiresOnceAtItsLimitUntilReset()
        {
            var counter = new GameObject("Counter").AddComponent<Counter>();
            counter.counterLimit = 2;
            var fired = 0;
            counter.onComplete.AddListener(() => fired++);

            // Only the second Increment fires at the limit of 2, so the opening Decrement leaves
            // no deficit to make up.
            counter.Decrement();
            counter.Increment();
            Assert.Equal(0, fired);
            counter.Increment();
            Assert.Equal(1, fired);
            // Once the counter has fired, coming back to the limit or setting the count past it
            // fires nothing more.
            counter.Decrement();
            counter.Increment();
            counter.SetCounter(5);
            Assert.Equal(1, fired);

            // Reset re-arms the counter, so setting the count to the limit fires a second time.
            counter.Reset();
            counter.SetCounter(2);
            Assert.Equal(2, fired);
        }

        [Fact]
        public void DisableOnGameTypeSwitchesObjectsOnlyForItsGameType()
        {
            foreach (var type in new[] { Melderel.SceneManager.GameType.CHALLENGE, Melderel.SceneManager.GameType.STANDARD })
            {
                // The same setup runs under each game type, with the switch built inactive so it
                // acts on gameType when activated.
                Melderel.SceneManager.gameType = type;
                var on = new GameObject("on");
                on.SetActive(false);
                var off = new GameObject("off");
                var go = new GameObject("Switch");
                go.SetActive(false);
                var d = go.AddComponent<DisableOnGameType>();
                d.gameType = Melderel.SceneManager.GameType.CHALLENGE;
                // The null entry in enableGO checks that an empty slot is passed over.
                d.enableGO = new[] { null, on };
                d.disableGO = new[] { off };
                var activated = false;
                d.OnActivate.AddListener(() => activated = true);
                go.SetActive(true);

                // Under CHALLENGE, on is activated, off is deactivated and OnActivate fires. Under
                // STANDARD, none of that happens.
                var match = type == Melderel.SceneManager.GameType.CHALLENGE;
                Assert.Equal(match, on.activeSelf);
                Assert.Equal(!match, off.activeSelf);
                Assert.Equal(match, activated);
            }
        }

        [Fact]
        public void ReparentTriggerMovesTheRigidbodyRootOfACollider()
        {
            var parent = new GameObject("Parent").transform;
            // The part collider sits on a child of the body, while the loose collider has no
            // rigidbody above it.
            var body = Body("body", 0, Vector2.zero);
            var part = new GameObject("part");
            part.transform.SetParent(body.transform);
            var partCollider = part.AddComponent<CircleCollider2D>();
            var loose = new GameObject("loose").AddComponent<CircleCollider2D>();
            var reparent = new GameObject("Reparent").AddComponent<ReparentTrigger>();
            reparent.parent = parent;

            // For a collider under a rigidbody, the rigidbody's object is moved and the child
            // stays under the body. A collider without one moves its own object.
            reparent.Reparent(partCollider);
            reparent.Reparent(loose);

            Assert.Equal(parent, body.transform.parent);
            Assert.Equal(body.transform, part.transform.parent);
            Assert.Equal(parent, loose.transform.parent);
        }
    }
}
