/*
 * Raises a Light's intensity while incAlpha is set and lifetime is not yet negative, then lowers
 * it to zero once lifetime drops below zero; both changes run at fadeValue intensity units per
 * second.
 */
using UnityEngine;

public class LightOffer : MonoBehaviour
{
	private Color _color;
	
	public int endtime;
	public int lifetime;
	private Light _light;
	public float fadeValue;
	public bool incAlpha;
	
	void Start ()
	{
		_light = GetComponent (typeof (Light)) as Light;
	}
	
	void Update ()
	{
		lifetime -= (int)(Time.deltaTime * 1000);
		
		// Once lifetime is negative, the light can only fade out.
		if (lifetime < 0)
			incAlpha = false;
		
		if (incAlpha)
		{
			if (_light.intensity < 1)
				_light.intensity += fadeValue * Time.deltaTime;
		}
		else
		{
			if (lifetime < 0)
				if (_light.intensity > 0)
					_light.intensity -= fadeValue * Time.deltaTime;
				else
					_light.intensity = 0;
		}
	}
	
	public void setTime (int time)
	{
		// Example: with endtime 500, setTime(2000) gives a lifetime of 1500, so the fade-out
		// starts about 1.5 s later.
		lifetime = time - endtime;
	}
}
