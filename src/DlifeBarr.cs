/*
 * Drives a life bar built from child objects named redline and greenline; init must run before
 * setValue or setWidth because it finds them. setValue scales greenline along x by the fraction
 * and swaps its sprite across three color bands.
 */
using UnityEngine;
using AssemblyCSharp;

public class DlifeBarr:MonoBehaviour {
	
	private GameObject _object;
	private string _color;
	
	private GameObject _redline;
	private GameObject _greenline;
	public float persent;
	
	private float _max_width;
	private float _width;
	
	public DlifeBarr(){}
	
	private void Start () {
		
	}
	
	public void init(){
		_object = gameObject;
		
		_redline = gameObject.transform.Find("redline").gameObject;
		_greenline = gameObject.transform.Find("greenline").gameObject;
		
		_width = 38;
		_max_width = 38;
		_color = "lifebar_1";
		persent = 1;
	}
	
	void Update () {
	}
	
	public void setValue(float value) {
		persent = value;
		// Values above 0.66, and 0 or less, use lifebar_1; e.g. 0.5 gives lifebar_2 and 0.2 gives
		// lifebar_3.
		if (persent > 0 && persent <= 0.33f) {
			setColor("lifebar_3");
		}else if (persent>0.33f && persent <=0.66f) {
			setColor("lifebar_2");
		}else {
			setColor("lifebar_1");
		}
		redraw();
	}
	
	private void redraw() {
		_greenline.transform.localScale = new Vector3(persent, 1, 1);
	}
	
	public void setWidth(float w) {
		_width = w;
		_max_width = w;
		redraw ();
	}
	
	private void setColor(string color){
		if (color == _color) {
			return;
		}
		_color = color;
		(_greenline.GetComponent<Renderer>() as SpriteRenderer).sprite = ResMan.getSprite(_color);
	}
}
