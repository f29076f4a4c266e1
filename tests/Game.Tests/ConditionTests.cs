/*
 * Exercises ConditionChecker and its Condition children in several setups: unordered completion,
 * ordered completion with progress and reset, conditions with no checker, a disabled checker and
 * the minCompleteTime cooldown. It also covers the PrincessInBed and ElectricBird listeners, and
 * PuzzleRestart recloning a template on respawn. Checker builds each rig, and every event writes a
 * line to a shared log list, so the tests assert the exact order in which events fire. The
 * expected orders show that the checker's done or progress line comes before the line of the
 * condition that caused it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J39: multi-condition puzzle logic and puzzle reset on respawn.
    public class ConditionTests : GameTest
    {
        /// <summary>
        /// Builds the checker object inactive, adds the child conditions first and the
        /// ConditionChecker after them, and activates last. Unity delays Awake and OnEnable of
        /// components on an inactive object, so the checker starts with all count children already
        /// in place. The checker logs done, reset, and progress to two decimals in invariant
        /// culture, so 1 of 3 logs progress 0.33.
        /// </summary>
        static ConditionChecker Checker(bool ordered, int count, List<string> log, out Condition[] conditions)
        {
            var go = new GameObject("Checker");
            go.SetActive(false);
            conditions = new Condition[count];
            for (int i = 0; i < count; i++)
            {
                var child = new GameObject("c" + i);
                child.transform.SetParent(go.transform);
                conditions[i] = child.AddComponent<Condition>();
                // A fresh copy of the name on each pass, so each listener logs its own condition
                // instead of all sharing the loop variable.
                string n = "c" + i;
                conditions[i].onComplete.AddListener(() => log.Add(n + " complete"));
                conditions[i].onBlocked.AddListener(() => log.Add(n + " blocked"));
                conditions[i].onUncomplete.AddListener(() => log.Add(n + " uncomplete"));
            }
            var checker = go.AddComponent<ConditionChecker>();
            checker.orderDependent = ordered;
            checker.onComplete.AddListener(() => log.Add("done"));
            checker.onOrderProgress.AddListener(p => log.Add("progress " + p.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)));
            checker.onOrderReset.AddListener(() => log.Add("reset"));
            go.SetActive(true);
            return checker;
        }

        [Fact]
        public void CheckerFiresOnCompleteOnlyWhenAllConditionsAreComplete()
        {
            var log = new List<string>();
            Checker(false, 3, log, out var c);

            c[2].Complete();
            c[0].Complete();
            Assert.DoesNotContain("done", log);
            // The third completion finishes the set, and done is logged before c1's own complete
            // line.
            c[1].Complete();

            Assert.Equal(new[] { "c2 complete", "c0 complete", "done", "c1 complete" }, log);
        }

        [Fact]
        public void OrderedCheckerReportsProgressAndResetsOnAWrongStep()
        {
            var log = new List<string>();
            Checker(true, 3, log, out var c);

            c[0].Complete();
            Assert.Equal(new[] { "progress 0.33", "c0 complete" }, log);

            log.Clear();
            // Out of turn, c2 is blocked, the already completed c0 is undone, and the checker
            // resets, in that order.
            c[2].Complete();
            Assert.Equal(new[] { "c2 blocked", "c0 uncomplete", "reset" }, log);
            Assert.False(c[0].completed);

            log.Clear();
            // Progress is completed steps over count: 1/3 prints 0.33 and 2/3 prints 0.67. The
            // last step logs done instead of progress.
            c[0].Complete();
            c[1].Complete();
            c[2].Complete();
            Assert.Equal(new[] { "progress 0.33", "c0 complete", "progress 0.67", "c1 complete", "done", "c2 complete" }, log);
        }

        [Fact]
        public void ConditionRulesWithoutCheckerCooldownToggleAndDisabledChecker()
        {
            var log = new List<string>();
            var checker = Checker(false, 1, log, out var c);
            // A Condition with no ConditionChecker completes on its own.
            var free = new GameObject("free").AddComponent<Condition>();
            free.Complete();
            Assert.True(free.completed);

            var toggle = new GameObject("toggle").AddComponent<ConditionToggle>();
            toggle.condition = c[0];
            // With the checker disabled, the toggle still flips the condition both ways and logs
            // it, but no done line appears.
            checker.enabled = false;
            toggle.Toggle();
            Assert.True(c[0].completed);
            Assert.Equal(new[] { "c0 complete" }, log);
            toggle.Toggle();
            Assert.False(c[0].completed);

            checker.enabled = true;
            // minCompleteTime is 1 s. After the 1.1 s wait, the first Complete goes through (with
            // done, since the checker is enabled again) and the Uncomplete follows. The second
            // Complete inside the second is dropped, so the log ends with c0 uncomplete.
            c[0].minCompleteTime = 1f;
            log.Clear();
            EngineLoop.RunSeconds(1.1f);
            c[0].Complete();
            c[0].Uncomplete();
            c[0].Complete();
            Assert.Equal(new[] { "done", "c0 complete", "c0 uncomplete" }, log);
            // Another 1.1 s puts the last completion past minCompleteTime, so the next Complete is
            // logged again.
            EngineLoop.RunSeconds(1.1f);
            c[0].Complete();
            Assert.Equal("c0 complete", log[log.Count - 1]);

            // RemoveCondition detaches the condition, which clears its conditionChecker link.
            checker.RemoveCondition(c[0]);
            Assert.Null(c[0].conditionChecker);
        }

        [Fact]
        public void OrderedProgressDrivesThePrincessStepsAndAResetClearsThem()
        {
            var log = new List<string>();
            var checker = Checker(true, 5, log, out var c);
            var animator = new GameObject("Princess").AddComponent<Animator>();
            var princess = new GameObject("Bed").AddComponent<PrincessInBed>();
            princess.princess = animator;
            checker.onOrderProgress.AddListener(princess.Progress);
            checker.onOrderReset.AddListener(princess.Reset);

            // Progress 1/5 and 2/5 set step1 and step2 on the animator while reset stays false.
            c[0].Complete();
            c[1].Complete();
            Assert.True(animator.GetBool("step1"));
            Assert.True(animator.GetBool("step2"));
            Assert.False(animator.GetBool("reset"));

            // c4 out of turn fires reset: the animator's reset flag is set and both step flags are
            // cleared.
            c[4].Complete();
            Assert.True(animator.GetBool("reset"));
            Assert.False(animator.GetBool("step1"));
            Assert.False(animator.GetBool("step2"));
        }

        [Fact]
        public void ElectricBirdFliesForItsDurationAndFinishesWhenPerched()
        {
            var log = new List<string>();
            Checker(false, 3, log, out var c);
            var bird = new GameObject("Bird").AddComponent<ElectricBird>();
            bird.perchCondition = c[0];
            bird.birdCondition = c[1];
            bird.flyingCondition = c[2];
            bird.flightDuration = 1f;
            var landed = 0;
            bird.onDeactivateFlying.AddListener(() => landed++);

            // ActivateFlying completes flyingCondition. With nothing perched, after flightDuration
            // (1 s) it is uncompleted and onDeactivateFlying fires once.
            bird.ActivateFlying();
            Assert.True(c[2].completed);
            EngineLoop.RunSeconds(1.1f);
            Assert.False(c[2].completed);
            Assert.Equal(1, landed);

            bird.ActivateFlying();
            // Completing the perch during the second flight keeps the bird and flying conditions
            // complete past the duration, so landed stays 1. With all three complete, the checker
            // logs done.
            c[0].Complete();
            EngineLoop.RunSeconds(1.1f);
            Assert.True(c[1].completed);
            Assert.True(c[2].completed);
            Assert.Equal(1, landed);
            Assert.Contains("done", log);
        }

        [Fact]
        public void PuzzleRestartReclonesTheTemplateOnRespawnAtItsCheckpoint()
        {
            var level = Resources.Load<LevelAsset>("Levels/001_tutorial");
            var asset = level.checkpoints[0];
            var cpGo = new GameObject("Checkpoint");
            // The Checkpoint is kept inactive until checkpointAsset is set, and the level scene
            // object is activated before the PuzzleRestart exists.
            cpGo.SetActive(false);
            var checkpoint = cpGo.AddComponent<Checkpoint>();
            checkpoint.checkpointAsset = asset;
            cpGo.SetActive(true);
            Scenes.Level(level).SetActive(true);

            var root = new GameObject("Puzzle root");
            var template = new GameObject("Puzzle");
            template.transform.SetParent(root.transform);
            template.transform.localPosition = new Vector3(1, 2, 0);
            template.AddComponent<Condition>();
            // Enabled only after its fields are set. On enable, the template is hidden and an
            // active clone at the same local position (1, 2, 0) is added as the root's second
            // child.
            var go = new GameObject("Restart");
            go.SetActive(false);
            var restart = go.AddComponent<PuzzleRestart>();
            restart.checkpointAsset = asset;
            restart.resetTarget = template;
            go.SetActive(true);

            Assert.False(template.activeSelf);
            var first = root.transform.GetChild(1).gameObject;
            Assert.True(first.activeSelf);
            Assert.Equal(new Vector3(1, 2, 0), first.transform.localPosition);
            first.GetComponent<Condition>().Complete();

            // Raises onRespawn by hand. One frame later the completed clone is destroyed and a
            // fresh, not completed clone takes its place as the second child.
            checkpoint.onRespawn.Invoke(checkpoint);
            EngineLoop.RunFrames(1);
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(first == null);
            Assert.Equal(2, root.transform.childCount);
            var second = root.transform.GetChild(1).gameObject;
            Assert.True(second.activeSelf);
            Assert.False(second.GetComponent<Condition>().completed);

            // After Deactivate, a respawn leaves the current clone in place.
            restart.Deactivate();
            checkpoint.onRespawn.Invoke(checkpoint);
            EngineLoop.RunFrames(1);
            Assert.False(second == null);
        }
    }
}
