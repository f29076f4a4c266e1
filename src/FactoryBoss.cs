/*
 * Runs a boss hand fight. While activated, Update eases the hand toward the player's x position
 * and calls Strike every 5 seconds. A strike plays the hand animation, pauses the electric event
 * sequence for 2.5 seconds and fires onStrike. Each Hit removes a life, shakes the camera and
 * updates the health bar. At zero lives onKilled fires, the boss deactivates and the hand drifts
 * to a fixed x. Start leaves the boss deactivated until Activate is called.
 */
using UnityEngine;
using Melderel;
using System.Collections.Generic;
using SVGImporter;

public class FactoryBoss : MonoBehaviour
{
    public Transform hand;
    public bool activated = true;
    int lives;
    int startLives = 3;
    public VrSVGRenderer healthBar;
    public List<VrSVGRenderer> healthBarlives;
    public List<GameObject> electricRopes;
    CALDAZACharacterController caldaza;
    public CameraShakeTrigger cameraShakeTrigger;
    public Animator handAnimator;
    public EventsTrigger electricEventTrigger;
    float counter;
    bool striking;

    [System.Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent
    {

    }

    [UnityEngine.Serialization.FormerlySerializedAs("onKilled")]
    [UnityEngine.SerializeField]
    protected TriggerEvent m_onKilled = new TriggerEvent();

    public TriggerEvent onKilled { get { return m_onKilled; } set { m_onKilled = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onHit")]
    [UnityEngine.SerializeField]
    protected TriggerEvent m_onHit = new TriggerEvent();

    public TriggerEvent onHit { get { return m_onHit; } set { m_onHit = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onStrike")]
    [UnityEngine.SerializeField]
    protected TriggerEvent m_onStrike = new TriggerEvent();

    public TriggerEvent onStrike { get { return m_onStrike; } set { m_onStrike = value; } }

    void Start()
    {
        lives = startLives;
        caldaza = SceneManager.GetPlayer();
        Deactivate();
    }

    void Update()
    {
        if(!striking && activated)
        {
            // Lerping by Time.deltaTime * 2 covers a fraction of the remaining gap each frame, so
            // the hand slows as it nears the player; the hand holds still during a strike.
            hand.position = Vector3.Lerp(hand.position, 
                new Vector3(caldaza.position.x, hand.position.y, hand.position.z), 
                Time.deltaTime * 2);
        }
        if(!activated && lives <= 0)
        {
            hand.position = Vector3.Lerp(hand.position,
                new Vector3(792.75f, hand.position.y, hand.position.z),
                Time.deltaTime * 2);
        }

        if (activated)
        {
            counter += Time.deltaTime;
            // Strike resets counter, so strikes come 5 seconds apart.
            if(counter > 5)
            {
                Strike();
            }
        }
    }

    public void Activate()
    {
        // A defeated boss cannot be reactivated; otherwise activation refills lives to startLives
        // and shows every health segment.
        if (lives <= 0)
            return;
        Debug.Log("Boss activated");

        activated = true;
        for (int i = 0; i < electricRopes.Count; i++)
        {
            electricRopes[i].SetActive(false);
        }

        electricEventTrigger.Trigger();

        lives = startLives;
        for (int i = 0; i < healthBarlives.Count; i++)
        {
            healthBarlives[i].gameObject.SetActive(true);
        }
    }

    public void Deactivate()
    {
        activated = false;
        electricEventTrigger.StopAllCoroutines();
        for (int i = 0; i < electricRopes.Count; i++)
        {
            electricRopes[i].SetActive(false);
        }
    }

    public void Strike()
    {
        counter = 0;
        striking = true;
        handAnimator.SetTrigger("Strike");
        electricEventTrigger.Pause(true);
        Invoke("StrikeFinished", 2.5f);
        onStrike.Invoke();
    }

    void StrikeFinished()
    {
        electricEventTrigger.Pause(false);
        striking = false;
    }

    public void Hit(Collider2D collider)
    {
        lives--;
        cameraShakeTrigger.ShakeCamera();

        for (int i = 0; i < healthBarlives.Count; i++)
        {
            // Shows only the segments below the remaining count: going from 3 lives to 2 leaves
            // segments 0 and 1 visible and hides segment 2.
            healthBarlives[i].gameObject.SetActive(i < lives);
        }
        if (lives <= 0)
        {
            m_onKilled.Invoke();
            Deactivate();
        }

        onHit.Invoke();
    }

    public void MelderelHit()
    {
        StartCoroutine("TryMelderelKill");
    }

    System.Collections.IEnumerator TryMelderelKill()
    {
        // Waiting for the end of the frame lets a Hit in the same frame bring lives to zero first,
        // and in that case the player is not killed.
        yield return new WaitForEndOfFrame();

        if (lives > 0)
        {
            CALDAZACharacterController melderel = SceneManager.GetPlayer();
            GetComponent<KillCharacter>().Kill(melderel);
        }
    }
}
