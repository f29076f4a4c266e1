using UnityEngine;

/// <summary>
/// Marks a string field for a custom inspector drawer; filter may be null.
/// </summary>
public class ResourcesProperty : PropertyAttribute {

    public string filter;

    // Constructor setting up the values (the property drawer uses this)
    public ResourcesProperty(string filter = null) {
        this.filter = filter;
    }
}
