/*
 * Loads every font and texture once through Game1.Instance.Content, and sets a custom mouse cursor
 * as a side effect. All assets are then exposed through getter-only properties. Every field stays
 * null until LoadContent runs. Shield's constructor and ObjectManager.LoadContent read these
 * properties through Game1.Instance.Textures and use them straight away, so this LoadContent has
 * to come first. Shield's constructor even reads the shield texture's Width and Height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace mightymeteors.Files
{
    public class TextureManager
    {
        /// <summary>
        /// Fonts behind the ShareTech, XenGalaxy and XenGalaxy24 properties; the asset names loaded
        /// for them differ from these field names.
        /// </summary>
        private SpriteFont shareTech, xenGalaxy, xenGalaxy24;
        /// <summary>
        /// Each texture field is assigned once in LoadContent. Several asset names differ from the
        /// field names: result comes from "postgame", raltavexCredits from "fhcredits",
        /// playerTexture from "astronaut", hitboxTexture from "blue". Search by asset name when
        /// replacing art.
        /// </summary>
        private Texture2D mouseTexture, playerTexture, meteorTexture, meteorTextureEnergized, particleTexture,
            meteorGunTexture, playerGunTexture, hitboxTexture, laserTexture, hudRectTexture, fuelIconTexture, 
            playButton, creditButton, exitButton, resumeButton, controlsButton, leaveButton, backButton, pauseBackground, 
            controlsBackground, title, result, playAgainButton, backToMenuButton, creditScreen, shieldTexture, shieldIcon, raltavexCredits;

        public SpriteFont ShareTech { get { return shareTech; } }
        public SpriteFont XenGalaxy { get { return xenGalaxy; } }
        public SpriteFont XenGalaxy24 { get { return xenGalaxy24; } }

        public Texture2D MouseTexture { get { return mouseTexture; } }
        public Texture2D PlayerTexture { get { return playerTexture; } }
        public Texture2D MeteorTexture { get { return meteorTexture; } }
        public Texture2D MeteorTextureEnergized { get { return meteorTextureEnergized; } }
        public Texture2D ParticleTexture { get { return particleTexture; } }
        public Texture2D MeteorGunTexture { get { return meteorGunTexture; } }
        public Texture2D PlayerGunTexture { get { return playerGunTexture; } }
        public Texture2D HitboxTexture { get { return hitboxTexture; } }
        public Texture2D LaserTexture { get { return laserTexture; } }
        public Texture2D HudRectTexture { get { return hudRectTexture; } }
        public Texture2D FuelIconTexture { get { return fuelIconTexture; } }
        public Texture2D PlayButton { get { return playButton; } }
        public Texture2D CreditButton { get { return creditButton; } }
        public Texture2D ExitButton { get { return exitButton; } }
        public Texture2D ResumeButton { get { return resumeButton; } }
        public Texture2D ControlsButton { get { return controlsButton; } }
        public Texture2D LeaveButton { get { return leaveButton; } }
        public Texture2D BackButton { get { return backButton; } }
        public Texture2D PauseBackground { get { return pauseBackground; } }
        public Texture2D ControlsBackground { get { return controlsBackground; } }
        public Texture2D Title { get { return title; } }
        public Texture2D Result { get { return result; } }
        public Texture2D PlayAgainButton { get { return playAgainButton; } }
        public Texture2D BackToMenuButton { get { return backToMenuButton; } }
        public Texture2D CreditScreen { get { return creditScreen; } }
        public Texture2D ShieldTexture { get { return shieldTexture; } }
        public Texture2D ShieldIcon { get { return shieldIcon; } }
        public Texture2D RaltavexCredits { get { return raltavexCredits; } }

        /// <summary>
        /// Asset names are resolved relative to the content manager's root directory. A missing
        /// asset makes Load throw, so the loads after it never run and their fields stay null.
        /// </summary>
        public void LoadContent()
        {
            shareTech = Game1.Instance.Content.Load<SpriteFont>("standard_font");
            xenGalaxy = Game1.Instance.Content.Load<SpriteFont>("xengalaxy");
            // XenGalaxy24 comes from a separate "xengalaxy2" asset, not a resized copy of
            // "xengalaxy".
            xenGalaxy24 = Game1.Instance.Content.Load<SpriteFont>("xengalaxy2");

            //using custom mouse cursor
            mouseTexture = Game1.Instance.Content.Load<Texture2D>("crosshair");
            // The cursor needs mouseTexture, so it has to be set after that load. The hotspot sits
            // 8 pixels right and 8 down from the texture's top-left, and that pixel is where
            // clicks register.
            Mouse.SetCursor(MouseCursor.FromTexture2D(mouseTexture, 8, 8));

            //loading all textures
            playerTexture = Game1.Instance.Content.Load<Texture2D>("astronaut");
            hitboxTexture = Game1.Instance.Content.Load<Texture2D>("blue");
            meteorTexture = Game1.Instance.Content.Load<Texture2D>("meteor");
            meteorTextureEnergized = Game1.Instance.Content.Load<Texture2D>("meteorenergized");
            // ObjectManager.LoadContent builds 315 particles from this texture, along with the
            // player from the two textures around it.
            particleTexture = Game1.Instance.Content.Load<Texture2D>("particle");
            playerGunTexture = Game1.Instance.Content.Load<Texture2D>("playergun");
            meteorGunTexture = Game1.Instance.Content.Load<Texture2D>("meteorgun");
            laserTexture = Game1.Instance.Content.Load<Texture2D>("laser");
            hudRectTexture = Game1.Instance.Content.Load<Texture2D>("hudrect");
            fuelIconTexture = Game1.Instance.Content.Load<Texture2D>("fuelicon");
            playButton = Game1.Instance.Content.Load<Texture2D>("play");
            creditButton = Game1.Instance.Content.Load<Texture2D>("credits");
            exitButton = Game1.Instance.Content.Load<Texture2D>("exit");
            resumeButton = Game1.Instance.Content.Load<Texture2D>("resume");
            controlsButton = Game1.Instance.Content.Load<Texture2D>("controls");
            leaveButton = Game1.Instance.Content.Load<Texture2D>("leave");
            backButton = Game1.Instance.Content.Load<Texture2D>("back");
            pauseBackground = Game1.Instance.Content.Load<Texture2D>("pausebackground");
            // Asset names here mix case ("controlsBackground", "backToMenu"), so on a
            // case-sensitive file system they must match the built content files exactly.
            controlsBackground = Game1.Instance.Content.Load<Texture2D>("controlsBackground");
            title = Game1.Instance.Content.Load<Texture2D>("title");
            result = Game1.Instance.Content.Load<Texture2D>("postgame");
            playAgainButton = Game1.Instance.Content.Load<Texture2D>("playagain");
            backToMenuButton = Game1.Instance.Content.Load<Texture2D>("backToMenu");
            creditScreen = Game1.Instance.Content.Load<Texture2D>("creditscreen");
            // Shield takes its drawn size from this texture's width and height when it is
            // constructed.
            shieldTexture = Game1.Instance.Content.Load<Texture2D>("shield");
            shieldIcon = Game1.Instance.Content.Load<Texture2D>("shieldicon");
            raltavexCredits = Game1.Instance.Content.Load<Texture2D>("fhcredits");
        }


    }
}
