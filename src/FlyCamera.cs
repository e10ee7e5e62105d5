using UnityEngine;

// Free-fly camera: while enabled, WASD moves the camera along its view at speed units per second.
public class FlyCamera : MonoBehaviour
{
	public float speed = 2f;

	void Update ()
	{
		Vector3 move = new Vector3 (0, 0, 0);
		if (Input.GetKey (KeyCode.W)) move += transform.forward;
		if (Input.GetKey (KeyCode.S)) move -= transform.forward;
		if (Input.GetKey (KeyCode.D)) move += transform.right;
		if (Input.GetKey (KeyCode.A)) move -= transform.right;
		transform.position += move * speed * Time.deltaTime;
	}
}
