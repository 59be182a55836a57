/*
 * On any trigger entry, plays one random animation, if any, and each listed particle system.
 */
using UnityEngine;

public class RaceAnimationTrigger : MonoBehaviour {

	public Animation[] animations;
	public ParticleSystem[] particleSystems;

    void OnTriggerEnter(){
		if(animations.Length > 0) {
			animations.GetRandom().Play();
		}
		foreach(ParticleSystem ps in particleSystems) {
			ps.Play();
		}
    }
}
