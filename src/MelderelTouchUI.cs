/*
 * Hands three on-screen buttons to the player's touch input and keeps their interactability in
 * step with tutorial flags. Awake wires the buttons into any touch input the player already has
 * and subscribes to Melderel.SceneManager's input enabled and disabled events. Touch inputs that
 * are enabled later get the same buttons and register their delegates; disabled ones unregister
 * and have their buttons cleared. OnDestroy unsubscribes. Every frame, each button is interactable
 * only when its TutorialTrigger flag allows it and no joystick is connected.
 */
using UnityEngine;
using UnityEngine.UI;


public class MelderelTouchUI : MonoBehaviour
{

    public CALDAZAInputButton moveLeftButton;
    public CALDAZAInputButton moveRightButton;
    public CALDAZAInputButton jumpButton;

    void Awake() {
        UpdateInput();

        Melderel.SceneManager.OnInputEnabled += OnInputEnabled;
        Melderel.SceneManager.OnInputDisabled += OnInputDisabled;
    }

    private void UpdateControlls()
    {
        // Any connected joystick turns all three buttons off, whatever the tutorial flags say.
        var showControls = TutorialTrigger.showContols && PlayerInput.Get.controllers.joystickCount == 0;
        if (moveLeftButton != null)
        {
            // The null checks let a scene leave out any of the three buttons.
            moveLeftButton.interactable = TutorialTrigger.showMoveLeftButton && showControls;
        }
        if (moveRightButton != null)
        {
            moveRightButton.interactable = TutorialTrigger.showMoveRightButton && showControls;
        }
        if (jumpButton != null)
        {
            jumpButton.interactable = TutorialTrigger.showJumpButtonButton && showControls;
        }
    }

    void Update() {
        UpdateControlls();
    }

    private void OnInputEnabled(CALDAZACharacterController character, CALDAZAInput input) {
        // Only touch-type inputs are handled; other input kinds are left alone.
        if(input == null || input.type != CALDAZAInputType.TOUCH) {
            return;
        }
        var touchInput = input as CALDAZATouchInput;
        if(input == null) {
            return;
        }
        Debug.Log("MelderelTouchUI OnInputAdded");
        touchInput.moveLeftButton = moveLeftButton;
        touchInput.moveRightButton = moveRightButton;
        touchInput.jumpButton = jumpButton;
        touchInput.RegisterDelegates();
    }

    private void OnInputDisabled(CALDAZACharacterController character, CALDAZAInput input) {
        if (input == null || input.type != CALDAZAInputType.TOUCH) {
            return;
        }
        var touchInput = input as CALDAZATouchInput;
        if (input == null) {
            return;
        }
        // Delegates are unregistered before the button references are cleared, the reverse of the
        // enable order.
        touchInput.UnregisterDelegates();
        touchInput.moveLeftButton = null;
        touchInput.moveRightButton = null;
        touchInput.jumpButton = null;
    }

    private void UpdateInput() {
        var player = Melderel.SceneManager.GetPlayer();
        if (player != null) {
            var touchInput = player.GetInput<CALDAZATouchInput>();
            if(touchInput != null) {
                touchInput.moveLeftButton = moveLeftButton;
                touchInput.moveRightButton = moveRightButton;
                touchInput.jumpButton = jumpButton;
                touchInput.RegisterDelegates();
            }
        }
    }

    void OnDestroy() { 
        Melderel.SceneManager.OnInputEnabled -= OnInputEnabled;
        Melderel.SceneManager.OnInputDisabled -= OnInputDisabled;
    }
}
