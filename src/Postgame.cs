using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;

namespace mightymeteors.Files
{
    public class Postgame
    {
        private Rectangle field;
        private Rectangle result;


        private float posX;
        private float posY;

        public Button PlayAgain
        {
            get; set;
        }

        public Button BackToMenu
        {
            get; set;
        }

        public void LoadContent()
        {
            field   = new Rectangle(0, 0, Game1.GAME_WINDOW_WIDTH, Game1.GAME_WINDOW_HEIGHT);

            posX   = 572;
            posY   = 425;

            // The result panel sits 25 px left of and 74 px above Play Again.
            result = new Rectangle((int)posX - 25, (int)posY - 74, (int)Game1.Instance.Textures.Result.Width, (int)Game1.Instance.Textures.Result.Height);

            PlayAgain  = new Button(Game1.Instance.Textures.PlayButton, new Vector2(posX, posY));
            BackToMenu = new Button(Game1.Instance.Textures.BackToMenuButton, new Vector2(posX, posY + 72));
        }

        public void Update()
        {
            PlayAgain.Update();
            BackToMenu.Update();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Game1.Instance.Textures.Field, field, Color.White);
            spriteBatch.Draw(Game1.Instance.Textures.Result, result, Color.White);
            // The text is centred on the panel using the smaller of the panel width and the text
            // width, then nudged 16 px right, so an over-wide line starts at the panel's left edge
            // plus 16.
            spriteBatch.DrawString(Game1.Instance.Textures.XenGalaxy,
                    "You traveled " + (int)Game1.Instance.Objects.Player.DistanceTravalled + " meters.",
                    new Vector2(result.Center.X - Game1.Instance.Calculator.Min(
                                Game1.Instance.Textures.Result.Width,
                                Game1.Instance.Textures.XenGalaxy.MeasureString("You traveled " + (int)Game1.Instance.Objects.Player.DistanceTravalled + " meters.").X) / 2 + 16,
                                result.Center.Y - 10),
                    Color.White);

            PlayAgain.Draw(spriteBatch);
            BackToMenu.Draw(spriteBatch);
        }
    }
}
