using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen touch button. It is held from pointer down to pointer up and tells its listeners
/// both; a press while not interactable is ignored.
/// </summary>
public class CALDAZAInputButton : Selectable
{
    public delegate void ButtonDelegate();

    public event ButtonDelegate onPress;
    public event ButtonDelegate onRelease;

    protected bool _pressed;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (!IsActive() || !IsInteractable() || _pressed)
            return;

        _pressed = true;
        if (onPress != null)
            onPress();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        Release();
    }

    protected override void OnDisable()
    {
        // A button hidden while held must not leave the character walking.
        Release();
        base.OnDisable();
    }

    protected void Release()
    {
        if (!_pressed)
            return;

        _pressed = false;
        if (onRelease != null)
            onRelease();
    }
}
