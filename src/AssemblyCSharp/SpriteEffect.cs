using UnityEngine;

namespace AssemblyCSharp {
	public class SpriteEffect:AnimEffect {
		public int time;
		public AnimatedTextureExtendedUV textureFrames;
		public delegate void MethodContainer(object sender);
		public event MethodContainer onClick;
		public SpriteEffect () {
			
		}
		public override void init (string anim_patch){
			anim = new AnimationObject ();
			anim.init (anim_patch);
			textureFrames = anim.anim.GetComponentInChildren(typeof(AnimatedTextureExtendedUV)) as AnimatedTextureExtendedUV;
			// Only logs the path when the animation has no AnimatedTextureExtendedUV child.
			if (textureFrames == null) {
				Loger.shared.addString(anim_patch);
			}
			time = 0;
		}
		/// <summary>
		/// The effect removes itself once its texture animation stops, or after the base lifetime
		/// when it has none; time only accumulates.
		/// </summary>
		public override void update(int delta){
			time += delta;
			if (textureFrames == null){
				base.update(delta);
			} else if (textureFrames.stop){
				Battle.shared.removeEffect(this);
			}
		}
	}
}
