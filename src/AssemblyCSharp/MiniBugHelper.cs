/*
 * Drives a small bug model's single child particle system. attack enables and plays it, and
 * stopCast mutes it. While visible, onUpdate hides the helper once the Animator's layer 0 reaches
 * "stay", and hide runs stopCast only if something is showing.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class MiniBugHelper: AnimationHelper
	{
		private ParticleSystem _wisps;
		private Animator _animator;

		public override void init()
		{
			_wisps = gameObject.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
			_wisps.enableEmission = false;

			_animator = gameObject.GetComponent(typeof(Animator)) as Animator;	
		}

		public override void attack()
		{
			base.attack();

			_wisps.enableEmission = true;
			_wisps.Play ();

			// Steps the Animator by 1 ms so the state set by the attack is read on this frame.
			_animator.Update(0.001f);
		}

		public override void stopCast()
		{
			base.stopCast();
			_visible = false;
			_wisps.enableEmission = false;
		}

		public bool isAnimPlaying(string name)
		{
			// Returns false when the object has no Animator, and checks layer 0 only.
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

		public override void onUpdate()
		{	    
			if (!_visible)
				return;

			if (isAnimPlaying ("stay"))
			{
				hide();
			} 
			else 
			{

			}
		}

		public override void hide()
		{
			if (!_visible)
				return;
			
			stopCast();
		}
	}
}
