/*
 * A timed effect holding an AnimationObject. Each update subtracts delta from a budget of 1000 and
 * asks Battle.shared to remove the effect once the budget reaches zero or below.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class AnimEffect
	{
		public int elapsed;
		public AnimationObject anim;

		public AnimEffect ()
		{
			elapsed = 1000;
		}

		public virtual void init(string anim_patch="")
		{
			anim = new AnimationObject ();
			anim.init (anim_patch);
		}
		public virtual void update(int delta)
		{
			elapsed-=delta;
			if (elapsed <= 0)
			{
				Battle.shared.removeEffect(this);
			}
		}
	}
}
