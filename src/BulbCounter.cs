/*
 * Shows how many hint bulbs remain and fires one of two events depending on whether any are left.
 * On enable it subscribes UpdateText to SaveManager.onSpentBulbChanged and runs it once with the
 * current spent count, so the label and events match saved state at once. OnDisable unsubscribes.
 * SpentBulb adds one spent bulb outside debug mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.Events;
using I2.Loc;

public class BulbCounter : MonoBehaviour {

	public Text text;
	[FormerlySerializedAs("onNonBulbs")]
	[SerializeField]
	protected UnityEvent m_onNonBulbs = new UnityEvent();
	[SerializeField]
	[FormerlySerializedAs("onHaveBulbs")]
	protected UnityEvent m_onHaveBulbs = new UnityEvent();
	
	public UnityEvent onNonBulbs {	
		get { return m_onNonBulbs; }
		set { m_onNonBulbs = value; }	
	}
	public UnityEvent onHaveBulbs {
		get { return m_onHaveBulbs; }
		set { m_onHaveBulbs = value; }
	}

	void OnEnable() {
		SaveManager.onSpentBulbChanged += UpdateText;
		UpdateText(SaveManager.GetSpentBulbs());
	}

	void OnDisable() {
		SaveManager.onSpentBulbChanged -= UpdateText;
	}

	public void SpentBulb() {
		if(!SaveManager.debugMode) {
			SaveManager.AddSpentBulb(1);
		}
	}

	public void UpdateText(int spentBulbs) {

		// Remaining is total minus spent, clamped at zero; e.g. total 3 and spent 5 gives 0, not
		// -2.
		int bulbs = Mathf.Clamp(SaveManager.GetBulbsTotal() - spentBulbs, 0, int.MaxValue);
		if(text != null) {
			if (SaveManager.debugMode) {
				text.text = "infinite";
			} else {
				if (bulbs == 1) {
					text.text = bulbs + " " + ScriptLocalization.UI_HINTS.HINT_BULB;
				}
				else {
					text.text = bulbs + " " + ScriptLocalization.UI_HINTS.HINT_BULBS;
				}
			}
		}
		// In debug mode onHaveBulbs fires whatever the count, so the count never blocks.
		if(!SaveManager.debugMode) {
			if(bulbs == 0) {
				m_onNonBulbs.Invoke();
			} else {
				m_onHaveBulbs.Invoke();
			}
		} else {
			m_onHaveBulbs.Invoke();
		}
	}
}
