/*
 * Drives an archer model's child particle systems and Animator. init mutes every emitter. cast
 * plays them all and enables emission on those not named "rage", and stopCast turns those back
 * off. onUpdate counts cast_time down by Mainn.delta and stops the cast when it runs out. While
 * visible, it also hides once layer 0 reaches the "stay" state.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ArcherAnimHelper: AnimationHelper
	{
		public int cast_time;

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

		public override void cast()
		{
			base.cast();
			_visible = true;
			foreach(ParticleSystem _wisp in _wisps)
			{
				_wisp.Play();
				// Emitters named "rage" are played, but their emission is left as it was.
				if (!_wisp.name.Contains("rage"))
				{
					_wisp.enableEmission = true;
				}
			}
			// Steps the Animator by 1 ms right away, so it is evaluated now and not on the next
			// frame's automatic update.
			_animator.Update(0.001f);
		}

		public override void stopCast()
		{
			base.stopCast();
			_visible = false;
			if(_wisps!=null)
			{
				foreach(ParticleSystem _wisp in _wisps)
				{
					if (!_wisp.name.Contains("rage"))
					{
						_wisp.enableEmission = false;
					}
				}
			}
		}

		public override void onUpdate()
		{	    
			// Zero or negative means no timer is running. For example, 100 with a delta of 16
			// stops the cast on the seventh update.
			if (cast_time > 0)
			{
				cast_time-=Mainn.delta;
				if(cast_time<=0)
				{
					stopCast();
				}
			}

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
			// Returns early when nothing is showing, so stopCast is not repeated.
			if (!_visible)
				return;

			stopCast();
		}
	}
}
