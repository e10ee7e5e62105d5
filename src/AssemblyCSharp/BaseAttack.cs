using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	// A missile in flight: flies to each target in turn at props.speed scene units per second,
	// hits it through Battle.shootHit, and after the last one asks Battle to remove it.
	public class BaseAttack
	{
		// Compared with Unit.a_type: 0 hits every cell in reach, 2 the first unit and the one behind it.
		public static class Types
		{
			public const int Direct = 0;
			public const int ThroughThin = 2;
		}

		public Unit owner;
		public PropAttack props;
		public AnimationObject anim;
		public int bounce;
		public string hit_effect;
		public int hitpos;
		public Vector3 hit_pos;
		public bool turn_end;

		private List<Unit> _targets;
		private int _current;
		private bool _grav;
		private Vector3 _from;
		private Vector3 _pos;

		public void init(PropAttack props, float x, float y, float z, bool grav)
		{
			this.props = props;
			hit_effect = props.hit_effect;
			_grav = grav;
			_pos = new Vector3(x, y, z);
			_from = _pos;
			anim = Mainn.shared.addAnimationObject(props.clipname);
			anim.transform.localPosition = _pos;
		}

		public void setTargets(List<Unit> targets)
		{
			_targets = targets;
			_current = 0;
		}

		public void update(int dtMs)
		{
			Unit target = _targets[_current];
			Vector3 to = Unit.bfPosToScenePos(target.bf_position);
			to.y = _pos.y;
			Vector3 d = to - _pos;
			float step = props.speed * dtMs * 0.001f;
			if (d.magnitude <= step)
			{
				_pos = to;
				_from = to;
				anim.transform.localPosition = _pos;
				_current++;
				Battle.shared.shootHit(this, target);
				if (_current >= _targets.Count)
					Battle.shared.removeAttack(this);
				return;
			}
			d.Normalize();
			_pos = _pos + d * step;
			Vector3 p = _pos;
			// A lobbed shot rises on a parabola that is zero at both ends of the leg.
			if (_grav)
				p.y += (to - _pos).magnitude * (_pos - _from).magnitude * 0.5f;
			anim.transform.localPosition = p;
			anim.transform.rotation = Quaternion.LookRotation(d);
		}
	}
}
