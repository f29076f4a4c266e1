// Stand-in for Rewired.UI's public SetPropertyUtility: sets a field and reports whether its value changed.
using System.Collections.Generic;

namespace Rewired.UI
{
    public static class SetPropertyUtility
    {
        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
                return false;
            currentValue = newValue;
            return true;
        }
    }
}
