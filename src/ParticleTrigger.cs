/*
 * Plays particleSystem only when the given name equals particleName; any other name is ignored.
 */
using UnityEngine;

public class ParticleTrigger : MonoBehaviour {
	public string particleName;

	public ParticleSystem particleSystem;
	
	public void PlayParticles(string name)
	{
        Debug.Log("PlayParticles");
		if(name != this.particleName)
			return;
		
		this.particleSystem.Play();
	}
}
