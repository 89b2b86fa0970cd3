/*
 * Background dots for parallax scrolling. Each one starts at the given x and a random y in 0..599,
 * with one of four size and speed tiers. Each frame it drifts left at its tier speed and hides
 * itself once it leaves the 1400 by 600 area, and ObjectManager then removes it. Only the largest
 * tier is also shifted by the player's velocity while MovingBeyondBorder is true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    //objects for parallax scrolling
    public class Particle : GameObjects
    {
        /// <summary>
        /// Set false in HandlePosition; ObjectManager removes particles whose flag is false.
        /// </summary>
        public bool isVisible;

        //share one randomizer for all particles
        static Random r = new Random();

        public Particle(Texture2D texture, float posX)
        {
            this.texture = texture;
            this.Position.X = posX;
            Position.Y = r.Next(0, 600);
            Velocity = Vector2.Zero;

            // Must run before GetRectangleForDraw, which takes the rectangle's size from Scale.
            GetRandomSizeAndVelocity();

            sprite = GetRectangleForDraw();

            isVisible = true;
            armed = false;
        }

        public void Update(GameTime gameTime)
        {
            HandlePosition(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The texture is stretched into the sprite rectangle, so Scale acts as a pixel size
            // rather than a multiplier.
            spriteBatch.Draw(texture, sprite, Color.White);
        }

        public override Rectangle GetRectangleForDraw()
        {
            return new Rectangle((int)Position.X, (int)Position.Y, (int)Scale.X, (int)Scale.Y);
        }

        private void HandlePosition(GameTime gameTime)
        {
            //particle has its own speed
            Position.X += Velocity.X * (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            //but if player moves, it is slowed down or speeded up
            if(Game1.Instance.Objects.Player.MovingBeyondBorder())
            {
                // Only the 11-pixel tier passes this check, the same one ObjectManager draws in
                // front.
                if(Scale.X > 10)
                {
                    Position.X -= Game1.Instance.Objects.Player.Velocity.X * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }

            // Only the position is refreshed, truncated to int; the rectangle's size was fixed in
            // the constructor.
            sprite.X = (int)Position.X;
            sprite.Y = (int)Position.Y;

            if (Position.X + this.Scale.X < 0 || Position.X > 1400 ||
               Position.Y + this.Scale.Y < 0 || Position.Y > 600)
                isVisible = false;
             
        }

        private void GetRandomSizeAndVelocity()
        {
            // A draw of 0..49 gives tier a for 0-29 (60%), b for 30-42 (26%), c for 43-48 (12%)
            // and d only for 49 (2%).
            int r = Particle.r.Next(0, 50);
            char c;

            if (r <= 29)
            {
                c = 'a';
            }
            else if (r <= 42)
            {
                c = 'b';
            }
            else if (r <= 48)
            {
                c = 'c';
            }
            else
            {
                c = 'd';
            }

            switch (c)
            {
                case 'a':
                    this.Scale.X = 1;
                    this.Scale.Y = 1;
                    this.Velocity.X = -18f;
                    break;
                case 'b':
                    this.Scale.X = 2;
                    this.Scale.Y = 2;
                    this.Velocity.X = -21f;
                    break;
                case 'c':
                    this.Scale.X = 4;
                    this.Scale.Y = 4;
                    this.Velocity.X = -30f;
                    break;
                case 'd':
                    // At -48 units per second and 1/60 s per frame this tier moves 0.8 units per
                    // frame, against 0.3 for tier a.
                    this.Scale.X = 11;
                    this.Scale.Y = 11;
                    this.Velocity.X = -48f;
                    break;
            }

        }

        public override Vector2 GetMidPoint()
        {
            // Centre of the square: a particle at (100, 50) with Scale 4 gives (102, 52).
            return this.Position + (this.Scale / 2);
        }
    }
}
