using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    public class Pause
    {
        private const float OFFSET       = 24;

        private readonly Rectangle field = new Rectangle(0, 0, Game1.GAME_WINDOW_WIDTH, Game1.GAME_WINDOW_HEIGHT);

        private Rectangle sign;

        private float posX;
        private float posY;

        public Button Resume { get; set; }

        public Button Leave { get; set; }

        public void LoadContent()
        {
            posX   = 570;
            posY   = 325;

            // The sign is placed 25 px left of and 74 px above the Resume button, at (545, 251).
            sign   = new Rectangle((int)posX - 25, (int)posY - 24  - 50, (int)Game1.Instance.Textures.PauseSign.Width, (int)Game1.Instance.Textures.PauseSign.Height);

            Resume = new Button(Game1.Instance.Textures.ResumeButton, new Vector2(posX, posY));
            // Leave sits 96 px below Resume.
            Leave  = new Button(Game1.Instance.Textures.LeaveButton, new Vector2(posX, posY + 96));
        }

        /// <summary>
        /// Both buttons must update every paused frame, or GetsActivated keeps its last value.
        /// </summary>
        public void Update()
        {
            Resume.Update();
            Leave.Update();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Game1.Instance.Textures.Field, field, Color.White);
            spriteBatch.Draw(Game1.Instance.Textures.PauseSign, sign, Color.White);

            Resume.Draw(spriteBatch);
            Leave.Draw(spriteBatch);
        }
    }
}
