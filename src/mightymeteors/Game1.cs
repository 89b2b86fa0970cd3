/*
 * The game class owns every manager and runs a four-state screen machine: menu, ingame, pause and
 * postgame. The constructor stores the game in the static Instance, so other classes reach
 * textures, objects, sounds, input and the screens through Game1.Instance. Each Update first
 * updates input, then updates the current screen and switches state on button activations, death
 * or Escape. Draw then renders the matching screen. Music volume and track change at state
 * switches, and ClearSession replaces the object manager and the results screen to start a fresh
 * run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using mightymeteors.Files;

namespace mightymeteors
{
    public class Game1 : Game
    {
        public const int GAME_WINDOW_WIDTH = 1400;
        public const int GAME_WINDOW_HEIGHT = 600;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        static Game1 instance;

        TextureManager textures;
        ObjectManager objects;
        AudioManager sounds;
        HUD display;
        Menu menu;
        Pause pause;
        Postgame result;

        Input mouseAndKeys;
        Calculate calculator;

        private enum GameState
        {
            menu,
            ingame,
            pause,
            postgame
        }
        /// <summary>
        /// It is never assigned before the first frame, so it starts at the enum default, menu.
        /// </summary>
        private GameState currentGameState;
        


        public static Game1 Instance
        {
            get { return instance; }
        }

        public TextureManager Textures
        {
            get { return textures; }
        }

        public ObjectManager Objects
        {
            get { return objects; }
        }

        public AudioManager Sounds
        {
            get { return sounds; }
        }

        public HUD Display
        {
            get { return display; }
        }

        public Menu Menu
        {
            get { return menu; }
        }

        public Pause Pause
        {
            get { return pause; }
        }

        public Postgame Result
        {
            get { return result; }
        }

        public Input MouseAndKeys
        {
            get { return mouseAndKeys; }
        }

        public Calculate Calculator
        {
            get { return calculator; }
        }

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Instance is set before any LoadContent runs, because the managers reach the game
            // through it.
            instance = this;

            textures = new TextureManager();
            objects = new ObjectManager();
            sounds = new AudioManager();
            display = new HUD();
            menu = new Menu();
            pause = new Pause();
            result = new Postgame();

            mouseAndKeys = new Input();
            calculator = new Calculate();
        }

        protected override void Initialize()
        {
            graphics.PreferredBackBufferWidth  = GAME_WINDOW_WIDTH;
            graphics.PreferredBackBufferHeight = GAME_WINDOW_HEIGHT;
            graphics.IsFullScreen              = false;
            graphics.ApplyChanges();

            this.IsMouseVisible = true;

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The order matters here. Textures come first because the screens and the HUD read
            // them, and objects come before the HUD because the HUD's LoadContent reads the
            // player.
            textures.LoadContent();
            objects.LoadContent();
            sounds.LoadContent();
            display.LoadContent();
            menu.LoadContent();
            pause.LoadContent();
            result.LoadContent();
        }

        protected override void UnloadContent() {}

        protected override void Update(GameTime gameTime)
        {
            switch (currentGameState)
            {
                case GameState.menu:

                    // Input is updated first in every state, before anything that reads it.
                    mouseAndKeys.Update();
                    menu.Update();

                    // Play switches to the run at full volume with the in-game track, and Exit
                    // ends the game.
                    if (menu.Play.GetsActivated == true)
                    {
                        MediaPlayer.Volume = 1;
                        MediaPlayer.Play(sounds.IngameMusic);
                        currentGameState = GameState.ingame;
                    }
                    if (menu.Exit.GetsActivated == true)
                        this.Exit();

                    break;

                case GameState.ingame:

                    mouseAndKeys.Update();

                    // Death moves to the results screen, but the rest of this case still runs, so
                    // the objects and the HUD update once more this frame.
                    if (objects.Player.dead == true)
                    {
                        sounds.Result.Play();
                        MediaPlayer.Volume = 0.1f;
                        MediaPlayer.Play(sounds.MenuMusic);
                        currentGameState = GameState.postgame;
                    }
                    // Escape only lowers the music to 0.3 and keeps it playing; the objects still
                    // update this frame before the pause state takes over.
                    if (mouseAndKeys.GetKeyDown(Keys.Escape) == true)
                    {
                        MediaPlayer.Volume = 0.3f;
                        currentGameState = GameState.pause;
                    }

                    objects.Update(gameTime);
                    display.Update();

                    break;

                case GameState.pause:

                    mouseAndKeys.Update();
                    pause.Update();

                    if (pause.Leave.GetsActivated == true)
                    {
                        MediaPlayer.Volume = 0.1f;
                        MediaPlayer.Play(sounds.MenuMusic);
                        // Leaving discards the run, so the next Play starts fresh.
                        ClearSession();
                        currentGameState = GameState.menu;
                    }
                    if (pause.Resume.GetsActivated == true)
                    {
                        MediaPlayer.Volume = 1;
                        // Resume restores full volume without restarting the track.
                        currentGameState = GameState.ingame;
                    }
                    
                    break;

                case GameState.postgame:
                    
                    mouseAndKeys.Update();
                    // Reached only when the Draw after the button's release was skipped; the
                    // session is cleared here too, or the run would go on with the dead player.
                    if (result.PlayAgain.GetsActivated == true)
                    {
                        ClearSession();
                        MediaPlayer.Volume = 1;
                        MediaPlayer.Play(sounds.IngameMusic);
                        currentGameState = GameState.ingame;
                    }
                    if (result.BackToMenu.GetsActivated == true)
                    {
                        ClearSession();
                        currentGameState = GameState.menu;
                    }


                    // After a ClearSession above, this updates the newly created results screen.
                    result.Update();

                    break;
            }
            

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(new Color(24, 25, 64, 0));

            spriteBatch.Begin();

            switch (currentGameState)
            {
                case GameState.menu:
                    // The menu draws the object manager's particles first, so they sit behind the
                    // menu.
                    foreach (Particle p in objects.Particles) p.Draw(spriteBatch);
                    menu.Draw(spriteBatch);
                    break;

                case GameState.ingame:
                    objects.Draw(spriteBatch);
                    display.Draw(spriteBatch);
                    break;

                case GameState.pause:
                    // Pause draws the game scene and the HUD under its overlay, but they are not
                    // updated.
                    objects.Draw(spriteBatch);
                    display.Draw(spriteBatch);
                    pause.Draw(spriteBatch);
                    break;

                case GameState.postgame:
                    // The results buttons are acted on here, right after the Update that set them.
                    // If ClearSession runs, the newly created results screen is the one drawn
                    // below.
                    if (result.BackToMenu.GetsActivated == true)
                    {
                        ClearSession();
                        currentGameState = GameState.menu;
                    }
                    if (result.PlayAgain.GetsActivated == true)
                    {
                        ClearSession();
                        MediaPlayer.Volume = 1;
                        MediaPlayer.Play(sounds.IngameMusic);
                        currentGameState = GameState.ingame;
                    }
                    result.Draw(spriteBatch);
                    break;
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        private void ClearSession()
        {
            // The HUD and the other screens are kept. The HUD reads the player through Instance on
            // each Update, so it follows the new object manager.
            objects = new ObjectManager();
            result = new Postgame();

            objects.LoadContent();
            result.LoadContent();
        }
    }
}
