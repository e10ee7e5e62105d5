/*
 * Coordinates an effect built from several timed child components. It collects every AnimAutoPlay,
 * LightOffer, ParticleEmmiterOffer and AlphaChangeScript under its object, passes setTime on to
 * all of them, and on hide moves each forward and counts down the latest end time before asking
 * Mainn.shared to remove the object. Collection happens lazily and _started records it, so setTime
 * or hide may be called before Unity's Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectOffer : MonoBehaviour
{
	private List<AnimAutoPlay> _autoPlay;
	private List<LightOffer> _lightOffers;
	private List<ParticleEmmiterOffer> _emmitersOffers;
	private List<AlphaChangeScript> _alphaChanges;
	
	public bool autoRemove;
	public string hideAnim = string.Empty;
	
	private Animator _animator;
	private bool _started;
	private bool _hide;
	
	/// <summary>
	/// Milliseconds left before removal once hidden; hide raises it to the largest end time among
	/// the children.
	/// </summary>
	public int time;
	
	void Start ()
	{
		// Skips collecting again if setTime already collected the children before Start.
		if (!_started)
			updateInnerOffers ();
		
		_animator = GetComponent (typeof(Animator)) as Animator;
	}
	
	/// <summary>
	/// Rebuilds all four lists from scratch; for AnimAutoPlay it also adds the components found on
	/// this object itself.
	/// </summary>
	public void updateInnerOffers ()
	{
		_started = true;
			
		_autoPlay = new List<AnimAutoPlay>();
		object[] temp = GetComponentsInChildren (typeof(AnimAutoPlay));
		if (temp != null)
			for (int i = 0; i < temp.Length; i++)
				_autoPlay.Add (temp[i] as AnimAutoPlay);
		temp = GetComponents (typeof(AnimAutoPlay));
		if (temp != null)
			for (int i = 0; i < temp.Length; i++)
				_autoPlay.Add (temp[i] as AnimAutoPlay);
		
		_lightOffers = new List<LightOffer>();
		temp = GetComponentsInChildren (typeof(LightOffer));
		if (temp != null)
			for (int i = 0; i < temp.Length; i++)
				_lightOffers.Add (temp[i] as LightOffer);
		
		_emmitersOffers = new List<ParticleEmmiterOffer>();
		temp = GetComponentsInChildren (typeof(ParticleEmmiterOffer));
		if (temp != null)
			for (int i = 0; i < temp.Length; i++)
				_emmitersOffers.Add (temp[i] as ParticleEmmiterOffer);
		
		_alphaChanges = new List<AlphaChangeScript>();
		temp = GetComponentsInChildren (typeof(AlphaChangeScript));
		if (temp != null)
			for (int i = 0; i < temp.Length; i++)
				_alphaChanges.Add (temp[i] as AlphaChangeScript);
	}
	
	public void setTime (int time)
	{
		if (!_started)
			updateInnerOffers ();
		
		for (int i = 0; i < _autoPlay.Count; i ++)
			_autoPlay[i].setTime(time);
		for (int i = 0; i < _lightOffers.Count; i ++)
			_lightOffers[i].setTime(time);
		for (int i = 0; i < _emmitersOffers.Count; i ++)
			_emmitersOffers[i].setTime(time);
		for (int i = 0; i < _alphaChanges.Count; i ++)
			_alphaChanges[i].setTime(time);
	}
	
	/// <summary>
	/// With no children collected there is nothing to wait for, so the object is removed at once.
	/// </summary>
	public void hide ()
	{
		if (!_started)
		{
			Mainn.shared.removeGameObject(gameObject);
			return;
		}
			
		// Example: time 0 with child end times of 300 and 800 gives 800, so removal happens about
		// 0.8 s later.
		int time = this.time;
		for (int i = 0; i < _autoPlay.Count; i ++)
		{
			_autoPlay[i].setTime(_autoPlay[i].lifetime);
			time = Mathf.Max (time, _autoPlay[i].endtime);
		}
		for (int i = 0; i < _lightOffers.Count; i ++)
		{
			_lightOffers[i].setTime(_lightOffers[i].lifetime);
			time = Mathf.Max (time, _lightOffers[i].endtime);
		}
		for (int i = 0; i < _emmitersOffers.Count; i ++)
		{
			_emmitersOffers[i].setTime(_emmitersOffers[i].lifetime);
			time = Mathf.Max (time, _emmitersOffers[i].endtime);
		}
		for (int i = 0; i < _alphaChanges.Count; i ++)
		{
			_alphaChanges[i].setTime(_alphaChanges[i].lifetime);
			time = Mathf.Max (time, _alphaChanges[i].endtime);
		}
		if (hideAnim != string.Empty && _animator != null)
		{
			_animator.Play (hideAnim);
		}
			
		autoRemove = true;
		this.time = time;
		_hide = true;
	}
	
	void Update ()
	{
		if (_hide)
		{
			// Converts the frame time from seconds to milliseconds to match time.
			time -= (int)(Time.deltaTime * 1000);
			if (time <= 0)
			{
				Mainn.shared.removeGameObject (gameObject);
			}
		}
	}
}
