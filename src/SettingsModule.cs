/*
 * Base settings row holding its manager, its up and down selectables, and an empty
 * UpdateNavigation for subclasses to override.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsModule : MonoBehaviour
{

    public SettingsModuleManager moduleManager;

    public Selectable selectOnUp;
    public Selectable selectOnDown;

    public virtual void UpdateNavigation(Navigation navigation)
    {

    }
}
