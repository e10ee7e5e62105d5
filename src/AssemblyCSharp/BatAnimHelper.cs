/*
 * Drives a bat model with a single child particle system and an Animator. init stops the emitter.
 * Each attack restarts it from the beginning by calling Stop and then Play. stopCast only disables
 * its emission, while cast just marks the helper visible and steps the Animator.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class BatAnimHelper: AnimationHelper
	{
		private Animator _animator;
		private ParticleSystem sound;

		public override void init()
		{
			// Takes the first ParticleSystem found under this object.
			sound = gameObject.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
			sound.Stop();

			_animator = gameObject.GetComponent(typeof(Animator)) as Animator;	
		}

		public override void cast()
		{
			base.cast();
			_visible = true;

			_animator.Update(0.001f);
		}

		public override void attack()
		{
			base.attack();
			_visible = true;

			sound.enableEmission = true;
			// Stop before Play restarts a system that may still be running, so every attack begins
			// it afresh.
			sound.Stop();
			sound.Play();

			_animator.Update(0.001f);
		}

		public override void stopCast()
		{
			base.stopCast();
			_visible = false;

			sound.enableEmission = false;
		}

		public override void onUpdate()
		{	    
			if (!_visible)
				return;
		}

		public bool isAnimPlaying(string name)
		{
			bool result = false;
			if (_animator != null)
			{
				if (_animator.GetCurrentAnimatorStateInfo (0).IsName (name))
				{
					result = true;
				}
			}
			return result;
		}

		public override void hide()
		{
			if (!_visible)
				return;

			stopCast();
		}
	}
}
