using UnityEngine;

/// <summary>
/// Unity component that forwards mouse events to gamescript, which must be set before any event
/// arrives.
/// </summary>
public class BaseButonInner : MonoBehaviour {

	public BaseButton gamescript;
	// Use this for initialization
	void Start () {
	
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showBtn()
	{
	
	}

	void OnMouseDown()
	{

		gamescript.OnMouseDown();

	}
	void OnMouseExit()
	{
				gamescript.OnMouseOut ();
	}
	void OnMouseEnter()
	{
				gamescript.OnMouseOver ();
		
	}
	void OnMouseUp()
	{
	}
	/// <summary>
	/// OnMouseUp does nothing, so a click reaches gamescript only through this method.
	/// </summary>
	public void doMouseUp()
	{
		gamescript.OnMouseUp ();
	}
}
