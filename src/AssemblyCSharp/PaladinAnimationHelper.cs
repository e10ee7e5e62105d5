/*
 * Drives a paladin model plus its "pal1_effects" child. init wraps the child in an
 * AnimationObject, takes that object's Animator, mutes every particle system under the model and
 * hides the child's renderers. attack reveals the child and plays "attack". cast also plays
 * "attack"-free "cast" emitters and the "cast" animation. hide conceals the renderers before the
 * base hide.
 */
using UnityEngine;
namespace AssemblyCSharp
{
	public class PaladinAnimationHelper: AnimationHelper {
		private Component[] _wisps;
		private Animator _animator;

		private bool start_cast;

		public override void init()
		{
			effect = gameObject.transform.FindChild ("pal1_effects").gameObject;
			anim = new AnimationObject ();
			anim.initModel (effect);

			// _animator and anim._animator refer to the same Animator after this line.
			_animator = anim._animator;

			// This searches the whole model, so emitters both inside and outside the effect child
			// are muted.
			_wisps = gameObject.GetComponentsInChildren(typeof(ParticleSystem));
			foreach(ParticleSystem _wisp in _wisps)
			{
				_wisp.enableEmission = false;
			}

			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
				ren.enabled = false;
			}
		}

		public override void attack()
		{
			base.attack ();

			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
				ren.enabled = true;
			}

			anim.playAnim ("attack", true, false, 0.1f);
			anim._animator.Update (0.001f);
		}

		public override void cast()
		{
			base.cast();
			_visible = true;

			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
			ren.enabled = true;
			}

			foreach(ParticleSystem _wisp in _wisps)
			{
				// Only emitters whose name contains "cast" are started; the others stay muted.
				if(_wisp.name.Contains("cast"))
				{
					_wisp.enableEmission = true;
					_wisp.Play();
				}
			}
			anim.playAnim ("cast", true, false, 0.1f);
			anim._animator.Update (0.001f);
			_animator.Update(0.001f);
		}

		public override void hide()
		{
			// Only renderers are hidden, so cast emitters keep whatever emission state they had.
			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
				ren.enabled = false;
			}
			base.hide ();
		}
	}
}
