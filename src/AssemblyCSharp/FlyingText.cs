/*
 * A text label that rises from a stored position and fades out during the second half of its
 * lifetime. Battle is expected to call fly each tick with the elapsed delta, and removes the label
 * once its time runs out.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class FlyingText : TextField
	{
		public int time;
		private int _startTime;
		public Vector3 pos3d;

		public FlyingText (Vector3 pos, string txt, int tm)
		{
			size = 42;
			pos3d = pos;
			time = tm;
			_startTime = tm;
			
			font = TextField.archive;
			
			text = txt;
			outline  = true;
			
		}
		
		public void fly(int delta)
		{
			pos3d.y -= delta * 0.03f;
			x = pos3d.x - width / 2;
			y = pos3d.y;
			
			
			time -= delta;
			if(time <= _startTime / 2)
			{ 
				// Alpha falls linearly from 1 at half-life to 0. For example, with start 1000 and
				// time 300, alpha is 600/1000 = 0.6.
				float kalpha =  (((float)time) * 2) / (float)_startTime;
				color = new Color(color.r, color.g, color.b, kalpha);
				outlineColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, kalpha);
				
			}
			
			// Removal is handed to Battle.shared; the label does not detach itself.
			if(time <= 0) 
				Battle.shared.removeFlyingText(this);
		}
	}
}
