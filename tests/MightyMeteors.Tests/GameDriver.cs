using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using mightymeteors;
using mightymeteors.Files;
using Xunit;

// The games share one display and one pointer: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MightyMeteors.Tests
{
    /// <summary>
    /// Runs the real game as Program does, with a list of steps that play the player's part. Once
    /// a frame, after the game's own update, the current step runs; it returns true when it is
    /// done, and the next one takes over on the next frame. The hands are xdotool on the Xvfb
    /// display.
    /// </summary>
    public sealed class GameDriver : DrawableGameComponent
    {
        private const int MAX_FRAMES = 4000;
        private readonly Func<GameDriver, bool>[] steps;
        private int step, frame;
        private bool snapRequested, spawnsRemoved;
        private readonly List<Meteor> added = new List<Meteor>();
        private Exception failure;

        public new Game1 Game => (Game1)base.Game;
        public Color[] Screen { get; private set; }
        public int Frames => frame;
        public static readonly GameTime OneFrame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        private GameDriver(Game1 game, Func<GameDriver, bool>[] steps) : base(game)
        {
            this.steps = steps;
        }

        /// <summary>
        /// Runs every step in the game, or, with gameCloses, expects the game to close itself
        /// before the last step is done. The test's game runs in a process of its own, this
        /// assembly started again with the test's name, as a second game in one process loses
        /// its input or crashes in SDL and OpenGL.
        /// </summary>
        public static void Play(Func<GameDriver, bool>[] steps, bool gameCloses = false, [CallerMemberName] string test = null)
        {
            if (Environment.GetEnvironmentVariable(CHILD) == null)
            {
                PlayInOwnProcess(test);
                return;
            }
            var game = new Game1();
            var driver = new GameDriver(game, steps);
            using (game)
            {
                game.Components.Add(driver);
                game.Run();
                foreach (var key in new[] { "w", "a", "s", "d", "Escape" })
                    Xdo("keyup " + key);
                Xdo("mouseup 1");
                Xdo("mouseup 3");
            }
            if (driver.failure != null)
                ExceptionDispatchInfo.Capture(driver.failure).Throw();
            Assert.True(driver.frame < MAX_FRAMES, $"step {driver.step} did not end within {MAX_FRAMES} frames");
            if (gameCloses)
                Assert.True(driver.step < steps.Length, "the game did not close");
            else
                Assert.Equal(steps.Length, driver.step);
        }

        private const string CHILD = "MIGHTYMETEORS_TEST_GAME";

        private static void PlayInOwnProcess(string test)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{typeof(GameDriver).Assembly.Location}\" {test}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment[CHILD] = test;
            using var child = Process.Start(start);
            var output = child.StandardOutput.ReadToEndAsync();
            var errors = child.StandardError.ReadToEndAsync();
            if (!child.WaitForExit(300_000))
                child.Kill(true);
            child.WaitForExit();
            Assert.True(child.ExitCode == 0, $"{test} failed in its game:\n{errors.Result}\n{output.Result}");
        }

        /// <summary>The child's entry: runs the one test named, whose Play then runs the game.</summary>
        public static int Main(string[] args)
        {
            var test = typeof(GameDriver).Assembly.GetTypes().SelectMany(t => t.GetMethods()).Single(m => m.Name == args[0]);
            try
            {
                test.Invoke(Activator.CreateInstance(test.DeclaringType), null);
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return 1;
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (spawnsRemoved)
                Game.Objects.Meteors.RemoveAll(m => !added.Contains(m));
            try
            {
                if (step < steps.Length && steps[step](this))
                    step++;
                if (step == steps.Length || ++frame >= MAX_FRAMES)
                    Game.Exit();
            }
            catch (Exception e)
            {
                failure = e;
                Game.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!snapRequested)
                return;
            var screen = new Color[Game1.GAME_WINDOW_WIDTH * Game1.GAME_WINDOW_HEIGHT];
            Game.GraphicsDevice.GetBackBufferData(screen);
            Screen = screen;
            snapRequested = false;
        }

        public Color Pixel(int x, int y) => Screen[y * Game1.GAME_WINDOW_WIDTH + x];

        /// <summary>The game's current screen: menu, ingame, pause or postgame.</summary>
        public string State => Private(Game, "currentGameState").ToString();

        public static object Private(object owner, string field) =>
            owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>The sound effects playing now, read from MonoGame's pool of instances.</summary>
        public static SoundEffect[] PlayingSounds()
        {
            var pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            var playing = (IEnumerable)pool.GetField("_playingInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return playing.Cast<SoundEffectInstance>().Select(i => (SoundEffect)Private(i, "_effect")).ToArray();
        }

        // ## steps ##

        public static Func<GameDriver, bool> Do(Action<GameDriver> action) => d => { action(d); return true; };

        public static Func<GameDriver, bool> Until(Func<GameDriver, bool> condition) => condition;

        public static Func<GameDriver, bool> Wait(int frames)
        {
            int n = 0;
            return d => ++n >= frames;
        }

        /// <summary>Waits for the picture of the next drawn frame, then Pixel reads it.</summary>
        public static Func<GameDriver, bool> Snap()
        {
            bool asked = false;
            return d =>
            {
                if (!asked)
                {
                    d.Screen = null;
                    d.snapRequested = asked = true;
                }
                return d.Screen != null;
            };
        }

        /// <summary>
        /// An absolute move warps the pointer, which SDL does not report; the last pixel is a
        /// relative move, which it does.
        /// </summary>
        public static Func<GameDriver, bool> MoveMouse(float x, float y) => Steps(
            Do(d => Xdo($"mousemove {d.Game.Window.ClientBounds.X + (int)x - 1} {d.Game.Window.ClientBounds.Y + (int)y} mousemove_relative 1 0")),
            Until(d => Mouse.GetState().Position == new Point((int)x, (int)y)));

        /// <summary>
        /// Moves over a point, then presses and releases a button, each seen by the game. With
        /// skipDraw the frame of the release is not drawn, as when the game falls behind.
        /// </summary>
        public static Func<GameDriver, bool> Click(float x, float y, int button = 1, bool skipDraw = false)
        {
            ButtonState Seen() => button == 1 ? Mouse.GetState().LeftButton : Mouse.GetState().RightButton;
            return Steps(MoveMouse(x, y), MouseDown(button), Until(d => Seen() == ButtonState.Pressed),
                MouseUp(button), Until(d =>
                {
                    if (Seen() == ButtonState.Pressed)
                        return false;
                    if (skipDraw)
                        d.Game.SuppressDraw();
                    return true;
                }));
        }

        public static Func<GameDriver, bool> MouseDown(int button = 1) => Do(d => Xdo("mousedown " + button));
        public static Func<GameDriver, bool> MouseUp(int button = 1) => Do(d => Xdo("mouseup " + button));
        public static Func<GameDriver, bool> KeyDown(string key) => Do(d => Xdo("keydown " + key));
        public static Func<GameDriver, bool> KeyUp(string key) => Do(d => Xdo("keyup " + key));

        /// <summary>Several steps run in turn as one.</summary>
        public static Func<GameDriver, bool> Steps(params Func<GameDriver, bool>[] steps)
        {
            int i = 0;
            return d => steps[i](d) && ++i == steps.Length;
        }

        /// <summary>
        /// A meteor built by the game's own classes from a MeteorData of one strength that meets
        /// a wish (a lane, energized), put into the running game.
        /// </summary>
        public Meteor AddMeteor(int strength, Func<MeteorData, bool> wish)
        {
            MeteorData data;
            do data = new MeteorData(-1, strength, strength);
            while (!wish(data));
            var textures = Game.Textures;
            var meteor = new Meteor(data.Energized ? textures.MeteorTextureEnergized : textures.MeteorTexture,
                textures.MeteorGunTexture, data);
            Game.Objects.Meteors.Add(meteor);
            added.Add(meteor);
            return meteor;
        }

        /// <summary>A resting meteor whose circle holds the ship, so that the two collide.</summary>
        public Meteor AddMeteorOnPlayer()
        {
            var meteor = AddMeteor(1, data => true);
            meteor.Position = Game.Objects.Player.GetMidPoint() - meteor.Scale / 2;
            meteor.Velocity = Vector2.Zero;
            return meteor;
        }

        /// <summary>
        /// Menu to a run: Play, then wait for the in-game screen. Unless asked for, the meteors
        /// that the game spawns are taken away at once, so that only a test's own meteors fly.
        /// </summary>
        public static Func<GameDriver, bool> StartRun(bool gameMeteors = false) =>
            Steps(Do(d => d.spawnsRemoved = !gameMeteors), Wait(20), Click(700, 300), Until(d => d.State == "ingame"));

        private static void Xdo(string args)
        {
            using var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false });
            p.WaitForExit();
        }
    }
}
