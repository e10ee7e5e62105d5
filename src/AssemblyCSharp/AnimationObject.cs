/*
 * Lets game code move, turn and animate one model: initModel caches the first Animator,
 * BoxCollider and Renderer found on the model or its children, the axis properties edit single
 * components of the local transform, and playAnim and isAnimPlaying share the _loop flag set by
 * the last play.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	// Wraps one model instance: its animator, collider and position.
	public class AnimationObject
	{
		public GameObject anim;
		public Transform transform;
		public Animator _animator;
		public BoxCollider collider;
		public Renderer renderer;
		public string last_anim;
		private bool _loop;

		public void init(string assetName)
		{
			initModel(Mainn.shared.addGameObject(assetName));
		}

		public void initModel(GameObject model)
		{
			anim = model;
			transform = model.transform;
			_animator = model.GetComponentInChildren(typeof(Animator)) as Animator;
			collider = model.GetComponentInChildren(typeof(BoxCollider)) as BoxCollider;
			renderer = model.GetComponentInChildren(typeof(Renderer)) as Renderer;
		}

		public float X
		{
			get { return transform.localPosition.x; }
			// localPosition returns a copy, so one axis is changed on the copy and written back;
			// Y, Z and rotationY do the same.
			set { Vector3 p = transform.localPosition; p.x = value; transform.localPosition = p; }
		}

		public float Y
		{
			get { return transform.localPosition.y; }
			set { Vector3 p = transform.localPosition; p.y = value; transform.localPosition = p; }
		}

		public float Z
		{
			get { return transform.localPosition.z; }
			set { Vector3 p = transform.localPosition; p.z = value; transform.localPosition = p; }
		}

		public float rotationY
		{
			get { return transform.localEulerAngles.y; }
			set { Vector3 r = transform.localEulerAngles; r.y = value; transform.localEulerAngles = r; }
		}

		// restart: play from the start even if this state is already playing; loop: the state does not end.
		public void playAnim(string name, bool restart, bool loop, float fade)
		{
			last_anim = name;
			if (!restart && isAnimPlaying(name))
				return;
			_loop = loop;
			// Layer -1 takes the first layer that holds the named state, and time 0 starts it from
			// its first frame.
			_animator.Play(name, -1, 0f);
		}

		public bool isAnimPlaying(string name)
		{
			AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
			// A non-looping state counts as playing until its normalized time reaches 1, one full
			// pass; _loop belongs to the last playAnim call, whatever state it named.
			return info.IsName(name) && (_loop || info.normalizedTime < 1f);
		}

		public void addChild(GameObject child)
		{
			child.transform.parent = transform;
			child.transform.localPosition = new Vector3(0, 0, 0);
		}

		public void remove()
		{
			Mainn.shared.AddToCache(anim);
		}
	}
}
