/*
 * Times a dead unit's removal: update subtracts each delta, spawns one death-poof effect and sound
 * 0.2 above the body once 1400 ms have passed, and asks Battle to remove the corpse after 1500 ms.
 * setAnim must run before update, because update reads anim's position.
 */
using UnityEngine;
using System;

namespace AssemblyCSharp {
	public class Corpse {
		public AnimationObject anim;
		public int elapsed;
		public int poofElapsed;
		private Boolean _havePoof;
		
		public Corpse () {
			elapsed = 1500;
			poofElapsed =1400; 
			_havePoof = false;
		}
		public void update(int delta){
			elapsed -= delta;
			poofElapsed -= delta;
			if (poofElapsed <= 0 && !_havePoof){
				_havePoof = true;
				GameObject obj  = Mainn.shared.addGameObject("Models/effects/death_poof");
				
				SoundManager.playSound("steam_disapp2");
				
				Vector3 pos = anim.transform.localPosition;
				pos.y += 0.2f;
				obj.transform.localPosition = pos;
			}
			if (elapsed <= 0) {
				Battle.shared.removeCorpse (this);
			}
		}
		public void setAnim(AnimationObject avatar){
			anim =avatar;
			// A body still playing onecast keeps that animation; otherwise dead plays once.
			if (anim.isAnimPlaying ("onecast")) {
				
			}else {
				anim.playAnim ("dead", false, false, 0.1f);
			}
			_x = anim.X;
			_y = anim.Y;
			_z = anim.Z;
		}
		private float _x;
		private float _y;
		private float _z;
		public float x {
			get { 
				return _x;
			} 
			
			// These setters also move anim, so they need setAnim first.
			set { 
				_x = value;
				anim.X = _x;
			} 
		}
		public float y {
			get { 
				return _y;
			} 
			
			set { 
				_y = value;
				anim.Y = _y;
			} 
		}
		public float z {
			get { 
				return _z;
			} 
			
			set { 
				_z = value;
				anim.Z = _z;
			} 
		}
	}
}
