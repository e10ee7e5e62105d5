/*
 * Base behaviour for attack visuals: subclasses override the empty virtual hooks, attack() marks
 * it visible, and each frame onUpdate() hides it again once anim plays "hold".
 */
using UnityEngine;
using AssemblyCSharp;
	
	public class AnimationHelper : MonoBehaviour {

	public GameObject effect;
	public GameObject premagic;
	public AnimationObject anim;	
	public bool _visible = false;
	public bool firstFrame = false;
	public Transform attack_point;
	

	public virtual void init() {
	}

	public virtual void attack() {
		_visible = true;
	}

	public virtual void cast() {
	}

	public virtual void stopCast() {
	}

	public virtual void premagicStart() {
	}
	public virtual void premagicStop() {
	}

	public virtual void hide() {
		_visible = false;
	}

	public virtual void onUpdate() {
		if(!_visible || anim == null) {
			return;
		}
		if(anim.isAnimPlaying("hold")) {
			hide();
		} else {
		}
	}

	/// <summary>
	/// Start resets _visible, so an attack() made before Start is undone.
	/// </summary>
	void Start () {
		_visible = false;
	}
	void Update () {
		onUpdate();
	}
}
