/// <summary>
/// Assigns a property's backing field and tells whether the value changed.
/// </summary>
public static class SetPropertyUtility
{
    public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
    {
        if (currentValue.Equals(newValue))
        {
            return false;
        }
        currentValue = newValue;
        return true;
    }
}
