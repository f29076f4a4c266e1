using UnityEngine;

/// <summary>
/// Touch input: MelderelTouchUI hands it the three on-screen buttons. Holding left or right walks
/// the character every frame, pressing jump jumps.
/// </summary>
public class CALDAZATouchInput : CALDAZAInput
{
    public CALDAZAInputButton moveLeftButton;
    public CALDAZAInputButton moveRightButton;
    public CALDAZAInputButton jumpButton;

    protected bool _moveLeft;
    protected bool _moveRight;

    // The buttons the delegates are on, so they come off the same ones even after the fields change.
    protected CALDAZAInputButton _registeredLeft;
    protected CALDAZAInputButton _registeredRight;
    protected CALDAZAInputButton _registeredJump;

    public override void Activate()
    {
        type = CALDAZAInputType.TOUCH;
        base.Activate();
    }

    public void RegisterDelegates()
    {
        // Registering twice must not double the handlers.
        UnregisterDelegates();

        _registeredLeft = moveLeftButton;
        _registeredRight = moveRightButton;
        _registeredJump = jumpButton;

        if (_registeredLeft != null)
        {
            _registeredLeft.onPress += OnMoveLeftPress;
            _registeredLeft.onRelease += OnMoveLeftRelease;
        }
        if (_registeredRight != null)
        {
            _registeredRight.onPress += OnMoveRightPress;
            _registeredRight.onRelease += OnMoveRightRelease;
        }
        if (_registeredJump != null)
            _registeredJump.onPress += OnJumpPress;
    }

    public void UnregisterDelegates()
    {
        if (_registeredLeft != null)
        {
            _registeredLeft.onPress -= OnMoveLeftPress;
            _registeredLeft.onRelease -= OnMoveLeftRelease;
        }
        if (_registeredRight != null)
        {
            _registeredRight.onPress -= OnMoveRightPress;
            _registeredRight.onRelease -= OnMoveRightRelease;
        }
        if (_registeredJump != null)
            _registeredJump.onPress -= OnJumpPress;

        _registeredLeft = _registeredRight = _registeredJump = null;
        _moveLeft = _moveRight = false;
    }

    void OnMoveLeftPress() { _moveLeft = true; }
    void OnMoveLeftRelease() { _moveLeft = false; }
    void OnMoveRightPress() { _moveRight = true; }
    void OnMoveRightRelease() { _moveRight = false; }

    void OnJumpPress()
    {
        if (!enabled || !moveable || characterController == null)
            return;

        characterController.Jump();
    }

    void Update()
    {
        if (!moveable || characterController == null)
            return;

        // A button made non-interactable by the tutorials stops moving the character at once.
        bool left = _moveLeft && moveLeftButton != null && moveLeftButton.interactable;
        bool right = _moveRight && moveRightButton != null && moveRightButton.interactable;

        // Both held cancel out.
        if (left && !right) characterController.MoveHorizontal(-1f);
        if (right && !left) characterController.MoveHorizontal(1f);
    }
}
