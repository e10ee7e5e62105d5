/*
 * An image that shows its hint while the pointer is over it and hides it when the pointer leaves.
 * With no hint, nothing happens.
 */
namespace AssemblyCSharp
{
   public class RewardPic : ImageSprite
   {
      public BaseHint hint;

      public RewardPic ()
      {
         this.mouseEnabled = true;
      }

      protected override void mouseOver ()
      {
         if (hint != null) {
            hint.show ();
         }
      }

      protected override void mouseOut ()
      {
         if (hint != null) {
            hint.hide ();
         }
      }
   }
}
