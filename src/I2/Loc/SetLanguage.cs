/*
 * Unity component that sets the localization manager's current language to the inspector-set
 * _Language, but only when the manager reports having that language.
 */
using UnityEngine;

namespace I2.Loc
{
    [AddComponentMenu("I2/Localization/SetLanguage")]
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public SetLanguage()
        {

        }

        void OnClick()
        {
            // OnClick simply forwards, so the same guarded switch also runs when ApplyLanguage is
            // called directly.
            ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            if (LocalizationManager.HasLanguage(_Language, true, true))
                LocalizationManager.CurrentLanguage = _Language;
        }
    }
}
