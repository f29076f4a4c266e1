/*
 * Kills the player character on contact or by direct call, first recording the death for analytics
 * and the save total. In the standard game type it queues a completion callback that respawns the
 * character and restores camera and input, then hands off to the scene's respawn. Otherwise it
 * takes a screenshot and, once captured, plays the death animation with a callback that opens the
 * death screen.
 */
using UnityEngine;

public class KillCharacter : MonoBehaviour 
{
    public DEATH_TYPE type;
    public void Kill(Collider2D collider)
    {
        // Colliders without a rigidbody, or whose body has no character controller, are ignored.
        if (collider.attachedRigidbody == null) return;
        CALDAZACharacterController character = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();
        if (character != null) Respawn(character);
    }

    public void Kill(CALDAZACharacterController characterController)
    {
        Respawn(characterController);
    }

    private void Respawn(CALDAZACharacterController characterController)
    {
        KillStats();
        if(Melderel.SceneManager.gameType == Melderel.SceneManager.GameType.STANDARD)
        {
            // Assigned before Respawn starts, so it is in place when the death effect completes.
            // It overwrites any earlier callback on the shared static field.
            DeathBehaviour.onDeathComplete = delegate()
            {
                CALDAZAAnimationController animationController = characterController.caldazaRenderer.animationController;
                Melderel.SceneManager.RespawnImmediate(characterController);
                animationController.cinematic = false;
                CameraController.ForceUpdate();

                // Input control and time scale return only after the camera transition ends, using
                // the values stored on DeathBehaviour.
                CameraController.ShowTransition(false, 0.5f, characterController.trigger.transform, delegate()
                {
                    characterController.inputControled = DeathBehaviour.inputControlled;
                    characterController.timeScale = DeathBehaviour.characterTimeScale;
                }, TransitionType.DEFAULT);
            };
            // if not challenge, do default death effect
            Melderel.SceneManager.Respawn(characterController, type);
        }
        else
        {
            // The death callback and Die run inside the capture callback, so the frame is read
            // before the death animation begins.
            Screenshot.Capture(delegate(Texture2D texture) {
                DeathBehaviour.onDeathComplete = delegate()
                {
                    CanvasSwitcher.instance.showScreen("DEATHSCREEN", true);
                };
                characterController.caldazaAnimationController.Die(type);
                
            });
            // if challenge, do challenge specific effect
        }
    }

    private void KillStats()
    {
        AnalyticsManager.AddDeath();
        int deaths = SaveManager.AddDeath();
        // Only the highest tier reached is reported per death: at 150 deaths only the 100-death
        // achievement is sent.
        if(deaths >= 1000) AchievementManager.ReportAchievement("com.brarelia.melderel2.revenant");
        else if(deaths >= 100) AchievementManager.ReportAchievement("com.brarelia.melderel2.ressurectionroutine");
        else if(deaths >= 10) AchievementManager.ReportAchievement("com.brarelia.melderel2.resurected");
    }
}
