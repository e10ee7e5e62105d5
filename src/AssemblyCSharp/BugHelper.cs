/*
 * Splits a bug model's particle systems by name. Those containing "premagic" are driven by
 * premagicStart and premagicStop. All others are enabled and played by both cast and attack.
 * stopCast disables emission on every system, premagic ones included. onUpdate does nothing beyond
 * the visibility check.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class BugHelper: AnimationHelper
	{
		private Component[] _wisps;
		private Animator _animator;

		public override void init()
		{
			_wisps = gameObject.GetComponentsInChildren(typeof(ParticleSystem));
			foreach(ParticleSystem _wisp in _wisps)
			{
				// All emitters start muted, so nothing shows until one of the triggers below runs.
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
					// Only emission is disabled, so particles already emitted live out their
					// lifetime.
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
				if (!_wisp.name.Contains("premagic")) 
				{
					_wisp.enableEmission = true;
					_wisp.Play ();
				}
			}
			_animator.Update(0.001f);
		}

		public override void attack()
		{
			base.attack();
			// attack does not set _visible, unlike cast.
			foreach (ParticleSystem _wisp in _wisps) {
				if (!_wisp.name.Contains ("premagic")) {
					_wisp.enableEmission = true;
					_wisp.Play ();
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
				// The premagic emitters are muted here as well, so a cast stop also ends any
				// running premagic effect.
				_wisp.enableEmission = false;
			}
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
