/*
 * A gun sprite attached to an owner, which is either the player or a meteor. On each Update it
 * copies the owner's velocity and moves by it. For a player owner it then snaps beside the player,
 * and after that it sets its rotation. For the player the rotation comes from the direction
 * between the mouse and the gun; for a meteor it comes from the direction between the meteor and
 * the player. Draw picks the flip and the scale by owner type. Any other owner type is moved but
 * never positioned, rotated or drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace mightymeteors.Files
{
    public class Gun : GameObjects
    {
        private readonly GameObjects owner;
        private float rotation;


        public float Rotation
        {
            get { return rotation; }
        }

        public Gun(Texture2D texture, GameObjects owner, Vector2 pos)
        {
            this.texture    = texture;
            this.owner      = owner;
            this.Position   = pos;

            Scale.X         = texture.Width;
            Scale.Y         = texture.Height;

            // Origin is half the texture size, so rotating and drawing centre on the texture's
            // middle.
            Origin          = Scale / 2;

            Velocity        = owner.Velocity;
            sprite          = GetRectangleForDraw();

            armed           = false;
        }

        public void Update(GameTime gameTime)
        {
            Velocity = owner.Velocity;
            // The gun moves by velocity times the seconds since the last frame; for a gun owned by
            // a meteor this is its only movement.
            Position += Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;

            sprite.X = (int)Position.X;
            sprite.Y = (int)Position.Y;

            HandlePosition();
            Rotate();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (IsPlayerOwner() == true)
            {
                if (Game1.Instance.Objects.Player.facingRight == true)
                    spriteBatch.Draw(texture, Position, null, Color.White, rotation, Origin, 1f, SpriteEffects.FlipVertically, 0f);
                else
                    spriteBatch.Draw(texture, Position, null, Color.White, rotation, Origin, 1f, SpriteEffects.None, 0f);
            }

            if (IsMeteorOwner() == true)
                spriteBatch.Draw(texture, Position, null, Color.White, rotation, Origin, 1.5f, SpriteEffects.None, 0f);

        }

        public override Rectangle GetRectangleForDraw()
        {
            return new Rectangle((int)Position.X, (int)Position.Y, (int)Scale.X, (int)Scale.Y);
        }

        private void HandlePosition()
        {
            if (IsPlayerOwner() == true)
            {
                // Worked X example: an owner midpoint of 100 with width 40 puts the gun at 120
                // when facing right, or at 80 when facing left.
                if (owner.GetMidPoint().X != GetMidPoint().X + owner.Scale.X)
                {
                    Position.X = owner.GetMidPoint().X + owner.Scale.X / 2;

                    if (Game1.Instance.Objects.Player.facingRight == false)
                        Position.X -= owner.Scale.X;
                }

                if (owner.GetMidPoint().Y != GetMidPoint().Y)
                    Position.Y = owner.GetMidPoint().Y;
            }
        }

        private void Rotate()
        {
            if (IsPlayerOwner() == true)
            {
                // This is the vector from the mouse to the gun; Atan2 turns it into radians
                // between -π and π.
                Vector2 v = Position - new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
                rotation = (float)Math.Atan2(v.Y, v.X);
            }
            
            if (IsMeteorOwner() == true)
            {
                Vector2 v = Game1.Instance.Objects.Player.GetMidPoint() - owner.GetMidPoint();
                rotation = (float)Math.Atan2(v.Y, v.X);
            }
                
        }

        private bool IsPlayerOwner()
        {
            // The check is an exact type match, so a subclass of Player or Meteor matches neither
            // check.
            return owner.GetType() == typeof(Player);
        }

        private bool IsMeteorOwner()
        {
            return owner.GetType() == typeof(Meteor);
        }

        public override Vector2 GetMidPoint()
        {
            return Position + Scale / 2;
        }
    }
}
