using UnityEngine;

public class Stretched: MonoBehaviour {

	private Transform parentT;
	private Transform tr;
	
	void Start() {
		tr = transform;
	}

	void LateUpdate() {
		Vector3 cameraPos = Mainn.main_camera.transform.position;

		Vector3 dir = cameraPos - tr.position;
		Quaternion rot = Quaternion.LookRotation(dir);      
		// Turns 90 degrees on X so the object's up axis, rather than its forward axis, faces
		// the camera.
		rot.eulerAngles = new Vector3(rot.eulerAngles.x+90f, rot.eulerAngles.y, rot.eulerAngles.z);       
		
		tr.rotation = rot;
	}
}
