/*
 * Cross-fades the animator to clip over 0.1 s, on the first trigger entry only.
 */
using UnityEngine;

public class KufrTrigger : MonoBehaviour
{
	public Animator animator;
	public AnimationClip clip;
	
	bool played;
	
	void OnTriggerEnter2D()
	{
		if(!played)
		{
			played = true;
			animator.CrossFade(this.clip.name, 0.1f);
		}
	}
}
