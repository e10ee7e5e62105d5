/*
 * Builds a tree of UI nodes, each wrapping a GameObject cloned from a prefab and kept in step with
 * it through both the _childrens list and the Transform hierarchy. Local geometry lives in _rect.
 * _screenRect is that rect moved through every ancestor's offset and scale and pushed down to
 * descendants; it is the area used for hover and click tests. Each frame, update walks down the
 * tree, MouseOverUpdate tracks hover and press, and checkClick hands a click to one claiming node,
 * using the static flags in GUIManager. A node removed from a parent is parked in
 * GUIManager.basket instead of being left loose. The public y grows downward, while the stored _y
 * is its negation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
namespace AssemblyCSharp
{
	public class BaseGUiContainer
	{
		protected float _rotation;
		protected float _x;
		protected float _y;
		protected Vector2 _anchoredPos;
		public bool pixel_perfect;
		public bool destroyed;
		public int data_id;
		public string prefub_name;
		protected bool _on_screen;
		protected bool _mouseDown;
		protected bool _mouseOver;
		protected bool _mouseOut;
		protected bool _mouseUp;
		protected float _scale;
		protected bool _visible;
		public bool mouseChildren;
		public GameObject gameobject;
		float _min_x;
		float _min_y;
		
		protected float _width;
		protected float _height;
		string _name;
		public bool mouseEnabled;
		public Rect _rect;
		public Rect _screenRect;
		public BaseGUiContainer parent;
		public delegate void MethodContainer(object sender);
		protected List<BaseGUiContainer> _childrens;
		
		public event MethodContainer onClick;
		public event MethodContainer onOut;
		public event MethodContainer onOver;
		public event MethodContainer onDown;
		public event MethodContainer onUp;
		public event MethodContainer onStageUp;
		public event MethodContainer onRemove;
		public event MethodContainer onStageRemove;
		/// <summary>
		/// initObject is virtual and runs here, before any derived constructor body, so it must
		/// create gameobject before the basket's addChild reparents it.
		/// </summary>
		public BaseGUiContainer(string prefub="")
		{
			destroyed=false;
			pixel_perfect = true;
			prefub_name = prefub;
			mouseChildren = true;
			_childrens = new List<BaseGUiContainer>();
			_screenRect = new Rect();
			_rect= new Rect();
			_visible=true;
			_scale=1f;
			initObject();
			_mouseOut=false;
			_mouseOver=false;
			on_screen=false;
			data_id=0;
			// Without a prefab name the node gets a 1×1 rect. A named prefab leaves _width and
			// _height at 0 until they are set.
			if(prefub==string.Empty)
			{
				width=1;
				height=1;
			}
			// Every node created after the basket exists starts parked in it, so its parent is
			// non-null from the start. The GUIManager layers are built before the basket and start
			// without a parent.
			if(GUIManager.basket!=null)
				GUIManager.basket.addChild(this);
		}
		
		/// <summary>
		/// An empty prefab name falls back to the generic "ui/uicontainer" prefab. Subclasses
		/// override this to load their own prefab.
		/// </summary>
		public virtual void initObject(){
			if(prefub_name!=string.Empty)
			{
				gameobject = Mainn.shared.addGameObject(prefub_name);
			} else {
				gameobject = Mainn.shared.addGameObject("ui/uicontainer");
			}
		}	
		
		/// <summary>
		/// Recurses in list order and does not check visibility. Hidden nodes are still updated.
		/// </summary>
		public virtual void update()
		{		
			for(int i=0;i<_childrens.Count;i++){
				_childrens[i].update();
			}
		}
		
		/// <summary>
		/// A hidden node skips its whole subtree. The node tests itself before its children, and
		/// the children are visited from the last added to the first.
		/// </summary>
		public virtual void MouseOverUpdate()
		{
			if(! _visible)
				return;
			
			checkMouse();
			for(int i=_childrens.Count-1;i>=0;i--){
				_childrens[i].MouseOverUpdate();
			}
		}
		
		/// <summary>
		/// Example: when the pointer enters the rect, mouseOver fires once; while it stays, nothing
		/// fires; when it leaves, mouseOut fires once. This base version never sets hasMouseOver,
		/// so a plain container does not take hover away from nodes tested after it.
		/// </summary>
		protected virtual void checkMouse()
		{
			if(GUIManager.hasMouseOver)
			{
				if(_mouseOver)
				{
					_mouseOver=false;
					mouseOut();
				}
				return;
			}
			
			if(_screenRect.Contains(GUIManager.mousePosition))
			{
				if(!_mouseOver)
				{
					_mouseOver=true;
					mouseOver();
				}else
				{
					_mouseOver=true;
				}
				// Presses count only while the pointer is inside the rect. The _mouseDown latch in
				// mouseDown and mouseUp stops a press from firing twice.
				if(Input.GetMouseButtonDown(0))
				{
					mouseDown();
				}
				if(Input.GetMouseButtonUp(0))
				{
					mouseUp();
				}
				
			}else if(_mouseOver)
			{
				_mouseOver=false;
				mouseOut();
			}else
			{
				_mouseOver=false;
			}	
		}
		
		/// <summary>
		/// Detaching a child from a normal parent parks it in the basket. The loop then removes it
		/// from the basket too, running twice in total.
		/// </summary>
		public virtual void addChild(BaseGUiContainer child,bool back=false)
		{
			// Removing parks the child in the basket; removing it from there leaves it parentless.
			while(child.parent!=null)
			{
				child.parent.removeChild(child);
			}
			
			_childrens.Add(child);
			
			child.parent=this;
			// SetParent keeps the world position, so the local position and scale are saved first
			// and restored afterwards. This keeps x, y and scale set before adding relative to the
			// new parent.
			Vector2 pos = (child.gameobject.transform as RectTransform).anchoredPosition;
			Vector3 sca = (child.gameobject.transform as RectTransform).localScale;
			child.gameobject.transform.SetParent(gameobject.transform);
			(child.gameobject.transform as RectTransform).anchoredPosition = pos;
			(child.gameobject.transform as RectTransform).localScale = sca;
			// The child takes its screen rect, on_screen and pixel_perfect from its new parent.
			child.updateScreenRect();			
			child.on_screen = on_screen;
			child.pixel_perfect = pixel_perfect;
			
			// back only moves the Transform to the first sibling. _childrens still gets the child
			// at its end.
			if(back)
			{
				child.gameobject.transform.SetAsFirstSibling();
			}
		}	
		/// <summary>
		/// Does nothing unless this node is the child's parent.
		/// </summary>
		public virtual void removeChild(BaseGUiContainer child)
		{
			if(child.parent!=this)
				return;
			
			// A child whose GameObject is already gone is only unlinked. No events fire for it.
			if(child.gameobject==null)
			{
				Debug.Log("remove baseguicontainer "+child.name);
				_childrens.Remove(child);
				child.parent=null;
				return;
			}
			
			Vector2 pos = (child.gameobject.transform as RectTransform).anchoredPosition;
			Vector3 sca = (child.gameobject.transform as RectTransform).localScale;
			_childrens.Remove(child);
			(child.gameobject.transform as RectTransform).SetParent(null);
			child.parent = null;
			(child.gameobject.transform as RectTransform).anchoredPosition = pos;
			(child.gameobject.transform as RectTransform).localScale = sca;
			child.parent=null;
						
			// Order: onRemove fires while the child is unparented, then the child is parked in the
			// basket, then onStageRemove runs through its subtree, and finally the subtree is
			// marked off screen.
			child.pixel_perfect = false;
			if(child.onRemove!=null)
				child.onRemove(child);

			
			// A child removed from elsewhere is parked in the basket rather than left parentless;
			// one removed from the basket leaves it.
			if(this!=GUIManager.basket)
				GUIManager.basket.addChild(child);
			child.onRemoveFromStage();
			child.on_screen = false;		
		}
		
		/// <summary>
		/// An out-of-range index returns null instead of throwing.
		/// </summary>
		public BaseGUiContainer getChild(int index)
		{
			if(index<0 || index>=numChildren)return null;
			
			return _childrens [index];
		}
		
		public bool on_screen
		{
			get
			{
				return _on_screen;
			}
			// The value is copied to the whole subtree.
			set
			{
				_on_screen=value;

				for(int i=0;i<numChildren;i++)
				{
					_childrens[i].on_screen = value;
				}
			}
		}
		
		/// <summary>
		/// Goes depth first: descendants raise onStageRemove before this node does.
		/// </summary>
		public virtual void onRemoveFromStage()
		{			

			for(int i=0;i<_childrens.Count;i++)
			{				
				_childrens[i].onRemoveFromStage();
			}
			
			if(onStageRemove!=null)
				onStageRemove(this);
		}
		
		public bool haveChild(BaseGUiContainer child)
		{
			for(int i=0;i<_childrens.Count;i++)
			{
				if(_childrens[i]==child)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Searches only direct children and returns the first match, or null if none matches.
		/// </summary>
		public BaseGUiContainer getChildByName(string n)
		{
			for(int i=0;i<_childrens.Count;i++)
			{
				if(_childrens[i].name==n)
					return _childrens[i];
			}
			return null;			
		}
		
		public int numChildren
		{
			get
			{
				return _childrens.Count;
			}
		}
		
		/// <summary>
		/// An out-of-range index is ignored.
		/// </summary>
		public void removeChildAt(int index)
		{
			if(_childrens.Count>index && index>=0)
			{
				removeChild(_childrens[index]);
			}
		}
		
		public void removeAllChildren()
		{
			// Each removeChild takes the child out of _childrens, so the loop ends. The children
			// move to the basket (the basket's own leave it) and are not destroyed.
			while(_childrens.Count>0)
			{
				removeChild(_childrens[0]);
			}
		}
		
		/// <summary>
		/// Each destroy calls removeChild on this node, which shrinks the list, so the loop ends.
		/// </summary>
		public void destroyAllChildren()
		{
			while(_childrens.Count>0)
			{
				_childrens[0].destroy();
			}
		}
		
		/// <summary>
		/// Children raise onStageUp before their parent.
		/// </summary>
		public virtual void stageUp()
		{			
			for(int i=0;i<_childrens.Count;i++)
			{				
				_childrens[i].stageUp();
			}			
			if(onStageUp!=null)
				onStageUp(this);	
		}
		
		/// <summary>
		/// One click goes to one claimant per pass: the first node to set GUIManager.hasClick. A
		/// node claims it only if the pointer is inside it, mouseEnabled is true (false by default)
		/// and it is visible. The test runs before its children, so an enabled parent takes clicks
		/// that land over its children.
		/// </summary>
		public virtual void checkClick()
		{
			if(GUIManager.hasClick)
				return;
			
			if(_screenRect.Contains(GUIManager.mousePosition))
			{
				if(mouseEnabled && _visible)
				{
					GUIManager.hasClick=true;
					mousenClick();
					return;
				}
			}
			
			// stopClick stops the click from going down into children.
			if(GUIManager.stopClick)
				return;

			// Children are tried from the last added to the first. The i<Count guard covers click
			// handlers that remove children during the loop. When a descendant claims the click,
			// each ancestor on the path also runs mousenClick, whatever its own mouseEnabled is.
			if(mouseChildren && _visible)
			for(int i=_childrens.Count-1;i>=0;i--)
			{
				if(i<_childrens.Count)
				{
					_childrens[i].checkClick();
				}
				if(GUIManager.hasClick)
				{
					mousenClick();
					return;
				}
			}
			
		}
		
		protected virtual void mousenClick()
		{
			if(onClick!=null)
				onClick(this);
		}
		
		public virtual float rotation
		{
			get{return _rotation;}	
			// Only the Z angle is set, and the hit rect does not rotate.
			set
			{
				_rotation=value;
				Vector3 euler = gameobject.transform.localEulerAngles;
				gameobject.transform.localEulerAngles = new Vector3(euler.x,euler.y,_rotation);
			}
		}
	
		public virtual float width
		{
			get{return _width;}
			// Updates the hit area and, through updateScreenRect, every descendant's area. The
			// RectTransform size is not changed.
			set
			{
				_width=value;
				_rect.width=value;	
				updateScreenRect();
			}
		}
		
		public virtual float height
		{
			get{
				return _height;
			}
			set
			{
				_height=value;
				
				_rect.height=value;
				
				updateScreenRect();
			}
		}
		
		/// <summary>
		/// Each child is first parked in the basket and then destroyed, which takes it back out.
		/// Its GameObject is destroyed on its own before this node's is. Setters that touch
		/// gameobject throw afterwards.
		/// </summary>
		public virtual void destroy()
		{
			// Removing parks this in the basket; removing it from there leaves it parentless.
			while(parent!=null)
				parent.removeChild(this);
			
			while(_childrens.Count>0)
			{
				BaseGUiContainer ch = _childrens[0];
				ch.remove();
				ch.destroy();
			}
			
			Object.DestroyObject(gameobject);
			gameobject=null;
			_on_screen=false;
			parent=null;
		}
		
		/// <summary>
		/// Removes the node from its parent only once, so unless that parent was the basket, the
		/// node stays in the basket with a null GameObject. If the basket later removes it,
		/// removeChild takes its null-GameObject branch. This variant also sets destroyed.
		/// </summary>
		public virtual void destroyMain()
		{
			if(parent!=null)
				parent.removeChild(this);
			
			while(_childrens.Count>0)
			{
				BaseGUiContainer ch = _childrens[0];
				ch.remove();
				ch.destroy();
			}
			Object.DestroyObject(gameobject);
			gameobject=null;
			_on_screen=false;
			destroyed=true;
		}
		
		public virtual float x
		{
			get
			{
				return _x;
			}
			// Writes both _x and _rect.x, so p.x and p._rect.x agree in updateScreenRectX.
			set
			{
				_x=value;
					_rect.x=_x;
					updatepos();
					updateScreenRectX();
			}
		}
		
		public virtual float y
		{
			get
			{
				return -_y;
			}
			// Example: y=30 stores _y=-30, and the anchored position's Y becomes -30 because
			// Unity's Y axis points up. The getter returns 30 again, and _rect.y holds 30.
			set
			{
				_y=-value;
					_rect.y=y;
					updatepos();
					updateScreenRectY();
				
			}
		}

		public virtual bool visible
		{
			get
			{
				return _visible;
			}
			// Does nothing if the value is unchanged. Otherwise it toggles the GameObject's active
			// state. Hidden nodes skip hover and click tests but still get update.
			set
			{
				if(_visible==value)return;
				
				_visible=value;	
				
				_anchoredPos = (gameobject.transform as RectTransform).anchoredPosition;
				
				if(_visible)
				{
					gameobject.SetActive(true);
				}else
				{
					gameobject.SetActive(false);
				}
				
				_anchoredPos = (gameobject.transform as RectTransform).anchoredPosition;
			}
		}
		
		/// <summary>
		/// With pixel_perfect the (int) cast cuts toward zero: _x=10.7 gives 10, and _y=-5.6 gives
		/// -5. removeChild clears the flag, and addChild copies it from the new parent.
		/// </summary>
		protected virtual void updatepos()
		{
			if(pixel_perfect)
			{
				(gameobject.transform as RectTransform).anchoredPosition = new Vector3((int)_x,(int)_y);
			}else
			{
				(gameobject.transform as RectTransform).anchoredPosition = new Vector3(_x,_y);
			}
			
		}
		public virtual float scale
		{
			get{return _scale;}
			set
			{
				_scale=value;
				(gameobject.transform as RectTransform).localScale = new Vector3(_scale,_scale,_scale);
				
				// The hit area, with the ancestors' scales, and the children's follow the scale.
				updateScreenRect();
			}
		}
		
		/// <summary>
		/// Own size is scaled by own scale. Then, for each ancestor from nearest to root, position
		/// = position*scale + offset and size *= scale. Example: x=10, width=20 under a parent at
		/// x=100 with scale 2, under a root at x=0 with scale 1, gives x=120 and width=40. Each
		/// node walks its ancestors, so the cost grows with depth.
		/// </summary>
		public virtual void updateScreenRect()
		{
			_screenRect.x = _rect.x;
			_screenRect.y = _rect.y;
			_screenRect.width = _rect.width*scale;
			_screenRect.height = _rect.height*scale;
			if(parent!=null)
			{
				for(BaseGUiContainer p=parent;p!=null;p=p.parent)
				{
					_screenRect.x = _screenRect.x*p.scale + p._rect.x;
					_screenRect.y = _screenRect.y*p.scale + p._rect.y;
					_screenRect.width*=p.scale;
					_screenRect.height*=p.scale;
				}
			}
			for(int i=0;i<_childrens.Count;i++)
			{
				_childrens[i].updateScreenRect();
			}
		}
		
		/// <summary>
		/// Recomputes only X for this subtree, using the ancestors' x and scale. Width is left
		/// alone.
		/// </summary>
		public virtual void updateScreenRectX()
		{
			_screenRect.x = _rect.x;
			if(parent!=null)
			{
				for(BaseGUiContainer p=parent;p!=null;p=p.parent)
				{
					_screenRect.x = _screenRect.x*p.scale + p.x;
				}
			}
			
			for(int i=0;i<_childrens.Count;i++)
			{
				_childrens[i].updateScreenRectX();
			}
		}
		
		/// <summary>
		/// Like updateScreenRectX, but for Y, with the ancestors' public y.
		/// </summary>
		public virtual void updateScreenRectY()
		{
			_screenRect.y = _rect.y;
			if(parent!=null)
			{
				for(BaseGUiContainer p=parent;p!=null;p=p.parent)
				{					
					_screenRect.y = _screenRect.y*p.scale + p.y;	
				}
			}
			for(int i=0;i<_childrens.Count;i++)
			{
				_childrens[i].updateScreenRectY();
			}
		}
		
		/// <summary>
		/// onDown fires once, then not again until a mouseUp clears the latch.
		/// </summary>
		protected virtual void mouseDown()
		{
			if(_mouseDown)return;
			_mouseDown=true;
			if(onDown!=null)
				onDown(this);
		}
		
		/// <summary>
		/// A release with no press seen over this node raises nothing. A press released outside
		/// keeps _mouseDown set until the next release inside.
		/// </summary>
		protected virtual void mouseUp()
		{
			if(!_mouseDown)
				return;
			
			_mouseDown=false;
			if(onUp!=null)
				onUp(this);
		}
		
		/// <summary>
		/// A node with no parent still raises onRemove and the stage-removal events, and it ends up
		/// parked in the basket.
		/// </summary>
		public virtual void remove(){
			if(parent!=null){
				parent.removeChild(this);
			}else
			{
				if(onRemove!=null)
					onRemove(this);
				
				GUIManager.basket.addChild(this);
				onRemoveFromStage();
				on_screen = false;
			}
		}
		
		protected virtual void mouseOver()
		{
			
			if(onOver!=null)
				onOver(this);
		}
		
		protected virtual void mouseOut()
		{			
			if(onOut!=null)
				onOut(this);
		}	
		
		/// <summary>
		/// Fires onOut even if the node was not hovered.
		/// </summary>
		public void forseMouseOut()
		{
			_mouseOver=false;
			mouseOut();
		}
		
		
		public string name
		{
			get{
				return _name;
			}
			// The name is copied to the GameObject when one exists, which makes it visible in the
			// scene hierarchy.
			set
			{
				_name=value;
				if(gameobject!=null)
				{
					gameobject.name = _name;
				}
			}
			
		}
		
		/// <summary>
		/// Inside the class, e.g. onClick -= onClick subtracts the whole current invocation list,
		/// so each loop normally runs once.
		/// </summary>
		public void removeEvents()
		{
			while(onClick!=null)
				onClick-=onClick;
			while(onOver!=null)
				onOver-=onOver;
			while(onOut!=null)
				onOut-=onOut;
			while(onDown!=null)
				onDown-=onDown;
			while(onUp!=null)
				onUp-=onUp;
			while(onRemove!=null)
				onRemove-=onRemove;
			
			while(onStageUp!=null)
				onStageUp-=onStageUp;
		}	
		
		/// <summary>
		/// Swaps both the list entries and the Transform sibling indices. Indices outside
		/// _childrens throw from the List indexer.
		/// </summary>
		public virtual void swapChildrens(int index1, int index2)
		{
			BaseGUiContainer ch1 = _childrens[index1];
			BaseGUiContainer ch2 = _childrens[index2];
			
			
			(ch1.gameobject.transform as RectTransform).SetSiblingIndex(index2);
			(ch2.gameobject.transform as RectTransform).SetSiblingIndex(index1);
			
			_childrens[index2] = ch1;
			_childrens[index1] = ch2;
		}
		public virtual void checkMouseOver(){}
		public virtual void checkMouseOut(){}
	}
}
