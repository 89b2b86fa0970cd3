/*
 * Draws the in-game heads-up display: the travelled distance in the top-left corner and a row
 * along the bottom. The bottom row holds a fuel icon and bar, a gun icon and reload bar, and one
 * shield icon per entry in the player's Shields. LoadContent places the bars and needs the
 * textures and the player to exist already. Update resizes the bars from the player each frame,
 * and Draw colours them by their widths. Horizontal positions are chained from MARGIN, RECT_WIDTH
 * and the icon widths, so changing one of them moves everything to its right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace mightymeteors.Files
{
    public class HUD
    {
        private const float MARGIN       = 50;
        private const float GAP          = 7.5f;
        private const float RECT_WIDTH   = 100;
        private const float GUN_ROTATION = -0.81f;

        private Rectangle Fuel;
        private Rectangle Reload;
        private Rectangle Shield;

        public void LoadContent()
        {
            // The fuel bar's width equals CurrentFuel in pixels, so one unit of fuel is one pixel.
            Fuel = new Rectangle(
                (int)(MARGIN + Game1.Instance.Textures.FuelIconTexture.Width),
                542,
                (int)Game1.Instance.Objects.Player.CurrentFuel,
                15);

            Reload = new Rectangle(
                (int)(MARGIN + Game1.Instance.Textures.FuelIconTexture.Width + RECT_WIDTH + MARGIN + Game1.Instance.Textures.MeteorGunTexture.Width + 25),
                542,
                (int)100,
                15);
        }

        public void Update()
        {
            Fuel.Width = (int)Game1.Instance.Objects.Player.CurrentFuel;
            // The reload bar's width is the fraction of the reload that is done times 100 pixels;
            // a timer at half the reload time gives 50, and a full 100 is drawn green.
            Reload.Width = (int)((Game1.Instance.Objects.Player.ReloadTimer / Game1.Instance.Objects.Player.ReloadTime) * RECT_WIDTH);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Game1.Instance.Textures.FuelIconTexture,
                new Vector2(25, 550 - Game1.Instance.Textures.FuelIconTexture.Height / 2),
                Color.White);

            spriteBatch.Draw(Game1.Instance.Textures.PlayerGunTexture,
                new Vector2(MARGIN + Game1.Instance.Textures.FuelIconTexture.Width + RECT_WIDTH + MARGIN + GAP, 550),
                null, Color.White, GUN_ROTATION, new Vector2(Game1.Instance.Textures.PlayerGunTexture.Width / 2, Game1.Instance.Textures.PlayerGunTexture.Height / 2), 1.5f, SpriteEffects.FlipHorizontally, 0f);

            spriteBatch.DrawString(Game1.Instance.Textures.XenGalaxy, (int)Game1.Instance.Objects.Player.DistanceTravalled + " m", new Vector2(25, 25), Color.White);

            // The fuel bar turns red once fewer than 20 pixels of fuel are left.
            if (Fuel.Width < 20)
                spriteBatch.Draw(Game1.Instance.Textures.HudRectTexture, Fuel, Color.Red);
            else
                spriteBatch.Draw(Game1.Instance.Textures.HudRectTexture, Fuel, Color.White);

            if (Reload.Width >= RECT_WIDTH)
                spriteBatch.Draw(Game1.Instance.Textures.HudRectTexture, Reload, Color.Green);
            else
                spriteBatch.Draw(Game1.Instance.Textures.HudRectTexture, Reload, Color.Red);

            for (int i = 0; i < Game1.Instance.Objects.Player.Shields.Count; i++)
            {
                // Each shield icon is a square as tall as the fuel icon. Index i moves it right by
                // the player gun height plus 25, so the first icon starts 25 pixels past the base
                // made by the earlier terms.
                Shield = new Rectangle((int)(MARGIN + Game1.Instance.Textures.FuelIconTexture.Width
                    + RECT_WIDTH + MARGIN + GAP + Game1.Instance.Textures.MeteorGunTexture.Width + 25 + RECT_WIDTH
                    + (i + 1) * (Game1.Instance.Textures.PlayerGunTexture.Height + 25)
                    - Game1.Instance.Textures.PlayerGunTexture.Height),
                    (int)(550 - Game1.Instance.Textures.FuelIconTexture.Height / 2),
                    (int)Game1.Instance.Textures.FuelIconTexture.Height,
                    (int)Game1.Instance.Textures.FuelIconTexture.Height);

                spriteBatch.Draw(Game1.Instance.Textures.ShieldIcon,
                    Shield,
                    Color.White);            
            }
        }
    }
}
