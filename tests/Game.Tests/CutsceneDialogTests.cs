/*
 * Covers cutscenes and NPC dialogs in a level loaded with the player. Cutscenes come from
 * LevelScene.Cutscene, with one number and one CutsceneType list per checkpoint. They are driven
 * through CutsceneStart, Continue and checkpoint Play, with asserts on player input, the tutorial
 * controls flag, the letterbox mask, the checkpoint counter and the camera. Dialogs are assembled
 * in MakeDialog from a DialogAsset whose bubbles and answers are inactive objects made by Holder
 * and Answer. StartDialog, timed delays, key presses and SelectAnswer then drive them, and their
 * events are logged so the order of answered, completed and failed can be asserted.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J40 cutscenes and J41 NPC dialogs, with the MainCharacter prefab in a loaded level.
    public class CutsceneDialogTests : GameTest
    {
        /// <summary>
        /// The letterbox counts as shown only when the camera has a cinemaMaskController and its
        /// object is active; a missing controller reads as hidden.
        /// </summary>
        static bool Letterbox(LevelScene scene)
        {
            return scene.camera.cinemaMaskController != null && scene.camera.cinemaMaskController.gameObject.activeSelf;
        }

        [Fact]
        public void CutsceneTakesInputAwayWalksThePlayerToItsMarkWaitsAndGivesInputBack()
        {
            var scene = LevelScene.Load();
            var input = scene.player.GetComponent<CALDAZATouchInput>();
            // Two checkpoints. The first walks the player to its mark with MOVE_TO then STOP,
            // ending between x 3 and 3.5; the second waits until Continue.
            var cutscene = LevelScene.Cutscene(new[] { 3f, 3f },
                new[] { CutsceneType.MOVE_TO, CutsceneType.STOP },
                new[] { CutsceneType.WAIT_FOREVER });
            var log = new List<string>();
            cutscene.onStart.AddListener(() => log.Add("start"));
            cutscene.onComplete.AddListener(() => log.Add("complete"));

            // While the cutscene runs, touch input is off and showContols is false. After Continue
            // and a second, both come back, the letterbox hides, and complete is logged after
            // start.
            cutscene.CutsceneStart();
            Assert.True(Cutscene.inCutscene);
            Assert.False(input.moveable);
            Assert.False(TutorialTrigger.showContols);
            EngineLoop.RunSeconds(3);
            Assert.True(Letterbox(scene));
            Assert.InRange(scene.player.position.x, 3f, 3.5f);
            Assert.True(cutscene.waiting);
            Assert.Equal(new[] { "start" }, log);

            cutscene.Continue();
            EngineLoop.RunSeconds(1);
            Assert.False(Cutscene.inCutscene);
            Assert.True(input.moveable);
            Assert.True(TutorialTrigger.showContols);
            Assert.False(Letterbox(scene));
            Assert.Equal(new[] { "start", "complete" }, log);
        }

        [Fact]
        public void CutsceneIgnoresASecondStartWhileRunningAndReplaysFromItsFirstStepAfterwards()
        {
            var scene = LevelScene.Load();
            var cutscene = LevelScene.Cutscene(new[] { 0f, 0f },
                new[] { CutsceneType.JUMP },
                new[] { CutsceneType.WAIT_FOREVER });
            int starts = 0;
            cutscene.onStart.AddListener(() => starts++);

            // A second CutsceneStart while running is ignored: starts stays 1, the counter stays
            // at 1 after the jump step, and checkpoint 0 has been deactivated.
            cutscene.CutsceneStart();
            EngineLoop.RunSeconds(0.2f);
            // The scripted jump ran even though the player's input is off.
            Assert.True(scene.player.position.y > 0.3f);
            cutscene.CutsceneStart();
            Assert.Equal(1, starts);
            Assert.Equal(1, cutscene.checkpointCounter);
            Assert.False(cutscene.checkpoints[0].gameObject.activeSelf);

            // Continue ends the waiting last checkpoint. Once activated is false, a new start
            // counts, sets the counter back to 0 and reactivates checkpoint 0.
            cutscene.Continue();
            EngineLoop.RunSeconds(1.5f);
            Assert.False(cutscene.activated);
            Assert.False(cutscene.checkpoints[1].gameObject.activeSelf);

            cutscene.CutsceneStart();
            Assert.Equal(2, starts);
            Assert.Equal(0, cutscene.checkpointCounter);
            Assert.True(cutscene.checkpoints[0].gameObject.activeSelf);
        }

        [Fact]
        public void ACheckpointPlayedAgainRestartsItsStepsAndStillWaits()
        {
            LevelScene.Load();
            var cutscene = LevelScene.Cutscene(new[] { 0f, 0f },
                new[] { CutsceneType.CUSTOM, CutsceneType.WAIT_FOREVER }, new[] { CutsceneType.WAIT_FOREVER });
            cutscene.CutsceneStart();
            EngineLoop.RunSeconds(0.2f);
            // Playing checkpoint 0 again restarts its steps, so 0.2 s later the counter is still 0
            // and it is waiting again; only Continue moves the counter to 1.
            cutscene.checkpoints[0].Play();
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(0, cutscene.checkpointCounter);
            Assert.True(cutscene.waiting);
            cutscene.Continue();
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(1, cutscene.checkpointCounter);
        }

        [Fact]
        public void CutsceneHandsTheCameraToTheGivenObjectAndBack()
        {
            var scene = LevelScene.Load();
            var cutscene = LevelScene.Cutscene(new[] { 0f }, new[] { CutsceneType.WAIT_FOREVER });
            var sign = LevelScene.Child(null, "Sign", new Vector3(8, 6, 0));
            // Two seconds let the camera travel to the sign at (8, 6). Handing control back to the
            // character returns it to the player at x 0.
            cutscene.CameraControlToObject(sign.transform);
            EngineLoop.RunSeconds(2);
            Assert.Equal(8f, scene.camera.transform.position.x, 1);
            Assert.Equal(6f, scene.camera.transform.position.y, 1);
            cutscene.CameraControlToCharacter();
            EngineLoop.RunSeconds(2);
            Assert.Equal(0f, scene.camera.transform.position.x, 1);
        }

        // An inactive template of a message bubble holder, as a prefab holds it.
        static DialogMessageHolder Holder(string name, bool tappable)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // Only tappable holders get a BoxCollider2D; the wrong-answer holder is built without
            // one.
            if (tappable)
                go.AddComponent<BoxCollider2D>();
            var holder = go.AddComponent<DialogMessageHolder>();
            holder.DialogPrefab = new GameObject(name + " Bubble");
            holder.DialogPrefab.SetActive(false);
            return holder;
        }

        /// <summary>
        /// correct marks the answer that completes the dialog. The trigger's object starts
        /// inactive, so only the question can show it.
        /// </summary>
        static DialogAnswer Answer(string name, bool correct)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return new DialogAnswer { answer = go.AddComponent<DialogAnswerTrigger>(), correct = correct };
        }

        // An NPC at x 3 says one line (for `delay` s), then asks the player a question: answer 0 is
        // right, answer 1 wrong. The dialog's events are logged.
        static Dialog MakeDialog(LevelScene scene, float delay, List<string> log)
        {
            var asset = ScriptableObject.CreateInstance<DialogAsset>();
            // Messages and DialogCharacter entries are matched by these character strings.
            asset.characters = new[] { "npc", "melderel" };
            asset.wrongAnswerHolder = Holder("Wrong", false);
            asset.messages.Add(new DialogMessage { type = DialogMessageType.MESSAGE, character = "npc", delay = delay, messageHolder = Holder("Hello", true) });
            var question = new DialogMessage { type = DialogMessageType.QUESTION, character = "npc", answeringCharacter = "melderel", messageHolder = Holder("Question", true) };
            question.answers.Add(Answer("Yes", true));
            question.answers.Add(Answer("No", false));
            asset.messages.Add(question);

            // The NPC stands at x 3 and also serves as its own arrow anchor; the player's
            // transform does the same for melderel.
            var npc = LevelScene.Child(null, "NPC", new Vector3(3, 0, 0)).transform;
            var go = new GameObject("Dialog");
            go.SetActive(false);
            var dialog = go.AddComponent<Dialog>();
            dialog.dialogAsset = asset;
            dialog.characters = new[]
            {
                new DialogCharacter { character = "npc", transform = npc, arrowTransform = npc },
                new DialogCharacter { character = "melderel", transform = scene.player.transform, arrowTransform = scene.player.transform }
            };
            dialog.onDialogCompleted.AddListener(() => log.Add("completed"));
            dialog.onDialogFailed.AddListener(q => log.Add("failed " + q));
            dialog.onQuestionAnswered.AddListener(q => log.Add("answered " + q));
            // Activated last, once dialogAsset and characters are set.
            go.SetActive(true);
            return dialog;
        }

        static GameObject Shown(Dialog dialog, int message)
        {
            // Reads the holder from the dialog's own message list, dialog.dialog, to see which
            // line is showing.
            return dialog.dialog.messages[message].messageHolder.gameObject;
        }

        [Fact]
        public void DialogShowsItsLineThenTheQuestionAndCompletesOnTheRightAnswer()
        {
            var scene = LevelScene.Load();
            var log = new List<string>();
            var dialog = MakeDialog(scene, 1, log);
            // Each speaker got a 2D voice on the mixer's Objects group.
            Assert.Equal("Master/Objects", dialog.characters[0].transform.GetComponent<AudioSource>().outputAudioMixerGroup.name);

            dialog.StartDialog();
            // One step after StartDialog, the first line shows at (3, 1, 0), one unit above the
            // NPC.
            EngineLoop.Step();
            Assert.True(Shown(dialog, 0).activeSelf);
            Assert.Equal(new Vector3(3, 1, 0), Shown(dialog, 0).transform.position);

            // Past the 1 s delay, the line hides and the question shows with both answers active.
            EngineLoop.RunSeconds(1.1f);
            Assert.False(Shown(dialog, 0).activeSelf);
            Assert.True(Shown(dialog, 1).activeSelf);
            // The answers fan out above the player, the first on the left.
            var yes = dialog.dialog.messages[1].answers[0].answer;
            var no = dialog.dialog.messages[1].answers[1].answer;
            Assert.True(yes.gameObject.activeSelf && no.gameObject.activeSelf);
            Assert.True(yes.transform.position.x < 0 && no.transform.position.x > 0);
            Assert.True(yes.transform.position.y > 0.3f);

            yes.SelectAnswer();
            // The correct answer logs answered before completed. After 1.1 s, completed is true
            // and the question is hidden.
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(new[] { "answered 1", "completed" }, log);
            Assert.True(dialog.completed);
            Assert.False(Shown(dialog, 1).activeSelf);
        }

        [Fact]
        public void DialogSkipsAWaitingLineOnSubmitAndFailsOnAWrongAnswerThenStartsOver()
        {
            var scene = LevelScene.Load();
            var log = new List<string>();
            // A line without delay waits for a skip.
            var dialog = MakeDialog(scene, 0, log);
            dialog.StartDialog();
            EngineLoop.RunSeconds(2);
            Assert.True(Shown(dialog, 0).activeSelf);
            // Return skips the waiting line within the same call, with no frame stepped.
            Flow.Press(KeyCode.Return);
            Assert.True(Shown(dialog, 1).activeSelf);

            // The wrong answer hides the question and shows the wrongAnswer bubble for about a
            // second. Only failed is logged, and the dialog stays not completed.
            dialog.dialog.messages[1].answers[1].answer.SelectAnswer();
            EngineLoop.Step();
            Assert.True(dialog.wrongAnswer.gameObject.activeSelf);
            Assert.False(Shown(dialog, 1).activeSelf);
            EngineLoop.RunSeconds(1.1f);
            Assert.False(dialog.wrongAnswer.gameObject.activeSelf);
            Assert.Equal(new[] { "failed 1" }, log);
            Assert.False(dialog.completed);

            // After a failure, StartDialog begins again from the first line.
            dialog.StartDialog();
            EngineLoop.Step();
            Assert.True(Shown(dialog, 0).activeSelf);
        }

        // With a game pad connected the answers take focus: the arrows move it and Submit picks the focused one.
        [Fact]
        public void WithAGamePadTheArrowsFocusAnAnswerAndSubmitPicksIt()
        {
            // With a joystick connected, the first answer holds focus as soon as the question
            // appears after the 0.5 s line.
            Rewired.ReInput.ConnectJoystick();
            var scene = LevelScene.Load();
            var log = new List<string>();
            var dialog = MakeDialog(scene, 0.5f, log);
            dialog.StartDialog();
            EngineLoop.RunSeconds(0.7f);
            var yes = dialog.dialog.messages[1].answers[0].answer;
            var no = dialog.dialog.messages[1].answers[1].answer;
            Assert.True(yes.selected && !no.selected);
            // Two right presses leave focus on the second answer, so focus stops at the last
            // answer instead of wrapping.
            Flow.Press(KeyCode.RightArrow);
            Flow.Press(KeyCode.RightArrow);
            Assert.True(no.selected && !yes.selected);
            Flow.Press(KeyCode.LeftArrow);
            Assert.True(yes.selected && !no.selected);
            // Return submits the focused first answer and gives the same log as selecting it by
            // touch.
            Flow.Press(KeyCode.Return);
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(new[] { "answered 1", "completed" }, log);
        }
    }
}
