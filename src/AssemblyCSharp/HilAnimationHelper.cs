/*
 * Runs a healer-style cast on a model. cast starts a 3000 timer, restarts the particle systems
 * named "stand_hil", and swaps the blue hand objects for the green ones. stopCast reverses the
 * swap and mutes those particles. It runs when the timer expires or when the Animator reaches
 * "hold" while visible. The effect object's renderers are hidden in init and hide, and shown in
 * attack.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class HilAnimationHelper: AnimationHelper
	{
		public GameObject hand_green_l;
		public GameObject hand_green_r;
		public GameObject hand_blue_l;
		public GameObject hand_blue_r;

		/// <summary>
		/// Holds only the children whose name contains "stand_hil"; the rest of _wisps is left
		/// untouched.
		/// </summary>
		public List<ParticleSystem> _particles;
		private int cast_time;

		private Animator _animator;
		private Component[] _wisps;

		public override void init()
		{

			_wisps = gameObject.GetComponentsInChildren(typeof(ParticleSystem));
			foreach(ParticleSystem _wisp in _wisps)
			{
				if (_wisp.name.Contains ("stand_hil")) 
				{
					// This appends without clearing, so a second init would list each emitter
					// twice.
					_particles.Add(_wisp);
					_wisp.enableEmission = false;
				}
			}

			_animator = gameObject.GetComponent(typeof(Animator)) as Animator;	

			// effect is not assigned here, so it must already be set when init runs.
			Renderer[] renderers = effect.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}

		public override void attack ()
		{
			base.attack ();

			Renderer[] renderers = effect.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = true;
			}
		}

		public override void cast()
		{
			base.cast();
			// With a delta of 20 per update, the cast stops after 150 updates unless "hold" is
			// reached first.
			cast_time=3000;
			_visible = true;
			foreach (ParticleSystem _particle in _particles)
			{
				_particle.enableEmission = true;
				// Stop then Play restarts a system that may still be playing from a previous cast.
				_particle.Stop();
				_particle.Play();
			}

			hand_blue_l.SetActive (false);
			hand_blue_r.SetActive (false);

			hand_green_l.SetActive (true);
			hand_green_r.SetActive (true);

			_animator.Update(0.001f);
		}

		public override void stopCast()
		{
			base.stopCast();
			_visible = false;
			// Clearing the timer keeps onUpdate from calling stopCast a second time.
			cast_time = 0;

			hand_blue_l.SetActive (true);
			hand_blue_r.SetActive (true);

			hand_green_l.SetActive (false);
			hand_green_r.SetActive (false);

			foreach (ParticleSystem _particle in _particles)
			{
				_particle.enableEmission = false;
			}

		}

		public override void onUpdate()
		{	    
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

			if (isAnimPlaying ("hold")) 
			{
				stopCast();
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
			foreach (Renderer renderer in effect.GetComponentsInChildren<Renderer>()) {
				renderer.enabled = false;
			}
			base.hide ();
		}
	}
}
