/*
 * Drives cloud crafting through simulated pointer input. Dragging a cloud onto a matching one
 * merges them by recipe, merged and pinch-split clouds keep following the fingers, and a double
 * tap or right click splits a cloud into its recipe parts. Crafting.Merge is also called directly
 * to check that it accepts only listed pairs, in either order. Cloud builds a cloud GameObject by
 * hand, Asset and Recipe build the ScriptableObjects, and Workshop joins them into one Crafting
 * with the single small-plus-small-gives-big recipe. Add then parents new clouds under that
 * Crafting and registers them, so each test calls LevelScene.Load, then Workshop, then Add.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class CraftingTests : GameTest
    {
        static CraftingAsset Asset(string name, GameObject prefab)
        {
            var a = ScriptableObject.CreateInstance<CraftingAsset>();
            a.name = name;
            T2.Set(a, "_prefab", prefab);
            return a;
        }

        /// <summary>
        /// One recipe: first plus second gives product. CraftingMergesOnlyByRecipeInEitherOrder
        /// shows a pair matches whichever cloud comes first.
        /// </summary>
        static CraftingPairAsset Recipe(CraftingAsset first, CraftingAsset second, CraftingAsset product)
        {
            var r = ScriptableObject.CreateInstance<CraftingPairAsset>();
            T2.Set(r, "_firstElement", first);
            T2.Set(r, "_secondElement", second);
            T2.Set(r, "_product", product);
            return r;
        }

        // A cloud as its prefab has it: body, touch box, trigger circle, one-way platform, and the
        // controller's pointer handlers wired through an EventTrigger.
        static CloudController Cloud(string name, Vector2 at, Transform parent)
        {
            var go = new GameObject(name);
            // Kept inactive while components are added; the caller activates it once craftingAsset
            // is set, so the controller starts with its platform, trigger and asset in place.
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            go.transform.position = at;
            // Kinematic, so the physics engine does not pull the cloud down with gravity.
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            var trigger = go.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 0.5f;
            var cloud = go.AddComponent<CloudController>();
            cloud.platform = go.AddComponent<OneWayPlatform>();
            cloud.triggerCollider = trigger;
            // The EventTrigger routes PointerDown and PointerUp to the controller's handlers,
            // which is the path PointerSimulator's events take into the cloud.
            var events = go.AddComponent<EventTrigger>();
            var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            down.callback.AddListener(cloud.OnPointerDown);
            var up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
            up.callback.AddListener(cloud.OnPointerUp);
            events.triggers.Add(down);
            events.triggers.Add(up);
            return cloud;
        }

        Crafting crafting;
        CraftingAsset small, big;

        // Two small clouds make a big one. Templates stand far off, as prefabs would.
        void Workshop()
        {
            var smallTemplate = Cloud("SmallTemplate", new Vector2(500, 500), null);
            var bigTemplate = Cloud("BigTemplate", new Vector2(600, 500), null);
            small = Asset("small", smallTemplate.gameObject);
            big = Asset("big", bigTemplate.gameObject);
            // Each template points at its own asset, and Unity's Instantiate copies serialized
            // fields, so a clone made from a template carries the right craftingAsset.
            smallTemplate.craftingAsset = small;
            bigTemplate.craftingAsset = big;
            smallTemplate.gameObject.SetActive(true);
            bigTemplate.gameObject.SetActive(true);

            var go = new GameObject("Crafting");
            crafting = go.AddComponent<Crafting>();
            // The only recipe: small with small gives big. It is also the recipe a big cloud
            // splits by.
            crafting.craftingPairs = new[] { Recipe(small, small, big) };
        }

        CloudController Add(string name, Vector2 at, CraftingAsset asset)
        {
            // Parented under the Crafting object and activated before crafting.Add registers it in
            // craftables.
            var c = Cloud(name, at, crafting.transform);
            c.craftingAsset = asset;
            c.gameObject.SetActive(true);
            crafting.Add(c);
            return c;
        }

        // J49
        [Fact]
        public void DraggedCloudFollowsFingerAndMergesWithCloudItTouches()
        {
            LevelScene.Load();
            Workshop();
            var a = Add("A", new Vector2(-3, 3), small);
            var b = Add("B", new Vector2(3, 3), small);
            var merged = new List<ICraftable>();
            crafting.onMerge.AddListener(c => merged.Add(c));

            // The finger goes down on A at (-3, 3) and moves to (-1, 3). After a second, A is
            // within 0.2 of x -1, still far from B at x 3, so nothing merges.
            PointerSimulator.PointerDown(a.gameObject, T2.Screen(new Vector2(-3, 3)));
            PointerSimulator.PointerMove(a.gameObject, T2.Screen(new Vector2(-1, 3)));
            EngineLoop.RunSeconds(1f);
            Assert.InRange(a.transform.position.x, -1.2f, -0.8f);
            Assert.Empty(merged);

            // Dragging on to B's position makes the clouds touch. On release, and two frames
            // later, both originals are destroyed, craftables holds only the product, and the
            // product sits between x 1 and 3 at height 3.
            PointerSimulator.PointerMove(a.gameObject, T2.Screen(new Vector2(3, 3)));
            EngineLoop.RunSeconds(1f);
            PointerSimulator.PointerUp(a.gameObject, T2.Screen(new Vector2(3, 3)));
            EngineLoop.RunFrames(2);

            Assert.Single(merged);
            // onMerge hands over an ICraftable; the cast holds because the product is cloned from
            // the big cloud template.
            var product = (CloudController)merged[0];
            Assert.Equal(big, product.craftingAsset);
            Assert.True(a == null && b == null);
            Assert.Single(crafting.craftables);
            Assert.InRange(product.transform.position.x, 1f, 3f);
            Assert.Equal(3f, product.transform.position.y, 1);
        }

        // The merged cloud and the halves of a pinch take over the dragging fingers.
        [Fact]
        public void MergedAndPinchSplitCloudsFollowTheFingersThatDragThem()
        {
            LevelScene.Load();
            Workshop();
            var a = Add("A", new Vector2(-3, 3), small);
            Add("B", new Vector2(3, 3), small);
            CloudController product = null;
            crafting.onMerge.AddListener(c => product = (CloudController)c);
            PointerSimulator.PointerDown(a.gameObject, T2.Screen(new Vector2(-3, 3)));
            PointerSimulator.PointerMove(a.gameObject, T2.Screen(new Vector2(3, 3)));
            EngineLoop.RunSeconds(1f);
            // The move is sent to the product, not to A: the merged cloud has taken over the
            // finger that was dragging A, and follows it back to x -1.
            PointerSimulator.PointerMove(product.gameObject, T2.Screen(new Vector2(-1, 3)));
            EngineLoop.RunSeconds(1f);
            Assert.InRange(product.transform.position.x, -1.2f, -0.8f);
            PointerSimulator.PointerUp(product.gameObject, T2.Screen(new Vector2(-1, 3)));

            var halves = new List<ICraftable>();
            crafting.onSplit.AddListener((x, y) => { halves.Add(x); halves.Add(y); });
            var pinched = Add("Big", new Vector2(3, 3), big);
            // Pointers 0 and 1 go down 0.2 either side of the big cloud's centre at x 3, then pull
            // apart to x 1 and x 5. The cloud splits, and each half follows its own finger to
            // within 0.2.
            PointerSimulator.PointerDown(pinched.gameObject, T2.Screen(new Vector2(2.8f, 3)), 0);
            PointerSimulator.PointerDown(pinched.gameObject, T2.Screen(new Vector2(3.2f, 3)), 1);
            PointerSimulator.PointerMove(pinched.gameObject, T2.Screen(new Vector2(1, 3)), 0);
            PointerSimulator.PointerMove(pinched.gameObject, T2.Screen(new Vector2(5, 3)), 1);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(2, halves.Count);
            Assert.InRange(halves[0].transform.position.x, 0.8f, 1.2f);
            Assert.InRange(halves[1].transform.position.x, 4.8f, 5.2f);
        }

        [Fact]
        public void CloudSplitsOnDoubleTapOrRightClickIntoItsRecipeParts()
        {
            LevelScene.Load();
            Workshop();
            var cloud = Add("Big", new Vector2(0, 3), big);
            var splits = new List<ICraftable>();
            crafting.onSplit.AddListener((x, y) => { splits.Add(x); splits.Add(y); });

            PointerSimulator.Click(cloud.gameObject);
            Assert.Empty(splits);
            EngineLoop.RunSeconds(0.5f);
            // A second tap after 0.3 s is a new first tap.
            PointerSimulator.Click(cloud.gameObject);
            Assert.Empty(splits);
            // This click falls within 0.3 s of the one before it, so the pair counts as a double
            // tap. Two frames later the big cloud is gone and two small halves sit at x -0.5 and
            // 0.5, half a unit either side of its centre at 0.
            PointerSimulator.Click(cloud.gameObject);
            EngineLoop.RunFrames(2);

            Assert.Equal(2, splits.Count);
            Assert.True(cloud == null);
            Assert.Equal(small, splits[0].craftingAsset);
            Assert.Equal(-0.5f, splits[0].transform.position.x, 2);
            Assert.Equal(0.5f, splits[1].transform.position.x, 2);

            // A right click (pointer -2) splits at once; a small cloud has no recipe to split by.
            var other = Add("Big2", new Vector2(-4, 3), big);
            PointerSimulator.Click(other.gameObject, -2);
            EngineLoop.RunFrames(2);
            Assert.Equal(4, splits.Count);
            // splits[0] is one of the small halves, so the right click adds nothing and the count
            // stays 4.
            PointerSimulator.Click(((CloudController)splits[0]).gameObject, -2);
            EngineLoop.RunFrames(2);
            Assert.Equal(4, splits.Count);
        }

        [Fact]
        public void CraftingMergesOnlyByRecipeInEitherOrder()
        {
            LevelScene.Load();
            Workshop();
            // An asset with no prefab, used only as a recipe ingredient. Merge is called directly
            // here, with no pointer input.
            var odd = Asset("odd", null);
            var a = Add("A", new Vector2(-2, 3), small);
            var b = Add("B", new Vector2(2, 3), odd);

            // No recipe pairs small with odd, so Merge returns null and leaves both clouds active
            // and registered.
            Assert.Null(crafting.Merge(a, b));
            Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);
            Assert.Equal(2, crafting.craftables.Count);

            // The recipe lists odd first while Merge gets small first, so a match shows the order
            // does not matter. The product belongs to this Crafting and sits at the midpoint of
            // (-2, 3) and (2, 3), which is (0, 3, 0).
            crafting.craftingPairs = new[] { Recipe(odd, small, big) };
            var product = crafting.Merge(a, b);
            Assert.NotNull(product);
            Assert.Equal(big, product.craftingAsset);
            Assert.Equal(crafting, product.crafting);
            Assert.Equal(new Vector3(0, 3, 0), product.transform.position);
        }
    }
}
