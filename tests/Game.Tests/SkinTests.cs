/*
 * Tests for selecting the character skin from the SKINS page, from a skin collectible, and when a
 * character spawns. Results are checked in SaveManager's selected skin, in the items' selection
 * and lock images, in the texture on the renderer's shared material, and in the skeleton the
 * controller swaps in under the renderer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // J17: selecting or changing the character skin (SkinManager/SkinItem on the SKINS page, SkinTrigger, CALDAZARenderer).
    public class SkinTests : GameTest
    {
        // The ocean level's skin as GameAsset lists it.
        static SkinAsset Ocean { get { return GameAsset.Instance.levels[1].skins[0]; } }

        /// <summary>
        /// Every test compares this texture with one loaded from Resources.
        /// </summary>
        static Texture Worn(CALDAZACharacterController c)
        {
            return c.caldazaRenderer.sharedMaterial.mainTexture;
        }

        static SkinItem[] OpenSkins()
        {
            // Inactive items are included, and sorting by sibling index makes array positions
            // follow the on-screen order.
            return Flow.Open<SkinManager>(CanvasSwitcher.SKINS).content.GetComponentsInChildren<SkinItem>(true).OrderBy(i => i.transform.GetSiblingIndex()).ToArray();
        }

        [Fact]
        public void ClickingAnOwnedSkinSelectsItAndTheCharacterWearsIt()
        {
            var c = Hero.Spawn();
            // The default skeleton is kept so the test can check later that it was destroyed.
            var defaultSkeleton = c.caldazaAnimationController.skeletonAnimator;
            // Owning the ocean skin unlocks the third item, while the second stays locked.
            SaveManager.SaveSkin(Ocean);
            var items = OpenSkins();

            // The default skin comes first, the ocean skin third, and the first unique skin last.
            Assert.Same(GameAsset.Instance.defaultSkin, items[0].skin);
            Assert.Same(Ocean, items[2].skin);
            Assert.Same(GameAsset.Instance.uniqueSkins[0], items[items.Length - 1].skin);
            Assert.True(items[0].selection.enabled);
            Assert.False(items[2].lockImage.enabled);
            Assert.True(items[1].lockImage.enabled);

            PointerSimulator.Click(items[2].gameObject);
            // One step lets the click's selection and the skin swap be applied.
            EngineLoop.Step();

            Assert.Equal(Ocean.guid, SaveManager.selectedSkin);
            Assert.True(items[2].selection.enabled);
            Assert.False(items[0].selection.enabled);
            Assert.Same(Resources.Load<Texture>("Skins/Textures/Skin Ocean"), Worn(c));
            // Unity's == treats destroyed objects as null, so the old skeleton was destroyed. The
            // new skeleton is named after the skin, parented to the renderer, and supplies the
            // controller's animator.
            Assert.True(defaultSkeleton == null);
            var skeleton = c.caldazaAnimationController.skeletonAnimator;
            Assert.StartsWith("Skeleton Skin Ocean", skeleton.gameObject.name);
            Assert.Same(c.caldazaRenderer.transform, skeleton.transform.parent);
            Assert.Same(skeleton.GetComponent<Animator>(), c.caldazaAnimationController.animator);

            // A locked skin ignores the click.
            PointerSimulator.Click(items[1].gameObject);
            EngineLoop.Step();
            Assert.Equal(Ocean.guid, SaveManager.selectedSkin);
        }

        [Fact]
        public void SkinCollectibleSelectsAndSwapsAtOnceOtherCollectiblesDoNot()
        {
            var c = Hero.Spawn();
            var pickup = new GameObject("Bone");
            // The GameObject stays inactive until the asset is set, so both components find it
            // when they are activated.
            pickup.SetActive(false);
            var collectible = pickup.AddComponent<Collectible>();
            collectible.collectibleAsset = Resources.Load<BoneAsset>("Levels/002_ocean/Bone 1");
            var trigger = pickup.AddComponent<SkinTrigger>();
            pickup.SetActive(true);

            // A bone asset is not a skin, so nothing is selected and the default texture stays.
            trigger.TriggerSkinCollectible();
            Assert.True(string.IsNullOrEmpty(SaveManager.selectedSkin));
            Assert.Same(Resources.Load<Texture>("Skins/Textures/Default"), Worn(c));

            collectible.collectibleAsset = Ocean;
            // A skin asset selects the skin and swaps the texture within the call, with no engine
            // step.
            trigger.TriggerSkinCollectible();
            Assert.Equal(Ocean.guid, SaveManager.selectedSkin);
            Assert.Same(Resources.Load<Texture>("Skins/Textures/Skin Ocean"), Worn(c));
        }

        [Fact]
        public void ANewCharacterWearsTheSavedSkinAndDestroyingItRestoresTheSharedTexture()
        {
            // The skin is selected before spawning, so the character applies it when it is
            // created.
            SaveManager.SelectSkin(Ocean);
            var c = Hero.Spawn();
            var material = c.caldazaRenderer.sharedMaterial;
            Assert.Same(Resources.Load<Texture>("Skins/Textures/Skin Ocean"), material.mainTexture);

            Object.Destroy(c.gameObject);
            // The texture was set on the shared material, so destroying the character puts Default
            // back on that material. The step lets the destroy complete.
            EngineLoop.Step();
            Assert.Same(Resources.Load<Texture>("Skins/Textures/Default"), material.mainTexture);
        }
    }
}
