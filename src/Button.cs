/*
 * An image button that reads the mouse on each Update and records whether it is hovered and
 * whether the latest press began over it, then reports an activation through GetsActivated. Update
 * has to run once per frame before anyone reads GetsActivated or calls Draw, because both the flag
 * and the hover highlight come from the state Update sets. An activation needs the press to start
 * over the button and the release to happen while the mouse is still over it. Both checks use the
 * shared input helper on Game1.Instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace mightymeteors.Files
{
    public class Button
    {
        private readonly Texture2D texture;

        private Vector2 Position;
        /// <summary>
        /// Holds the texture's width and height in pixels and serves as the hit box size, not as a
        /// scale factor.
        /// </summary>
        private Vector2 Scale;

        private float mouseX;
        private float mouseY;
        private bool isClicked;

        private bool getsActivated;
        private bool isHovored;


        public bool GetsActivated
        {
            get { return getsActivated; }
        }

        public Button(Texture2D texture, Vector2 pos)
        {
            this.texture    = texture;
            this.Position   = pos;

            Scale.X         = texture.Width;
            Scale.Y         = texture.Height;
        }


        public void Update()
        {
            mouseX     = Mouse.GetState().X;
            mouseY     = Mouse.GetState().Y;

            isHovored  = MouseInsideButton();

            // isClicked only changes on a frame where a click is reported, so it keeps whether the
            // latest press began over the button until the next press.
            if (Game1.Instance.MouseAndKeys.LeftClick() == true)
                isClicked = MouseClickedInsideButton();

            getsActivated = CheckActivation();

            PlaySoundEffects();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, Position, Color.White);

            // While the button is hovered, the gun texture is drawn on both sides of it, 30 pixels
            // from its edges and centred on its height; the left copy is mirrored.
            if (isHovored == true)
            {
                spriteBatch.Draw(Game1.Instance.Textures.MeteorGunTexture,
                    new Vector2(Position.X - 30 - Game1.Instance.Textures.MeteorGunTexture.Width, Position.Y + Scale.Y / 2 - Game1.Instance.Textures.MeteorGunTexture.Height / 2),
                    new Rectangle(0, 0, Game1.Instance.Textures.MeteorGunTexture.Width, Game1.Instance.Textures.MeteorGunTexture.Height),
                    Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.FlipHorizontally, 0);

                spriteBatch.Draw(Game1.Instance.Textures.MeteorGunTexture,
                    new Vector2(Position.X + Scale.X + 30, Position.Y + Scale.Y / 2 - Game1.Instance.Textures.MeteorGunTexture.Height / 2),
                    Color.White);
            }
        }

        private bool CheckActivation()
        {
            if (isHovored == true && Game1.Instance.MouseAndKeys.LeftClickReleased() == true && isClicked == true)
                return true;

            return false;
        }

        private bool MouseInsideButton()
        {
            // The edges count as inside: a button at X 572 with width 100 accepts mouse X from 572
            // through 672.
            return mouseX >= Position.X &&
                   mouseX <= Position.X + Scale.X &&
                   mouseY >= Position.Y &&
                   mouseY <= Position.Y + Scale.Y;
        }

        private bool MouseClickedInsideButton()
        {
            if (isHovored == true)
                return true;

            return false;
        }
        private void PlaySoundEffects()
        {
            // Both sounds play at volume 0.5 with no pan, and the release sound plays at pitch -1,
            // which is an octave lower.
            if (isHovored == true && Game1.Instance.MouseAndKeys.LeftClick() == true)
                Game1.Instance.Sounds.ClickButton.Play(0.5f, 0.0f, 0.0f);

            if (isHovored == true && Game1.Instance.MouseAndKeys.LeftClickReleased() == true)
                Game1.Instance.Sounds.ReleaseButton.Play(0.5f, -1.0f, 0.0f);
        }


    }
}
