/*
 * Builds a button showing a localized label, a numeric price, a second localized label and an
 * icon, in that order along one row. All three text labels use grey, size 22 and y = 15, and the
 * icon is centred vertically in the button.
 */
namespace AssemblyCSharp
{
    public class BuyStarsButton:CustomButton
    {
        private int _price;
        public BuyStarsButton(int price) 
        {
            _price = price;
            init ("buyStarsBtn", string.Empty);
            TextField lblFrom = TextFieldStack.getTextField ();
            lblFrom.color = TextField.GREY;
            // Concatenating with string.Empty turns the int price into its text.
            lblFrom.text = string.Empty + price;
            lblFrom.size = 22;
            lblFrom.x = 229;
            lblFrom.y = 15;
            addChild(lblFrom, false);


            TextField lblBurn = TextFieldStack.getTextField ();
            lblBurn.color = TextField.GREY;
            lblBurn.text = Strings.getString("КУПИТЬ");
            lblBurn.size = 22;
            // Centres this label in a 105-wide slot starting at x = 20, using the width measured
            // after the text is set; a width of 45 gives x = 20 + 30 = 50.
            lblBurn.x = 20 + (105-lblBurn.width)/2;
            lblBurn.y = 15;            
            addChild(lblBurn, false);

            TextField lblTo = TextFieldStack.getTextField ();
            lblTo.color = TextField.GREY;
            lblTo.text = Strings.getString("ЗА");
            lblTo.size = 22;
            lblTo.x = 181;
            lblTo.y = 15;            
            addChild(lblTo, false);



            ImageSprite ico = ImageSpriteStack.getImageSprite (GameDataCeeper.socIcoBig);
            ico.x = 259;
            // Centres the icon vertically against the button height; a height of 60 and icon
            // height of 40 give y = 10.
            ico.y = (height - ico.height)/2;
            addChild(ico, false);
        }

        
    }
}
