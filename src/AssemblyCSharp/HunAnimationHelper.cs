/*
 * Plays a lightning cast. Start spawns an inactive "hun_magic" effect object and mutes the
 * lightning emitter. cast shows the trail for 1100, starts a 2000 cast timer, moves the effect to
 * this object's local position and enables all its emitters. Both timers tick in onUpdate only
 * while visible.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class HunAnimationHelper: AnimationHelper{
		private int cast_time;
		private int trail_time;

		public GameObject trail;
		private ParticleSystem _lightning;

		public GameObject _effect;
		public ParticleSystem[] _emmiters;

		private void Start ()
		{
			_effect = Mainn.shared.addGameObject("models/effects/hun_magic");
			_effect.SetActive (false);

			_lightning = effect.GetComponent(typeof(ParticleSystem)) as ParticleSystem;	

			// EmissionModule is a struct handle, and setting enabled on this local copy still
			// changes the particle system.
			ParticleSystem.EmissionModule mod = _lightning.emission;
			mod.enabled = false;

			_emmiters = _effect.GetComponentsInChildren<ParticleSystem>();
		}

		public override void onUpdate ()
		{
			if (!_visible) return;

			// The trail timer (1100) is shorter than the cast timer (2000), so the trail normally
			// turns off before stopCast clears _visible and freezes both timers.
			if(trail_time>0){
				trail_time-=Mainn.delta;
				if(trail_time<=0)
				{
					trail.SetActive(false);
				}
			}

			if(cast_time>0){
				cast_time-=Mainn.delta;
				if(cast_time<=0)
				{
					stopCast();
				}
			}
		}

		public override void cast ()
		{
			trail.SetActive (true);
			trail_time = 1100;
			cast_time = 2000;
			_visible = true;
			ParticleSystem.EmissionModule mod = _lightning.emission;
			mod.enabled = true;

			// Copies the local position, which matches the world placement only when both objects
			// share the same parent space.
			_effect.transform.localPosition = gameObject.transform.localPosition;
			_effect.SetActive (true);
			for(int i=0;i<_emmiters.Length;i++)
			{
				mod = _emmiters[i].emission;
				mod.enabled = true;
			}
		}

		public override void stopCast ()
		{
			// Only the lightning emission is switched off here. The spawned effect stays active
			// with its emitters enabled.
			_visible = false;
			ParticleSystem.EmissionModule mod = _lightning.emission;
			mod.enabled = false;
		}
	}
}
