/*
 * Splits a troll shaman model's particle systems by name. "premagic" emitters are handled by
 * premagicStart and premagicStop. Names containing "attack" are played by attack, and every other
 * emitter by cast. stopCast mutes both non-premagic groups. While visible, onUpdate hides once the
 * Animator reaches "stay", and that hide runs stopCast.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class TrollShamanHelper: AnimationHelper
	{
		private Animator _animator;
		private Component[] _wisps;
		private Component[] _premagic;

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
					_wisp.enableEmission = false;
					// Besides disabling emission, this also calls Stop on the premagic systems,
					// unlike the other helpers.
					_wisp.Stop();
				}
			}
		}

		public override void cast()
		{
			base.cast();
			_visible = true;

			foreach(ParticleSystem _wisp in _wisps)
			{
				// A name such as "attack_premagic" belongs to the premagic group and is skipped by
				// both cast and attack.
				if(!_wisp.name.Contains("attack") && !_wisp.name.Contains("premagic"))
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
				if(_wisp.name.Contains("attack") && !_wisp.name.Contains("premagic"))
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
				// Premagic emitters keep running through a cast stop until premagicStop is called.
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
			if (!_visible)
				return;

			stopCast();
		}
	}
}
