// Stand-in for FingerGestures' finger-down event: a hidden component raises OnFingerDown for each new touch (or left mouse press when there are no touches).
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);

    static FingerDownEventHandler _onFingerDown;
    static FingerGestures _instance;

    public static event FingerDownEventHandler OnFingerDown
    {
        // Subscribing creates a persistent runner object here, so unlike FingerGestures no
        // component has to be placed in the scene.
        add
        {
            _onFingerDown += value;
            if (_instance == null)
            {
                GameObject go = new GameObject("FingerGestures");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<FingerGestures>();
            }
        }
        remove
        {
            _onFingerDown -= value;
        }
    }

    void Update()
    {
        if (_onFingerDown == null)
            return;
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began && _onFingerDown != null)
                    _onFingerDown(touch.fingerId, touch.position);
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            _onFingerDown(0, Input.mousePosition);
        }
    }
}
