/*
 * The main menu, with a title page holding play, credits and exit buttons and a credits page
 * holding a back button. Update and Draw handle only the page that showCredits selects, so buttons
 * on the hidden page keep their last state. Game1 reads Play and Exit after Update to change the
 * game state. LoadContent needs the textures loaded first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    public class Menu
    {
        private Rectangle fullscreen;
        private Rectangle title;
        private Rectangle creditScreen;
        private Rectangle raltavexCredits;

        private Button play;
        private Button credits;
        private Button backToMenu;
        private Button exit;

        private bool showCredits;

        private const float OFFSET = 24;
        private readonly float posX = 572;
        /// <summary>
        /// The buttons stack in steps of OFFSET from y 276: play at 276, credits at 348, exit at
        /// 420 and back at 444.
        /// </summary>
        private readonly float posY = 300 - OFFSET;

        public Button Play
        {
            get { return play; }
        }

        public Button Credits
        {
            get { return credits; }
        }

        public Button BackToMenu
        {
            get { return backToMenu; }
        }

        public Button Exit
        {
            get { return exit; }
        }

        public bool ShowCredits
        {
            get { return showCredits; }
        }

        public void LoadContent()
        {
            fullscreen   = new Rectangle(0, 0, Game1.GAME_WINDOW_WIDTH, Game1.GAME_WINDOW_HEIGHT);
            // The title, the credits page and the credits overlay all use a rectangle that fills
            // the whole window.
            title        = fullscreen;

            play         = new Button(Game1.Instance.Textures.PlayButton, new Vector2(posX, posY));
            credits      = new Button(Game1.Instance.Textures.CreditButton, new Vector2(posX, posY + (OFFSET * 3)));
            exit         = new Button(Game1.Instance.Textures.ExitButton, new Vector2(posX, posY + (OFFSET * 6)));
            backToMenu   = new Button(Game1.Instance.Textures.BackToMenuButton, new Vector2(posX, posY + (OFFSET * 7)));

            creditScreen = fullscreen;
            raltavexCredits   = fullscreen;
        }

        public
        
        void Update()
        {
            if (showCredits == false)
            {
                play.Update();
                credits.Update();
                exit.Update();

                if (credits.GetsActivated == true)
                {
                    showCredits = true;
                    return;
                }
            }

            else
            {
                backToMenu.Update();

                // Leaving the credits page takes effect on the next Update, when the title page
                // buttons start updating again.
                if (backToMenu.GetsActivated == true)
                    showCredits = false;
            }
                
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (showCredits == false)
            {
                play.Draw(spriteBatch);
                credits.Draw(spriteBatch);
                exit.Draw(spriteBatch);

                // These are drawn after the buttons, so with SpriteBatch's default ordering these
                // full-window images lie over the buttons.
                spriteBatch.Draw(Game1.Instance.Textures.Title, title, Color.White);
                spriteBatch.Draw(Game1.Instance.Textures.RaltavexCredits, raltavexCredits, Color.White);
            }

            else
            {
                spriteBatch.Draw(Game1.Instance.Textures.CreditScreen, creditScreen, Color.White);
                backToMenu.Draw(spriteBatch);
            }
        }
    }
}
