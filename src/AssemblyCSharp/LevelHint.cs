/*
 * A single lazily created text panel that shows one hint near the bottom of the screen:
 * LevelHintManager sets its text, show places it and adds it to the top GUI layer, and hide
 * removes it again.
 */
namespace AssemblyCSharp
{
	public class LevelHint : BaseGUiContainer
	{
		private static LevelHint _instance;

		private TextField _text;

		/// <summary>
		/// Builds a bold, white, 32-point multiline label 950 wide and sizes the container to 950
		/// by 56 before the first updatePos call.
		/// </summary>
		public LevelHint () : base (string.Empty)
		{
			_text = TextFieldStack.getTextField();
			_text.text = string.Empty;
			_text.color = TextField.WHITE;
			_text.size = 32;
			_text.fontStyle = UnityEngine.FontStyle.Bold;
			_text.width = 950;
			
			width = _text.width;
			height = 56;
			
			_text.multiline = true;
			_text.uitext.alignment = UnityEngine.TextAnchor.MiddleCenter;
			addChild(_text);
			name = "LEVEL_HINT";
			
			updatePos();
		}
		
		public static LevelHint shared
		{
			get { 
				if(_instance == null)
					_instance = new LevelHint();
				return _instance;
			}
		}
		
		public string text 
		{
			get {
				return _text.text;
			}
			set {
				_text.text = value;
			}
		}

		public void show()
		{
			visible = true;

			// Uses a different rule from updatePos: 45 pixels plus Mainn.height_border above the
			// bottom of current_height, and centred within 1920.
			y = GameDataCeeper.current_height - _text.height - 45 - Mainn.height_border;
			x = ( GameDataCeeper.default_width - _text.width ) / 2;
			
			GUIManager.topLayer.addChild(this);
		}
		
		/// <summary>
		/// In windowed mode, x = (1920 - 950) / 2 = 485 and y = 1080 - 56 - 97 = 927; in fullscreen
		/// the larger of the desktop and window sizes is used, so the panel centres on the real
		/// screen.
		/// </summary>
		public void updatePos()
		{
			int gap = 97;
			
			if(Mainn._fullscreen) {
				
				int kwidth = UnityEngine.Screen.currentResolution.width > UnityEngine.Screen.width ? UnityEngine.Screen.currentResolution.width : UnityEngine.Screen.width;
				int kheight = UnityEngine.Screen.currentResolution.height > UnityEngine.Screen.height ? UnityEngine.Screen.currentResolution.height : UnityEngine.Screen.height;
				
				x = (kwidth - width) / 2;
				y = kheight - height - gap;
			}
			else
			{
				x = (GameDataCeeper.default_width - width) / 2;
				y = GameDataCeeper.default_height - height - gap;
			}
		}

		public void hide()
		{
			visible = false;
			GUIManager.topLayer.removeChild(this);
		}
	}
}
