using UnityEngine;

public class ParticleEmmiterOffer : MonoBehaviour
{
	public int endtime;
	public int lifetime;
	private ParticleSystem _particles;
	
	void Start ()
	{
		_particles = GetComponent (typeof (ParticleSystem)) as ParticleSystem;
	}
	
	void Update ()
	{
		// Once lifetime is negative the emitter stops emitting; live particles run out.
		lifetime -= (int)(Time.deltaTime * 1000);
		
		if (lifetime < 0)
			_particles.enableEmission = false;
	}
	
	public void setTime (int time)
	{
		lifetime = time - endtime;
	}
}
