/*
 * Projectile that moves by its raw Velocity on each update, not scaled by frame time, and hides
 * itself once it leaves the 1400 by 600 area. ObjectManager later drops hidden lasers from its
 * lists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    public class Laser
    {
        public Texture2D texture;
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Origin;
        public float rotation;

        public bool isVisible;

        public readonly float scalingX = 2f;
        public readonly float scalingY = 1.5f;

        public Laser(Texture2D texture, bool visible = false)
        {
            this.texture = texture;
            isVisible = visible;

            // Rotation and drawing pivot on the texture's right edge, three quarters of the way
            // down, rather than on its top-left corner.
            Origin.X = texture.Width;
            Origin.Y = texture.Height * 0.75f;
        }

        public void Update(GameTime gameTime)
        {
            Position.X += Velocity.X;
            Position.Y += Velocity.Y;

            if (Game1.Instance.Objects.Player.MovingBeyondBorder())
            {
                    // Unlike the step above, this shift is scaled by elapsed seconds: a player
                    // Velocity.X of 300 at 1/60 s pulls the laser back 5 units.
                    Position.X -= Game1.Instance.Objects.Player.Velocity.X * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // The bounds use the 2 by 1.5 scaled size, so a laser counts as gone only once its
            // scaled extent has fully passed the left or top edge.
            if (Position.X + texture.Width * scalingX < 0 ||
                Position.X > 1400 ||
                Position.Y + (texture.Height * scalingY) < 0 ||
                Position.Y > 600)
                isVisible = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (isVisible)
                spriteBatch.Draw(this.texture, this.Position, null, Color.White, rotation, Origin, new Vector2(scalingX, scalingY), SpriteEffects.None, 0);
        }
    }
}
