/*
 * A fixed-size quest button with the quest name in bold and a small marker image that starts
 * visible only if the quest is fresh. The fresh property reads and writes the marker's visibility
 * directly and never changes quest.
 */
namespace AssemblyCSharp
{
   public class QuestButton : TextButton
   {
      private ImageSprite _fresh;
      public Quest quest;

      public QuestButton (Quest quest)
      {
         this.quest = quest;
         this.init ("quest_btn", string.Empty);
         this.isStatic = true;
         this.width = 619f;
         this.height = 140f;
         this.isOn = false;
         this.label = TextFieldStack.getTextField ();
         this.label.size = 48;
         this.label.fontStyle = UnityEngine.FontStyle.Bold;
         this.addChild (this.label, false);
         this.setText (quest.name);

         this._fresh = ImageSpriteStack.getImageSprite ("quest_n");
         this._fresh.setToSize (64f);

         // This has to follow the marker's creation, because the setter uses _fresh.
         this.fresh = quest.fresh;
         this.addChild(this._fresh, false);
      }

      public bool fresh
      {
         get
         {
            return this._fresh.visible;
         }
         set
         {
            this._fresh.visible = value;
         }
      }
   }
}
