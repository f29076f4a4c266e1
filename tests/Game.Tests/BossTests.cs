using System.Collections.Generic;
using SVGImporter;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J59: the factory boss in a loaded level with the MainCharacter prefab.
    public class BossTests : GameTest
    {
        readonly List<string> log = new List<string>();

        // Boss at x 10 with a hand at (10, 4), three health pips, one electric rope, a camera shake,
        // an electric sequence and a KillCharacter; its events are logged.
        FactoryBoss Boss()
        {
            var go = new GameObject("Factory Boss");
            go.SetActive(false);
            go.transform.position = new Vector3(10, 0, 0);
            var boss = go.AddComponent<FactoryBoss>();
            boss.hand = LevelScene.Child(go.transform, "Hand", new Vector3(10, 4, 0)).transform;
            boss.handAnimator = boss.hand.gameObject.AddComponent<Animator>();
            boss.healthBarlives = new List<VrSVGRenderer>();
            for (int i = 0; i < 3; i++)
                boss.healthBarlives.Add(LevelScene.Child(go.transform, "Life " + i, Vector3.zero).AddComponent<VrSVGRenderer>());
            boss.electricRopes = new List<GameObject> { LevelScene.Child(go.transform, "Rope", Vector3.zero) };
            boss.cameraShakeTrigger = go.AddComponent<CameraShakeTrigger>();
            boss.electricEventTrigger = go.AddComponent<EventsTrigger>();
            boss.electricEventTrigger.events = new List<EventsTriggerItem>();
            go.AddComponent<KillCharacter>();
            boss.onStrike.AddListener(() => log.Add("strike"));
            boss.onHit.AddListener(() => log.Add("hit"));
            boss.onKilled.AddListener(() => log.Add("killed"));
            go.SetActive(true);
            EngineLoop.Step();
            return boss;
        }

        static int LivesShown(FactoryBoss boss)
        {
            return boss.healthBarlives.FindAll(l => l.gameObject.activeSelf).Count;
        }

        [Fact]
        public void ActiveBossTracksThePlayerStrikesEveryFiveSecondsAndDiesOnTheThirdHit()
        {
            LevelScene.Load();
            var boss = Boss();
            Assert.False(boss.activated);

            boss.Activate();
            EngineLoop.RunSeconds(3);
            // The hand drifts over the player (x 0) and keeps its height.
            Assert.InRange(boss.hand.position.x, -0.1f, 0.5f);
            Assert.Equal(4f, boss.hand.position.y, 3);
            Assert.Empty(log);

            EngineLoop.RunSeconds(2.2f);
            Assert.Equal(new[] { "strike" }, log);
            Assert.True(boss.handAnimator.GetBool("Strike"));
            Assert.True(boss.electricEventTrigger.isPaused);
            EngineLoop.RunSeconds(2.6f);
            Assert.False(boss.electricEventTrigger.isPaused);

            log.Clear();
            boss.Hit(null);
            Assert.Equal(2, LivesShown(boss));
            boss.Hit(null);
            boss.Hit(null);
            Assert.Equal(0, LivesShown(boss));
            Assert.Equal(new[] { "hit", "hit", "killed", "hit" }, log);
            Assert.False(boss.activated);

            // A dead boss stays down.
            boss.Activate();
            Assert.False(boss.activated);
        }

        [Fact]
        public void BossHitKillsThePlayerUnlessTheBossDiesInTheSameFrame()
        {
            var scene = LevelScene.Load();
            var boss = Boss();
            boss.Activate();
            var player = scene.player;

            // Hit by the boss: one death, and the player is respawned at the checkpoint.
            player.Teleport(new Vector3(5, 0, 0));
            boss.MelderelHit();
            EngineLoop.RunSeconds(4);
            Assert.Equal(1, SaveManager.data.stats.deaths);
            Assert.InRange(player.position.x, -0.1f, 0.1f);

            // The last life lost in the same frame spares the player.
            boss.Hit(null);
            boss.Hit(null);
            boss.MelderelHit();
            boss.Hit(null);
            EngineLoop.RunSeconds(4);
            Assert.Equal(1, SaveManager.data.stats.deaths);
            Assert.Contains("killed", log);
        }
    }
}
