/*
 * Moves one meteor leftward from a starting lane, bounces it off other meteors, and ends it when
 * it touches the player or a player laser. Each frame Update tests collisions at the previous
 * position, then moves the meteor and its Gun, then fires at the player if armed. Shared state
 * lives on Game1.Instance.Objects: the Player, the Meteors list it collides against, the
 * PlayerLasers it checks and the MeteorLasers it adds to. Setting isVisible to false is how the
 * meteor reports it is finished; it is not removed here.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace mightymeteors.Files
{
    public class Meteor : GameObjects, IShooting
    {
        private static readonly Random r = new Random();
        private readonly Gun gun;
        private readonly int line;
        private readonly float speed;
        private float angle;
        private readonly bool energized;
        /// <summary>
        /// With the 133.33 size set in the constructor, lane 0 starts at y 13.3 and lane 1 at
        /// 133.33 + 2 * 13.3 = 159.93.
        /// </summary>
        private const float GAP_BETWEEN_LINES = 13.3f;
        public bool isVisible;
        public Laser laser;
        private const float RELOAD_TIME = 2f;
        private readonly float mass = 1f;
        public float laserSpeed = 420f;
        /// <summary>
        /// Starting at 1.5 against RELOAD_TIME 2, the first shot comes 0.5 s after Shoot starts
        /// being called, and the timer only advances while Shoot is called.
        /// </summary>
        private float reloadTimer = 1.5f;

        #region CONSTRUCTOR

        public Meteor(Texture2D texture, Texture2D gunTexture, MeteorData data)
        {
            this.texture = texture;

            // ## transfer MeteorData values ##
            line = data.Line;
            speed = data.Speed;
            angle = data.Angle;
            armed = data.Armed;
            energized = data.Energized;

            // Spawns at x 1400, which passes the strict x > 1400 cull test in HandlePosition, so
            // the meteor survives its first frame.
            Position.X = 1200 + 200;
            Scale.X = 400 / 3f;
            Scale.Y = Scale.X;
            Origin = Scale / 2;
            Position.Y = line * Scale.Y + (line + 1) * GAP_BETWEEN_LINES;
            sprite = GetRectangleForDraw();
            // The angle gives a vertical share of speed, and that amount is also added to the
            // horizontal part: speed 100 at angle 45 gives (-50, 50), and at -45 gives (-150,
            // -50).
            Velocity.Y = angle / 90 * speed;
            Velocity.X = -speed + Velocity.Y;

            isVisible = true;

            gun = new Gun(gunTexture, this, GetMidPoint());
        }

        #endregion CONSTRUCTOR

        #region UPDATE

        /// <summary>
        /// Shooting waits until the meteor's left edge is at or right of the player's right edge,
        /// so a meteor that has passed the player stops firing.
        /// </summary>
        public new void Update(GameTime gameTime)
        {
            PlayerCollision();
            MeteorCollision();
            LaserCollision();
            HandlePosition(gameTime);

            gun.Update(gameTime);

            if (armed)
                if (Position.X >= Game1.Instance.Objects.Player.Position.X + Game1.Instance.Objects.Player.Scale.X)
                    Shoot(gameTime);
        }

        #endregion UPDATE

        #region DRAW

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, sprite, Color.White);

            if (armed)
                gun.Draw(spriteBatch);
        }

        #endregion DRAW

        #region HANDLE POSITION

        public override Rectangle GetRectangleForDraw()
        {
            return new Rectangle((int) Position.X, (int) Position.Y, (int) Scale.X, (int) Scale.Y);
        }

        /// <summary>
        /// While the player is pinned at the right border the scene scrolls, so the meteor and its
        /// gun are shifted before normal movement. The sprite takes the truncated position that
        /// drawing and the player overlap test use. A meteor wholly outside x 0..1400 or y 0..600
        /// is marked invisible.
        /// </summary>
        private void HandlePosition(GameTime gameTime)
        {
            if (Game1.Instance.Objects.Player.MovingBeyondBorder())
            {
                AdjustSpeed(this, gameTime);
                AdjustSpeed(gun, gameTime);
            }

            Position.X += Velocity.X * (float) gameTime.ElapsedGameTime.TotalSeconds;
            Position.Y += Velocity.Y * (float) gameTime.ElapsedGameTime.TotalSeconds;
            sprite.X = (int) Position.X;
            sprite.Y = (int) Position.Y;

            if (Position.X + Scale.X < 0 || Position.X > 1400 || Position.Y + Scale.Y < 0 || Position.Y > 600)
                isVisible = false;
        }

        /// <summary>
        /// Shifts o left by the player's speed times this meteor's horizontal share: velocity x -50
        /// at speed 100 gives 0.5, so at player speed 240 and 1/60 s the shift is 2 pixels. The
        /// vertical shift follows the sign of o's own vertical velocity, and zero counts as
        /// downward.
        /// </summary>
        private void AdjustSpeed(GameObjects o, GameTime gameTime)
        {
            o.Position.X -= Math.Abs(Velocity.X / speed) * Game1.Instance.Objects.Player.Velocity.X *
                            (float) gameTime.ElapsedGameTime.TotalSeconds;

            if (o.Velocity.Y < 0)
                o.Position.Y -= Math.Abs(Velocity.Y / speed) * Game1.Instance.Objects.Player.Velocity.X *
                                (float) gameTime.ElapsedGameTime.TotalSeconds;
            else
                o.Position.Y += Math.Abs(Velocity.Y / speed) * Game1.Instance.Objects.Player.Velocity.X *
                                (float) gameTime.ElapsedGameTime.TotalSeconds;
        }

        #endregion HANDLE POSITION

        #region SHOOT + GETMIDPOINT

        /// <summary>
        /// When the 2 s reload is done, places a laser at the gun's position and rotation and aims
        /// it from the laser's centre toward the player's midpoint. The unit direction is scaled by
        /// 7 without frame time, and the laser joins MeteorLasers, where Player.LaserCollision
        /// reads it.
        /// </summary>
        public void Shoot(GameTime gameTime)
        {
            reloadTimer += (float) gameTime.ElapsedGameTime.TotalSeconds;
            if (reloadTimer >= RELOAD_TIME)
            {
                var lSpeed = 7f;

                var l = new Laser(Game1.Instance.Textures.LaserTexture, false)
                    {Position = gun.Position, rotation = gun.Rotation};

                // Shooting at player

                var PlayerMidPoint = Game1.Instance.Objects.Player.GetMidPoint();
                var test = l.Position + l.Origin - new Vector2(PlayerMidPoint.X, PlayerMidPoint.Y);
                test.Normalize();

                l.Velocity = new Vector2(-test.X, -test.Y) * lSpeed;

                reloadTimer = 0;
                l.isVisible = true;

                Game1.Instance.Objects.MeteorLasers.Add(l);
            }
        }

        /// <summary>
        /// Position is the top-left corner: at (1400, 13.3) with size 133.33 the midpoint is
        /// (1466.67, 79.97).
        /// </summary>
        public override Vector2 GetMidPoint()
        {
            return Position + Scale / 2;
        }

        #endregion SHOOT + GETMIDPOINT

        #region COLLISION

        /// <summary>
        /// Rectangle overlap is only a quick first test; a hit needs one of the player's four
        /// sprite corners inside the meteor's circle. A shielded player destroys and scores the
        /// meteor; otherwise dead is set and the meteor stays.
        /// </summary>
        private void PlayerCollision()
        {
            if (sprite.Intersects(Game1.Instance.Objects.Player.sprite))
            {
                var topLeftPoint = new Vector2(Game1.Instance.Objects.Player.Position.X,
                    Game1.Instance.Objects.Player.Position.Y);

                var topRightPoint = new Vector2(
                    Game1.Instance.Objects.Player.Position.X + Game1.Instance.Objects.Player.Scale.X,
                    Game1.Instance.Objects.Player.Position.Y);

                var botLeftPoint = new Vector2(Game1.Instance.Objects.Player.Position.X,
                    Game1.Instance.Objects.Player.Position.Y + Game1.Instance.Objects.Player.Scale.Y);

                var botRightPoint = new Vector2(
                    Game1.Instance.Objects.Player.Position.X + Game1.Instance.Objects.Player.Scale.X,
                    Game1.Instance.Objects.Player.Position.Y + Game1.Instance.Objects.Player.Scale.Y);

                if (IsInsideCircle(topLeftPoint) || IsInsideCircle(topRightPoint) || IsInsideCircle(botLeftPoint) ||
                    IsInsideCircle(botRightPoint))
                {
                    if (Game1.Instance.Objects.Player.Untargettable)
                    {
                        isVisible = false;
                        Game1.Instance.Objects.Player.meteorsDestroyed++;
                    }
                    else
                        Game1.Instance.Objects.Player.dead = true;
                }
            }
        }

        /// <summary>
        /// Radius is half the width; a point exactly on the rim counts as outside.
        /// </summary>
        private bool IsInsideCircle(Vector2 point)
        {
            if (Vector2.Distance(GetMidPoint(), point) < Scale.X / 2)
                return true;

            return false;
        }

        /// <summary>
        /// All meteors share one size, so a centre distance below one width means the two circles
        /// overlap.
        /// </summary>
        private void MeteorCollision()
        {
            for (var i = 0; i < Game1.Instance.Objects.Meteors.Count; i++)
                if (!Game1.Instance.Objects.Meteors[i].Equals(this))
                {
                    var distance = Vector2.Distance(GetMidPoint(), Game1.Instance.Objects.Meteors[i].GetMidPoint());

                    if (distance < Scale.X)
                        ResolveMeteorCollision(this, Game1.Instance.Objects.Meteors[i]);
                }
        }

        /// <summary>
        /// Relative velocity dotted with the offset from m1 to m2 is zero or positive while the
        /// pair closes in, and only then do velocities change. They are rotated so the line between
        /// centres lies on the x axis, the x parts get a one-dimensional elastic collision, and the
        /// results are rotated back. With both masses 1 the x parts swap: (-100,0) and (-200,0)
        /// become (-200,0) and (-100,0).
        /// </summary>
        private void ResolveMeteorCollision(Meteor m1, Meteor m2)
        {
            var normal = new Vector2(m1.Velocity.X - m2.Velocity.X, m1.Velocity.Y - m2.Velocity.Y);
            var line = new Vector2(m2.Position.X - m1.Position.X, m2.Position.Y - m1.Position.Y);
            var dotProd = normal.X * line.X + normal.Y * line.Y;

            // Both meteors' velocities are updated here, and the pair is visited again from the
            // other meteor's own update; by then it moves apart, so it is not exchanged back.
            if (dotProd >= 0f)
            {
                // Turns the offset to m2 onto the positive x axis: m2 straight below m1 gives
                // -π/2, and rotating (0, 1) by it yields (1, 0).
                var angle = (float) -Math.Atan2(m2.Position.Y - m1.Position.Y, m2.Position.X - m1.Position.X);

                var u1 = RotateVelocity(m1.Velocity, angle);
                var u2 = RotateVelocity(m2.Velocity, angle);

                var v1 = new Vector2(u1.X * (m1.mass - m2.mass) / (m1.mass + m2.mass) +
                                          u2.X * 2f * m2.mass / (m1.mass + m2.mass), u1.Y);

                var v2 = new Vector2(u2.X * (m1.mass - m2.mass) / (m1.mass + m2.mass) +
                                          u1.X * 2f * m2.mass / (m1.mass + m2.mass), u2.Y);

                m1.Velocity = RotateVelocity(v1, -angle);
                m2.Velocity = RotateVelocity(v2, -angle);
            }
        }

        /// <summary>
        /// Rotating by an angle and then by its negative restores the vector, up to rounding.
        /// </summary>
        private Vector2 RotateVelocity(Vector2 veloc, float _angle)
        {
            var rVeloc = new Vector2();
            rVeloc.X = (float) (veloc.X * Math.Cos(_angle) - veloc.Y * Math.Sin(_angle));
            rVeloc.Y = (float) (veloc.X * Math.Sin(_angle) + veloc.Y * Math.Cos(_angle));

            return rVeloc;
        }

        /// <summary>
        /// Each player laser is treated as a rectangle laid along its travel, width times scalingX
        /// forward and height times scalingY along the negated axis from Calculator.GetNormalVec.
        /// Any corner inside the meteor's circle is a hit. A hit hides the laser and the meteor and
        /// scores a kill.
        /// </summary>
        private void LaserCollision()
        {
            foreach (var l in Game1.Instance.Objects.PlayerLasers)
            {
                // The laser's orientation is taken from its own velocity, set toward the cursor
                // when it was fired.
                var normalVec = -l.Velocity;
                normalVec.Normalize();
                var normalVec2 = Game1.Instance.Calculator.GetNormalVec(normalVec);

                var point1 = new Vector2(l.Position.X, l.Position.Y); // Laser left high point
                var point2 = new Vector2(l.Position.X + l.texture.Width * l.scalingX * -normalVec.X,
                    l.Position.Y + l.texture.Width * l.scalingX * -normalVec.Y); // Laser right high point
                var point3 = new Vector2(l.Position.X + l.texture.Height * l.scalingY * -normalVec2.X,
                    l.Position.Y + l.texture.Height * l.scalingY * -normalVec2.Y); // Laser left low point
                var point4 = new Vector2(
                    l.Position.X + l.texture.Width * l.scalingX * -normalVec.X +
                    l.texture.Height * l.scalingY * -normalVec2.X,
                    l.Position.Y + l.texture.Width * l.scalingX * -normalVec.Y +
                    l.texture.Height * l.scalingY * -normalVec2.Y); // Laser right low point

                // A laser spent on another meteor this frame is still in the list until the next.
                if (l.isVisible && (IsInsideCircle(point1) || IsInsideCircle(point2) || IsInsideCircle(point3) ||
                    IsInsideCircle(point4)))
                {
                    l.isVisible = false;
                    isVisible = false;

                    // An energized meteor adds a Shield only while the player holds fewer than
                    // MaxShields (3).
                    if (Game1.Instance.Objects.Player.Shields.Count < Game1.Instance.Objects.Player.MaxShields &&
                        energized)
                    {
                        Game1.Instance.Objects.Player.Shields.Push(new Shield());
                    }

                    Game1.Instance.Objects.Player.meteorsDestroyed++;
                }
            }
        }

        #endregion COLLISION
    }
}
