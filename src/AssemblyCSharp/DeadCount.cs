/*
 * Shows a counter panel with a background and a white number at 40, 40.
 */
namespace AssemblyCSharp
{
	public class DeadCount:BaseGUiContainer
	{
        public TextField num;
        private static DeadCount _instance;
        public DeadCount ():base(string.Empty)
		{			
			x = 40;
			y = 40;
		    ImageSprite bg = ImageSpriteStack.getImageSprite("dead_bg");
		    addChild(bg);
		    bg.width = 188;
		    bg.height = 116;
		    num = TextFieldStack.getTextField();
		    num.text = string.Empty;
		    num.color = TextField.WHITE;
		    num.size = 43;
		    num.x = 105f;
		    num.y = 37f;
		    addChild(num);
		    
		    this.width = bg.width;
      	this.height = bg.height;
		}
		
		/// <summary>
		/// Built on first access and reused after that.
		/// </summary>
		public static DeadCount shared
		{
			get
			{
				if(_instance == null)
				{
					_instance = new DeadCount();
				}
				return _instance;
			}
		}
	}
}
