using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    public class Shield
    {
        private Texture2D texture;
        private Vector2 Position, Scale;
        public bool Active { get; set; }



        //for how long the shield should stay active
        private readonly float duration = 3f;

        //count how much time has happened since shield was activated
        private float timer;

        public Shield()
        {
            texture = Game1.Instance.Textures.ShieldTexture;
            Position = Vector2.Zero;
            Scale.X = texture.Width;
            Scale.Y = texture.Height;

            Active = false;
        }

        public void Update(GameTime gameTime)
        {
            if(Active)
            {
                // The timer only runs while active and resets on expiry, so every activation lasts
                // the full 3 seconds.
                timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                //the shield follows the player
                Position = Game1.Instance.Objects.Player.Position;

                //deactivates if active for an amount of time
                if (timer >= duration)
                {
                    Active = false;
                    timer = 0f;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if(Active)
            {
                spriteBatch.Draw(texture, Position, Color.White);
            }
        }
    }
}
