/*
 * Wraps a "models/lifebar" game object created through Mainn.shared and passes life / maxlife to
 * its DlifeBarr script as the fill value. The x, y and z setters only store values; updatePosition
 * must be called to move the object, and it uses x and y with z fixed at 0.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class UnitLifeBar
	{
		float _z, _x, _y;
		public float maxlife = 0, life = 0;
		GameObject _bar;
		DlifeBarr _bar_script;

		public UnitLifeBar()
		{
			_x = 0;
			_y = 0;

			_bar = Mainn.shared.addGameObject("models/lifebar");
			_bar_script = _bar.GetComponent("DlifeBarr") as DlifeBarr;
			_bar_script.init();
			_bar_script.setWidth(38);
		}

		public void setMaxLife(float max)
		{
			// Truncated to a whole number; 99.7 becomes 99.
			maxlife = (int)max;
		}

		public void setLife(float l)
		{
			// Only the lower bound is clamped, so life above maxlife passes a ratio above 1.
			if (l < 0) l = 0;
			life = l;
			updateLifes();
		}

		public void updateLifes()
		{
			// maxlife starts at 0, so setMaxLife must come before setLife, or the float division
			// yields infinity or NaN.
			_bar_script.setValue(life / maxlife);
		}

		public void setWidth(float w)
		{
			_bar_script.setWidth(w);
		}

		public void updatePosition()
		{
			_bar.transform.position = new Vector3(_x, _y, 0);
		}

		public float x
		{
			set
			{
				_x = value;
			}
			get
			{
				return _x;
			}
		}
		public float y
		{
			set
			{
				_y = value;
			}
			get
			{
				return _y;
			}
		}
		public float z
		{
			set
			{
				_z = value;
			}
			get
			{
				return _z;
			}
		}

		public void remove()
		{
			Mainn.shared.removeGameObject(_bar);
			// After remove, _bar is null, so updatePosition and the bar script's object are no
			// longer usable.
			_bar = null;
		}
	}
}
