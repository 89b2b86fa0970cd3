/*
 * The pause overlay, with a main page of resume, controls and leave buttons and a controls page
 * with a back button. showControls picks which page is updated and drawn. Game1 reads Resume and
 * Leave after Update to change the game state. LoadContent needs the textures loaded first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    public class Pause
    {
        private Rectangle pauseBackground;
        private Button resume, controls, leave;
        private Rectangle controlsBackground;
        private Button back;

        public Rectangle PauseBackground { get { return pauseBackground; } }
        public Button Resume { get { return resume; } }
        public Button Controls { get { return controls; } }
        public Button Leave { get { return leave; } }
        public Rectangle ControlsBackground { get { return controlsBackground; } }
        public Button Back { get { return back; } }
        public bool ShowControls { get { return showControls; } }

        readonly float posX = 572;
        readonly float posY = 276;
        private const float OFFSET = 24;

        //whether the controls section is on or off
        private bool showControls = false;

        public void LoadContent()
        {
            // This full-window rectangle matches the 1400 by 600 game window.
            pauseBackground = new Rectangle(0, 0, 1400, 600);
            resume = new Button(Game1.Instance.Textures.ResumeButton, new Vector2(posX, posY));
            controls = new Button(Game1.Instance.Textures.ControlsButton, new Vector2(posX, posY + 3 * OFFSET));
            leave = new Button(Game1.Instance.Textures.LeaveButton, new Vector2(posX, posY + 6 * OFFSET));

            controlsBackground = new Rectangle(0, 0, 1400, 600);
            // Back sits where Leave sits, at y 420, and only one of the two pages is shown at a
            // time.
            back = new Button(Game1.Instance.Textures.BackButton, new Vector2(posX, posY + 6 * OFFSET));
        }

        /// <summary>
        /// The shown page's buttons must update every paused frame, or GetsActivated keeps its
        /// last value.
        /// </summary>
        public void Update()
        {
            //on or off state
            if(!showControls)
            {
                resume.Update();
                controls.Update();
                leave.Update();

                // Draw reads showControls after this, so the controls page already shows in this
                // frame's Draw.
                if (controls.GetsActivated)
                    showControls = true;
            }
            else
            {
                back.Update();

                if (back.GetsActivated)
                    showControls = false;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if(showControls)
            {
                // The controls image reuses the same full-window rectangle as the pause
                // background.
                spriteBatch.Draw(Game1.Instance.Textures.ControlsBackground, pauseBackground, Color.White);
                back.Draw(spriteBatch);
            }
            else
            {
                spriteBatch.Draw(Game1.Instance.Textures.PauseBackground, pauseBackground, Color.White);
                resume.Draw(spriteBatch);
                controls.Draw(spriteBatch);
                leave.Draw(spriteBatch);
            }
        }
    }
}
