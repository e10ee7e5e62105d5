/*
 * Shows the "dwarf1_effects" child only during an attack. init wraps that child in an
 * AnimationObject and hides its renderers. attack reveals them and plays "attack", and hide
 * conceals them again after the base hide.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class DwarfAnimationHelper: AnimationHelper {

		public override void init()
		{
			effect = gameObject.transform.FindChild ("dwarf1_effects").gameObject;
			anim = new AnimationObject ();
			anim.initModel (effect);

			// The effect starts hidden until the first attack.
			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach (Renderer ren in renders) 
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

			anim.playAnim ("attack", true, true, 0.1f);
			// Steps the effect's Animator by 1 ms so the new animation is evaluated immediately.
			anim._animator.Update (0.001f);
		}

		public override void hide()
		{
			base.hide ();
			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
				ren.enabled = false;
			}
		}
	}
}
