using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks the button that the Back action presses on its screen.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonEscape : MonoBehaviour
{
    public void invokePress()
    {
        Button button = GetComponent<Button>();
        if (button.interactable && button.gameObject.activeInHierarchy)
        {
            button.onClick.Invoke();
        }
    }
}
