/*
 * Marks a 2D trigger area for a HintAsset. When a collider whose attached rigidbody carries a
 * CALDAZACharacterController enters, the asset becomes the static active hint shared by every
 * Hint, and the enter event fires with this Hint; leaving fires the exit event. Awake caches the
 * asset's guids and looks up the saved level data.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.Serialization;
using Parse;
using System.Linq.Expressions;

[RequireComponent(typeof(Collider2D))]
public class Hint : MonoBehaviour
{
    /// <summary>
    /// Holds the last entered hint's asset; exiting keeps it, and destroying any Hint resets it to
    /// null.
    /// </summary>
    protected static HintAsset _activeHintAsset = null;
    public HintAsset hintAsset;

    bool _visited = false;

    string levelGUID;
    string hintGUID;

    LevelData levelData;
    LevelStageData levelStageData;

    public static HintAsset activeHintAsset
    {
        get
        {
            return _activeHintAsset;
        }
    }

    void Awake()
    {
        _visited = false;
        // Dereferences hintAsset and its level, so both must be assigned before Awake runs.
        levelGUID = hintAsset.level.guid;
        hintGUID = hintAsset.guid;
        levelData = SaveManager.GetLevel(levelGUID);
    }

    void OnDestroy()
    {
        _activeHintAsset = null;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        CALDAZACharacterController characterController = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();
        if( characterController != null )
        {
            // Set before invoking so listeners can read activeHintAsset as this hint's asset.
            _activeHintAsset = hintAsset;
            m_onTriggerEnter.Invoke(this);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        CALDAZACharacterController characterController = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();
        if( characterController != null )
        {
            m_onTriggerExit.Invoke(this);
        }   
    }

    [Serializable]
    public class HintEvent : UnityEvent<Hint> { }
    /// <summary>
    /// Lets data saved under the old field name load into this field.
    /// </summary>
    [SerializeField, FormerlySerializedAs("onTriggerEnter")]
    protected HintEvent m_onTriggerEnter = new HintEvent();
    public HintEvent onTriggerEnter { get { return m_onTriggerEnter; } set { m_onTriggerEnter = value; } }

    [SerializeField, FormerlySerializedAs("onTriggerExit")]
    protected HintEvent m_onTriggerExit = new HintEvent();
    public HintEvent onTriggerExit { get { return m_onTriggerExit; } set { m_onTriggerExit = value; } }

    [SerializeField, FormerlySerializedAs("onUnlock")]
    protected HintEvent m_onUnlock = new HintEvent(); 
    public HintEvent onUnlock { get { return m_onUnlock; } set { m_onUnlock = value; } }

    public bool visited
    {
        get
        {
            return _visited;
        }
    }
}
