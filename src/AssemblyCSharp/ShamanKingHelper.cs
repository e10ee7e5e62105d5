/*
 * Splits a shaman model's particle systems into three groups by name. "premagic" emitters belong
 * to premagicStart and premagicStop, "lightening" emitters to cast, and all the rest to attack.
 * stopCast mutes everything except the premagic group. While visible, onUpdate hides once the
 * Animator reaches "stay", and that hide runs stopCast.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ShamanKingHelper: AnimationHelper
	{
		private Animator _animator;
		private Component[] _wisps;

		public override void init()
		{
			_wisps = gameObject.GetComponentsInChildren(typeof(ParticleSystem));
			foreach(ParticleSystem _wisp in _wisps)
			{
				_wisp.enableEmission = false;
			}

			_animator = gameObject.GetComponent(typeof(Animator)) as Animator;	
		}

		public override void premagicStart()
		{
			foreach(ParticleSystem _wisp in _wisps)
			{
				if (_wisp.name.Contains("premagic"))
				{
					_wisp.enableEmission = true;
					_wisp.Play();
				}
			}
		}

		public override void premagicStop()
		{
			foreach(ParticleSystem _wisp in _wisps)
			{
				if (_wisp.name.Contains("premagic"))
				{
					// Emission is only disabled, so live premagic particles fade out naturally.
					_wisp.enableEmission = false;
				}
			}
		}

		public override void cast()
		{
			base.cast();
			_visible = true;
			foreach(ParticleSystem _wisp in _wisps)
			{
				if(_wisp.name.Contains("lightening"))
				{
					_wisp.enableEmission = true;
					_wisp.Play();
				}
			}
			_animator.Update(0.001f);
		}

		public override void attack()
		{
			base.attack();
			foreach(ParticleSystem _wisp in _wisps)
			{
				// Excludes both the cast group and the premagic group, so attack never starts
				// lightning.
				if(!_wisp.name.Contains("lightening") && !_wisp.name.Contains("premagic"))
				{
					_wisp.enableEmission = true;
					_wisp.Play();
				}
			}
			_animator.Update(0.001f);
		}

		public override void stopCast()
		{
			base.stopCast();
			_visible = false;
			foreach(ParticleSystem _wisp in _wisps)
			{
				// Premagic emitters survive a cast stop and keep emitting until premagicStop runs.
				if(!_wisp.name.Contains("premagic"))
				{
					_wisp.enableEmission = false;
				}
			}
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
			// This is a no-op when not visible, which also stops onUpdate from calling stopCast
			// more than once per cast.
			if (!_visible)
				return;
			
			stopCast();
		}
	}
}
