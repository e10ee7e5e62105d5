/*
 * Turns mouse events from a BaseButonInner component on its GameObject into down, over, out and
 * click events, and swaps between a normal and a hover sprite.
 */
using UnityEngine;
using AssemblyCSharp;

public class BaseButton : ASprite
{public delegate void MethodContainer(object sender);
	public event MethodContainer onClick;
	public event MethodContainer onOut;
	public event MethodContainer onOver;
	public event MethodContainer onDown;
	
	protected BaseButonInner inner;
	public BaseHint hint;
	protected string _state;
	protected Sprite texture1;
	protected Sprite texture2;
	protected Sprite texture3;
	
	public BaseButton ()
	{
		_state = "normal";
		// The anim object must already carry a BaseButonInner, or inner is null and the next line
		// throws.
		inner = anim.GetComponent("BaseButonInner") as BaseButonInner;
		inner.gamescript = this;
	}
	
	public virtual void setAnim(string state1,string state2, string state3)
	{
		texture1 = ResMan.getSprite(state1);
		texture2 = ResMan.getSprite(state2);
		texture3 = ResMan.getSprite(state3);
		setTexture(texture1);
	}
	
	
	
	public virtual void OnMouseDown()
	{
		if(onDown != null)
			onDown(this);
			
	}
	
	public virtual void OnMouseOut()
	{
		// The state guard stops repeated out or over events from swapping the sprite or firing
		// handlers again.
		if(_state == "normal")
			return;
			
		_state = "normal";
		setTexture(texture1);
		if(hint!=null)
			hint.hide();
			
		if(onOut != null)
			onOut(this);
	}
	public virtual void OnMouseOver()
	{
		
		if(_state == "hover")
			return;
			
		_state = "hover";
		
		setTexture(texture2);
		if(hint!=null)
			hint.show();
			
		if(onOver!=null)
			onOver(this);
		
	}
	public virtual void OnMouseUp()
	{
		// onClick fires through BaseButonInner.doMouseUp, since that component's own OnMouseUp is
		// empty.
		if(onClick != null)
			onClick(this);
	}
	
	public override void Remove ()
	{
		if(hint != null)
			hint.hide();
		
		base.Remove();
	}
}
