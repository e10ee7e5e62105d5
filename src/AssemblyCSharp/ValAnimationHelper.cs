/*
 * Shows the renderers of the inherited effect object for a timed cast. cast sets a 1000 timer and
 * reveals them. onUpdate runs stopCast, which hides them, when the timer ends. While visible, it
 * also hides once the effect's animation reaches "hold".
 */
using UnityEngine;

namespace AssemblyCSharp{
	public class ValAnimationHelper: AnimationHelper {
		private int time;

		public override void init()
		{
			anim = new AnimationObject ();
			// effect is not assigned here, so it must be set before init runs.
			anim.initModel (effect);

			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
				ren.enabled = false;
			}
		}
		
		public override void cast()
		{
			time = 1000;
			_visible = true;
			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
			ren.enabled = true;
			}
		}

		public override void onUpdate()
		{	
			// With a delta of 50 per update, the renderers hide after 20 updates.
			if (time > 0)
			{
				time-=Mainn.delta;
				if(time<=0)
				{
					stopCast();
				}
			}

			// This also guards the period before init has created anim.
			if (!_visible || anim == null)
				return;

			if (anim.isAnimPlaying ("hold"))
			{
				hide();
			} 
			else 
			{

			}
		}

		public override void stopCast()
		{
			base.stopCast();
			_visible = false;
			Renderer[] renders = effect.GetComponentsInChildren<Renderer> ();
			foreach(Renderer ren in renders)
			{
				ren.enabled = false;
			}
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
