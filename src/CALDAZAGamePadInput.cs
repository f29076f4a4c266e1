/*
 * Maps a gamepad to the character and the shared cursor: one stick moves the character with a ±0.1
 * dead zone, a button jumps, and a second pair of axes moves the cursor in screen pixels.
 * Activation loads the pointer textures and shows the cursor at the screen centre before raising
 * the base enable callback; deactivation hides the cursor and unloads the textures.
 */
using UnityEngine;

public class CALDAZAGamePadInput : CALDAZAInput
{
    public override void Activate()
    {
        type = CALDAZAInputType.GAME_PAD;

        // tv peripheral features
        PlayerCursor.LoadPointer();
        PlayerCursor.active = true;
        PlayerCursor.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        PlayerCursor.alpha = 1f;
        PlayerCursor.dotted = false;
        PlayerCursor.cursorDown = false;
        base.Activate();
    }
    void Update()
    {
        // While the character can't move, the cursor neither moves nor fades.
        if (!moveable) return;
        if (CanvasSwitcher.isGame)
            PlayerCursor.active = true;

        float motion = PlayerInput.Get.GetAxis(PlayerInput.MoveHorizontal);
        if (motion < -0.1f) characterController.MoveHorizontal(-1f);
        if (motion > 0.1f) characterController.MoveHorizontal(1f);

        if (PlayerInput.Get.GetButtonDown(PlayerInput.Jump))
            characterController.Jump();

        Vector2 cursorMotion = PlayerInput.Get.GetAxis2D(PlayerInput.CursorHorizontal, PlayerInput.CursorVertical);
        bool cursorDown = PlayerInput.Get.GetButton(PlayerInput.CursorClick);

        // The cursor fades in while the cursor axes or the click are in use, and fades out more
        // slowly when idle.
        if (cursorMotion.sqrMagnitude > 0 || cursorDown)
        {
            PlayerCursor.alpha = Mathf.Lerp(PlayerCursor.alpha, 1f, Time.unscaledDeltaTime * 10f);
        }
        else
        {
            PlayerCursor.alpha = Mathf.Lerp(PlayerCursor.alpha, 0f, Time.unscaledDeltaTime * 2f);
        }

        PlayerCursor.dotted = false;
        PlayerCursor.cursorDown = cursorDown;

        float cursorSpeed = SaveManager.data.settings.cursorSensitivity;

        // Moves the cursor by axis × sensitivity pixels per frame, clamped to the screen; with the
        // default sensitivity of 20, a full tilt moves 20 pixels each frame.
        PlayerCursor.position.x = Mathf.Clamp(PlayerCursor.position.x + cursorMotion.x * cursorSpeed, 0, Screen.width);
        PlayerCursor.position.y = Mathf.Clamp(PlayerCursor.position.y + cursorMotion.y * cursorSpeed, 0, Screen.height);
    }
    private void OnGUI()
    {
        PlayerCursor.Render();
    }
    public override void Deactivate()
    {
        PlayerCursor.active = false;
        PlayerCursor.DestroyPointer();
        base.Deactivate();
    }
}
