/*
 * Runs the player's ship: keyboard thrust limited by fuel, a clamp to the left part of the screen,
 * mouse-aimed shots with a reload that shortens over time, a stack of shields, and hit tests
 * against meteor lasers. Update runs these in a fixed order, and flags such as isAccelerating and
 * untargettable are read later in the same frame or by Meteor. Meteor reads Position, Scale,
 * Velocity, sprite, Untargettable and MovingBeyondBorder, writes dead and meteorsDestroyed, and
 * pushes onto Shields.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace mightymeteors.Files
{
    public class Player : GameObjects, IShooting
    {
        public Gun Gun => gun;
        public Player Instance => instance;
        public Stack<Shield> Shields => shields;

        #region CONSTANTS

        public int MaxShields => MAX_SHIELDS;
        public float CurrentFuel => currentFuel;
        public bool Untargettable => untargettable;
        public float DistanceTravalled => distanceTravelled;
        public float ReloadTime => reloadTime;
        public float ReloadTimer => reloadTimer;
        /// <summary>
        /// The laser hitbox covers the middle third of the width and runs from a quarter to three
        /// quarters of the height, so a 90 by 60 texture gives a 30 by 30 box offset (30, 15).
        /// </summary>
        private Rectangle hitbox;
        private readonly Gun gun;
        private Stack<Shield> shields = new Stack<Shield>();
        private Player instance;
        private Shield actualShield;
        /// <summary>
        /// Both values are in milliseconds; the timer starts full, so the first click fires at
        /// once.
        /// </summary>
        private float reloadTime = 3000;
        private float reloadTimer = 3000;

        private const int MAX_SHIELDS = 3;
        /// <summary>
        /// Update multiplies Velocity by elapsed seconds, so speeds are pixels per second, while
        /// ACCELERATION and DECELERATION are applied once per frame.
        /// </summary>
        public const float MAX_SPEED = 240;
        private const float ACCELERATION = 60;
        /// <summary>
        /// Since 60 and 240 are multiples of 7.5, a coasting component reaches exactly zero.
        /// </summary>
        private const float DECELERATION = 7.5f;
        private const float MAX_FUEL = 100;
        private float currentFuel;

        #endregion CONSTANTS

        #region VARIABLES

        public bool isAccelerating;
        public bool isMoving;
        public bool facingRight = true;
        private bool allowedToMove;
        private bool untargettable;
        public bool dead;
        private float standingStillTimer;
        private float distanceTravelled;
        public int meteorsDestroyed;

        private float updateReloadTime;

        #endregion VARIABLES

        #region CONSTRUCTOR

        /// <summary>
        /// The hitbox, gun and shield are made after Position and Scale, which they depend on.
        /// </summary>
        public Player(Texture2D texture, Texture2D gunTexture)
        {
            this.texture = texture;
            Position.X = 0;
            Position.Y = 240;
            Scale.X = texture.Width;
            Scale.Y = texture.Height;
            Origin = Scale / 2;
            sprite = GetRectangleForDraw();
            hitbox = GetRectangleForCollision();
            Velocity = Vector2.Zero;
            currentFuel = MAX_FUEL;
            allowedToMove = true;
            armed = true;
            dead = false;

            gun = new Gun(gunTexture, this, GetGunPosition());
            actualShield = new Shield();
            instance = this;
        }

        #endregion CONSTRUCTOR

        #region UPDATE

        /// <summary>
        /// Position is clamped before the gun updates, so the gun sees the final position.
        /// UseShield runs last, so LaserCollision here sees the untargettable value from the
        /// previous frame.
        /// </summary>
        public new void Update(GameTime gameTime)
        {
            Accelerate();
            Decelerate();

            Position.X += Velocity.X * (float) gameTime.ElapsedGameTime.TotalSeconds;
            Position.Y += Velocity.Y * (float) gameTime.ElapsedGameTime.TotalSeconds;

            HandlePosition();

            gun.Update(gameTime);
            HandleFuelRegen(gameTime);
            GetDistanceTravelled(gameTime);
            Shoot(gameTime);
            GetFacedDirection();
            LaserCollision();
            UseShield(gameTime);
        }

        #endregion UPDATE

        #region DRAW

        /// <summary>
        /// Flips the texture when the mouse is left of the ship's centre, the same test
        /// GetFacedDirection uses; actualShield is drawn on every call.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (Mouse.GetState().X < Position.X + Origin.X)
                spriteBatch.Draw(texture, Position, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.FlipHorizontally, 0f);
            else
                spriteBatch.Draw(texture, Position, null, Color.White);

            gun.Draw(spriteBatch);
            actualShield.Draw(spriteBatch);
        }

        #endregion DRAW

        #region HANDLE POSITION

        public override Rectangle GetRectangleForDraw()
        {
            return new Rectangle((int) Position.X, (int) Position.Y, (int) Scale.X, (int) Scale.Y);
        }

        private Rectangle GetRectangleForCollision()
        {
            return new Rectangle((int) (Position.X + Scale.X * 2 / 6), (int) (Position.Y + Scale.Y * 1.5 / 6),
                (int) (Scale.X * 2 / 6), (int) (Scale.Y * 3 / 6));
        }

        #endregion HANDLE POSITION

        #region ACCELERATION + DECELERATION + FUEL

        private bool KeyDown(Keys key)
        {
            return Game1.Instance.MouseAndKeys.KeyDown(key);
        }

        /// <summary>
        /// The flags are cleared before the keys are read, and LoseFuel sets them again. A held key
        /// spends fuel even at the limit, so a diagonal costs 0.2 per frame. From rest, W steps
        /// -60, -120, -180, -240 and then stops adding. Nothing happens while movement is locked.
        /// </summary>
        private void Accelerate()
        {
            if (allowedToMove)
            {
                isMoving = false;
                isAccelerating = false;

                if (KeyDown(Keys.W))
                {
                    if (Velocity.Y > -MAX_SPEED)
                        Velocity.Y -= ACCELERATION;
                    LoseFuel();
                }

                if (KeyDown(Keys.A))
                {
                    if (Velocity.X > -MAX_SPEED)
                        Velocity.X -= ACCELERATION;
                    LoseFuel();
                }

                if (KeyDown(Keys.S))
                {
                    if (Velocity.Y < MAX_SPEED)
                        Velocity.Y += ACCELERATION;
                    LoseFuel();
                }

                if (KeyDown(Keys.D))
                {
                    if (Velocity.X < MAX_SPEED)
                        Velocity.X += ACCELERATION;
                    LoseFuel();
                }
            }
        }

        /// <summary>
        /// Runs even when movement is locked; a released direction coasts 7.5 per frame toward
        /// zero, so 240 stops in 32 frames, and any drift sets isMoving.
        /// </summary>
        private void Decelerate()
        {
            if (!KeyDown(Keys.W) && Velocity.Y < 0)
            {
                Velocity.Y += DECELERATION;
                isMoving = true;
            }

            if (!KeyDown(Keys.A) && Velocity.X < 0)
            {
                Velocity.X += DECELERATION;
                isMoving = true;
            }

            if (!KeyDown(Keys.S) && Velocity.Y > 0)
            {
                Velocity.Y -= DECELERATION;
                isMoving = true;
            }

            if (!KeyDown(Keys.D) && Velocity.X > 0)
            {
                Velocity.X -= DECELERATION;
                isMoving = true;
            }
        }

        /// <summary>
        /// Spends 0.1 per held key per frame, so 100 fuel lasts 1000 key-frames. The clamp makes
        /// the exact zero test below hold; when fuel is empty the ship stops and stays locked until
        /// it regains 20.
        /// </summary>
        private void LoseFuel()
        {
            if (currentFuel > 0)
            {
                currentFuel -= .1f;

                if (currentFuel < 0)
                    currentFuel = 0;

                isAccelerating = true;
                isMoving = true;
            }

            if (currentFuel == 0)
            {
                Velocity = Vector2.Zero;
                allowedToMove = false;
                isAccelerating = false;
                isMoving = false;
            }
        }

        /// <summary>
        /// The idle time resets whenever thrust is used. After 1 s idle, each frame adds 0.3 times
        /// the idle seconds, so regeneration speeds up: at 60 frames per second a frame adds 0.3 at
        /// 1 s and 0.6 at 2 s.
        /// </summary>
        private void HandleFuelRegen(GameTime gameTime)
        {
            if (!isAccelerating)
            {
                standingStillTimer += (float) gameTime.ElapsedGameTime.TotalMilliseconds;

                if (standingStillTimer >= 1000)
                {
                    currentFuel += 0.3f * standingStillTimer / 1000f;
                    if (currentFuel > MAX_FUEL)
                        currentFuel = MAX_FUEL;
                    if (!allowedToMove && currentFuel >= 20)
                        allowedToMove = true;
                }
            }
            else
            {
                standingStillTimer = 0;
            }
        }

        #endregion ACCELERATION + DECELERATION + FUEL

        #region GETMIDPOINT

        /// <summary>
        /// Keeps the ship within x 0..466 and y 0..600, then updates sprite and the hitbox, which
        /// Meteor and LaserCollision read.
        /// </summary>
        private void HandlePosition()
        {
            if (Position.X < 0)
                Position.X = 0;
            if (Position.X + Scale.X > 466)
                Position.X = 466 - Scale.X;
            if (Position.Y < 0)
                Position.Y = 0;
            if (Position.Y + Scale.Y > 600)
                Position.Y = 600 - Scale.Y;

            sprite.X = (int) Position.X;
            sprite.Y = (int) Position.Y;
            hitbox = GetRectangleForCollision();
        }

        /// <summary>
        /// Exact equality holds after the clamp because Scale comes from integer texture sizes;
        /// Meteor uses this to scroll the scene.
        /// </summary>
        public bool MovingBeyondBorder()
        {
            return Position.X + Scale.X == 466 && KeyDown(Keys.D);
        }

        /// <summary>
        /// Adds 0.02 every frame, plus 0.025 times the horizontal pixels moved while moving and
        /// away from the left edge: 240 px/s over 1/60 s adds 0.1, and moving left subtracts.
        /// </summary>
        public void GetDistanceTravelled(GameTime gameTime)
        {
            distanceTravelled += 0.02f;
            if (isMoving && Position.X > 0)
            {
                distanceTravelled += 0.025f * Velocity.X * (float) gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        public override Vector2 GetMidPoint()
        {
            return Position + Scale / 2;
        }

        #endregion GETMIDPOINT

        #region SHOOT

        /// <summary>
        /// Right edge of the ship, 10 pixels above its vertical centre.
        /// </summary>
        public Vector2 GetGunPosition()
        {
            return new Vector2(Position.X + Scale.X, Position.Y + Scale.Y / 2 - 10);
        }

        /// <summary>
        /// Every 30 s the reload time drops by 400 ms while it is above 1 s: 3000, 2600, 2200,
        /// 1800, 1400, 1000, then it stops. The timer is capped at reloadTime, so it is ready
        /// exactly when full.
        /// </summary>
        public void Shoot(GameTime gameTime)
        {
            updateReloadTime += (float) gameTime.ElapsedGameTime.TotalSeconds;
            reloadTimer += (float) gameTime.ElapsedGameTime.TotalMilliseconds;
            if (updateReloadTime >= 30 && reloadTime / 1000 > 1f)
            {
                reloadTime -= 400;
                updateReloadTime = 0;
            }
            if (reloadTimer > reloadTime)
                reloadTimer = reloadTime;

            if (Game1.Instance.MouseAndKeys.LeftClick() && reloadTimer >= reloadTime)
            {
                var lSpeed = 630f;
                var l = new Laser(Game1.Instance.Textures.LaserTexture, false)
                    {Position = gun.Position, rotation = gun.Rotation};

                var test = l.Position - new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
                test.Normalize();

                // The stored velocity has length 630 times this frame's seconds, which is 10.5 at
                // 60 frames per second.
                l.Velocity = new Vector2(-test.X, -test.Y) * lSpeed *
                             (float) gameTime.ElapsedGameTime.TotalSeconds;

                reloadTimer = 0;
                l.isVisible = true;

                Game1.Instance.Objects.PlayerLasers.Add(l);
            }
        }

        private void GetFacedDirection()
        {
            if (Mouse.GetState().X < Position.X + Origin.X)
                facingRight = false;
            else
                facingRight = true;
        }

        #endregion SHOOT

        #region COLLISION

        /// <summary>
        /// Here the laser's axes come from the offset between the ship's top-left corner and the
        /// laser, not from the laser's velocity. A corner inside the hitbox hides the laser even
        /// under a shield, and it kills only when the ship is not untargettable.
        /// </summary>
        private void LaserCollision()
        {
            foreach (var l in Game1.Instance.Objects.MeteorLasers)
            {
                var normalVec = l.Position - Position;
                normalVec.Normalize();
                var normalVec2 = Game1.Instance.Calculator.GetNormalVec(normalVec);

                var point1 = new Vector2(l.Position.X, l.Position.Y); // Laser Topleft Point
                var point2 = new Vector2(l.Position.X + l.texture.Width * l.scalingX * -normalVec.X,
                    l.Position.Y + l.texture.Width * l.scalingX * -normalVec.Y); // Laser TopRight Point
                var point3 = new Vector2(l.Position.X + l.texture.Height * l.scalingY * -normalVec2.X,
                    l.Position.Y + l.texture.Height * l.scalingY * -normalVec2.Y); // Laser BotLeft Point
                var point4 = new Vector2(
                    l.Position.X + l.texture.Width * l.scalingX * -normalVec.X +
                    l.texture.Height * l.scalingY * -normalVec2.X,
                    l.Position.Y + l.texture.Width * l.scalingX * -normalVec.Y +
                    l.texture.Height * l.scalingY * -normalVec2.Y); // Laser BotRight Point

                if (IsInsidePlayer(point1) || IsInsidePlayer(point2) || IsInsidePlayer(point3) || IsInsidePlayer(point4))
                {
                    l.isVisible = false;
                    if (!untargettable)
                        dead = true;
                }
            }
        }

        /// <summary>
        /// Strict bounds, with the top of the hitbox extended 20 pixels upward.
        /// </summary>
        private bool IsInsidePlayer(Vector2 point)
        {
            if (point.X > hitbox.X && point.X < hitbox.X + hitbox.Width &&
                point.Y > hitbox.Y - 20 && point.Y < hitbox.Y + hitbox.Height)
                return true;

            return false;
        }

        #endregion COLLISION

        #region USESHIELD

        /// <summary>
        /// A right click pops a stored shield only while the ship is not untargettable; the ship
        /// stays untargettable, and the shield keeps updating, for as long as the shield reports
        /// Active.
        /// </summary>
        private void UseShield(GameTime gameTime)
        {
            if (Game1.Instance.MouseAndKeys.RightClick() && shields.Count > 0 && !untargettable)
            {
                actualShield = shields.Pop();
                actualShield.Active = true;
            }

            if (actualShield.Active)
            {
                actualShield.Update(gameTime);
                untargettable = true;
            }
            else
            {
                untargettable = false;
            }
        }

        #endregion USESHIELD
    }
}
