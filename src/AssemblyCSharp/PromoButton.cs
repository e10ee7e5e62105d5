/*
 * A fixed-size promo button that shows a language-specific picture and a countdown label in a box
 * in one corner. init builds every child and must run first, since startTimer and updateTimer use
 * the label and its box. startTimer sets the started flag, and until then updateTimer does
 * nothing. Each updateTimer call asks PromoManager.shared for the time left, shows it as hours and
 * minutes, and once it reaches zero has PartyWindow.shared delete this promo.
 */
namespace AssemblyCSharp
{
   public class PromoButton : CustomButton
   {
      private ImageSprite _timerBg;
      private TextField _timer;
      private ImageSprite _icon;
      public bool started;
      public int promoId;
      public PromoButton (int id)
      {
         this.promoId = id;
      }

      public override void init (string state1, string ic = "")
      {
         base.init (state1, ic);
         this.isStatic = true;
         this.width = 385f;
         this.height = 140f;
         this._timerBg = ImageSpriteStack.getImageSprite ("timer_bg");
         this._timerBg.image.type = UnityEngine.UI.Image.Type.Sliced;
         this.addChild (this._timerBg, false);
         this._timer = TextFieldStack.getTextField ();
         this._timer.text = "24:00";
         this._timer.font = TextField.archive;
         this._timer.color = TextField.BLACK;
         this._timer.size = 32;
         // The box takes its size from the sample "24:00" text, padded by 20 in width and 10 in
         // height.
         this._timerBg.width = this._timer.width + 20f;
         this._timerBg.height = this._timer.height + 10f;
         // This puts the box flush with the right edge, offset 10 past the vertical edge.
         this._timerBg.x = this.width - this._timerBg.width;
         this._timerBg.y = this.height - this._timerBg.height + 10f;
         this._timer.x = this._timerBg.x + (this._timerBg.width - this._timer.width) / 2f;
         this._timer.y = this._timerBg.y + (this._timerBg.height - this._timer.height / 1.1f) / 2f;
         this.addChild (this._timer, false);
         // English and German get "en_" or "de_" picture names, while Russian and any other
         // language use the bare name because loc stays empty.
         var loc = string.Empty;
         switch (Strings.language) {
         case "english":
            loc = "en_";
            break;
         case "german":
            loc = "de_";
            break;
         case "russian":
            loc = "";
            break;
         }
         this._icon = ImageSpriteStack.getImageSprite (loc + ic);
         // The icon is scaled to width 330 with its aspect ratio kept, so a 660 by 280 source
         // gives t = 0.5 and a height of 140.
         var t = 330f / this._icon.width;
         this._icon.width = 330f;
         this._icon.height = this._icon.height * t;
         this._icon.x = (this.width - this._icon.width) / 2f;
         this._icon.y = (this.height - this._icon.height) / 2f;
         this.addChild (this._icon, false);
      }

      public void startTimer ()
      {
         this.started = true;
         this._timer.text = "24:00";
         this._timer.x = this._timerBg.x + (this._timerBg.width - this._timer.width) / 2f;
         this._timer.y = this._timerBg.y + 20f + (this._timerBg.height - this._timer.height) / 2f;
      }

      public void updateTimer ()
      {
         if (this.started) {
            var text = string.Empty;
            var time = PromoManager.shared.updatePromoTime (promoId);
            // For example, 5000 seconds gives hour 1, a remainder of 1400 and min 23, so the label
            // reads "01:23". Any leftover seconds are not shown.
            if (time > 0) {
               var hour = time / 3600;
               if (hour < 10) {
                  text = "0" + hour + ":";
               } else {
                  text = hour + ":";
               }
               var minus = time - hour * 60 * 60;
               var min = minus / 60;

               if (min < 10) {
                  text += "0" + min;
               } else {
                  text += min;
               }

               this._timer.text = text;
               // The text width changes, so the label is centered again in the box.
               this._timer.x = this._timerBg.x + (this._timerBg.width - this._timer.width) / 2f;
               this._timer.y = this._timerBg.y + 2f + (this._timerBg.height - this._timer.height / 1.1f) / 2f;
            } else {
               // At zero or below, the label is left unchanged and the promo is removed instead.
               PartyWindow.shared.deletePromo (this.promoId);
            }
         }
      }
   }
}
