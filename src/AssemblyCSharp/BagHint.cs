using UnityEngine;
using AssemblyCSharp;

namespace AssemblyCSharp
{
	/// <summary>
	/// Item hint with name, description and prices. Every text field is taken from the
	/// TextFieldStack pool.
	/// </summary>
	public class BagHint : BaseHint
	{
		private TextField _name;
		private TextField _description;
		private TextField _mifrilPrice;
		private TextField _vkPrice;
		private ImageSprite _mifril;
		private ImageSprite _vk;
		
		private ImageSprite _bg;
		public BagHint ()
		{
			_bg = ImageSpriteStack.getImageSprite("hint1");
			_bg.image.type = UnityEngine.UI.Image.Type.Sliced;
			_bg.width = 220;
			// height here is the hint's own height before any content has been laid out.
			_bg.height = height;
			addChild(_bg);
			
			_name = TextFieldStack.getTextField();
			_name.size = 20;
			// _name has no text yet, so this centres on the width of an empty label. The fields
			// below are centred on their own 200 width.
			_name.x = (_bg.width - _name.width) / 2;
			_name.y = 0;
			_name.uitext.alignment = TextAnchor.MiddleCenter;
			addChild(_name);
			
			_description = TextFieldStack.getTextField();
			_description.size = 15;
			_description.width = 200;
			_description.x = (_bg.width - _description.width) / 2;
			_description.y = _name.y + _name.height + 5;
			_description.uitext.alignment = TextAnchor.MiddleCenter;
			addChild(_description);

			_mifrilPrice = TextFieldStack.getTextField();
			_mifrilPrice.size = 15;
			_mifrilPrice.width = 200;
			_mifrilPrice.x = (_bg.width - _mifrilPrice.width) / 2;
			_mifrilPrice.y = _description.y + _description.height + 5;
			_mifrilPrice.uitext.alignment = TextAnchor.MiddleCenter;

			_vkPrice = TextFieldStack.getTextField();
			_vkPrice.size = 15;
			_vkPrice.width = 200;
			_vkPrice.x = (_bg.width - _vkPrice.width) / 2;
			_vkPrice.y = _mifrilPrice.y + _mifrilPrice.height + 5;
			_vkPrice.uitext.alignment = TextAnchor.MiddleCenter;
			
			_mifril = ImageSpriteStack.getImageSprite(string.Empty);
			_vk = ImageSpriteStack.getImageSprite(string.Empty);
		}
		
		private Item item;
		public void init(Item item)
		{
			this.item = item;
			this._name.text = item.name;
			this._description.text = item.description;
			// A price field is attached only for a positive cost, and one attached by an earlier
			// init is taken off otherwise.
			if(item.mifrilCost > 0)
			{
				_mifrilPrice.text = item.mifrilCost + string.Empty;
				addChild(_mifrilPrice);
			}
			else
			{
				removeChild(_mifrilPrice);
			}
			if(item.vkCost > 0)
			{
				_vkPrice.text = item.vkCost + string.Empty;
				addChild(_vkPrice);
			}
			else
			{
				removeChild(_vkPrice);
			}
		}
	}
}
