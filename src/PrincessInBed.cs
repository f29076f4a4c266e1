/*
 * Drives a princess Animator through bool parameters. Progress turns on one step flag and clears
 * reset; Reset raises reset and clears all five step flags.
 */
using UnityEngine;

public class PrincessInBed : MonoBehaviour
{
	public Animator princess;

	float counter;

	bool coroutineRunning;

	float progress = 0;

    public void Progress(float progress)
	{
		// The parameter name comes from progress times 5, so a progress of 0.4 sets step2.
		princess.SetBool("step" + (progress * 5).ToString(), true);
        princess.SetBool("reset", false);
    }

    public void Reset()
	{
        princess.SetBool("reset", true);
		princess.SetBool("step1", false);
		princess.SetBool("step2", false);
		princess.SetBool("step3", false);
		princess.SetBool("step4", false);
		princess.SetBool("step5", false);
	}
}
