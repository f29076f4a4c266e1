using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.Serialization;

/// <summary>
/// Structure defining an character. That could be shown inside of a dialog.
/// </summary>
[Serializable]
public class DialogCharacter {

    /// <summary>
    /// The dialog this character belongs to.
    /// </summary>
    [HideInInspector]
    public Dialog parent;

    /// <summary>
    /// The character ID.
    /// </summary>
    public string character;

    /// <summary>
    /// Optional transform of the character graphic.
    /// </summary>
    public Transform transform;

    /// <summary>
    /// Transform of an arrow graphic pointing to the character graphic.
    /// </summary>
    public Transform arrowTransform;

    /// <summary>
    /// Defines the radius of the dialog UI around the referenced transform.
    /// </summary>
    public float placementRadius = 1f;

    /// <summary>
    /// Maps data serialized under the name onCharacterStartTalking onto this field, so existing
    /// scenes and prefabs keep their listeners.
    /// </summary>
    [FormerlySerializedAs("onCharacterStartTalking")]
    [SerializeField]
    protected CharacterEvent m_onCharacterStartTalking = new CharacterEvent();

    /// <summary>
    /// Same mapping for data serialized under onCharacterStopTalking.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("onCharacterStopTalking")]
    protected CharacterEvent m_onCharacterStopTalking = new CharacterEvent();

    /// <summary>
    /// Assigning replaces the event object, so listeners added to the previous instance are not
    /// carried over.
    /// </summary>
    public CharacterEvent onCharacterStartTalking {
        get { return m_onCharacterStartTalking; }
        set { m_onCharacterStartTalking = value; }
    }

    public CharacterEvent onCharacterStopTalking {
        get { return m_onCharacterStopTalking; }
        set { m_onCharacterStopTalking = value; }
    }

    /// <summary>
    /// Event without arguments: listeners receive no parameters.
    /// </summary>
    [Serializable]
    public class CharacterEvent : UnityEvent { }

}
