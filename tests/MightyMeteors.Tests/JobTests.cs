/*
 * Plays each job through the running game, one xUnit fact per job, by handing Play a list of
 * GameDriver steps that runs in a child process of its own. The steps mix input sent through
 * xdotool (MoveMouse, Click, KeyDown), Until conditions on game state, Snap to capture the next
 * drawn frame, and Do blocks that assert on state, music, sounds or pixels. Local variables
 * captured by the lambdas carry values from one step to a later one, so a step that records a
 * value must come before the step that compares against it. Pixel checks compare against the fixed
 * colours declared at the top of the class.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using mightymeteors.Files;
using Xunit;
using static MightyMeteors.Tests.GameDriver;

namespace MightyMeteors.Tests
{
    /// <summary>One test a job of ../shared/JOBS.md, through the running game.</summary>
    public class JobTests
    {
        // The placeholder colours of Content/, and what the HUD tints its bars with.
        static readonly Color PlayGreen = new Color(40, 160, 80), ExitRed = new Color(170, 60, 60),
            GunRed = new Color(170, 40, 40), CreditsPage = new Color(15, 30, 35), ControlsPage = new Color(20, 20, 40),
            PostgamePage = new Color(15, 15, 35), ShieldIconBlue = new Color(80, 140, 255);

        /// <summary>
        /// Pixel reads only the Screen that a Snap step has filled from a drawn frame, so every
        /// pixel assertion sits in a Do after Snap; reading before it would hit a null Screen.
        /// </summary>
        [Fact]
        public void J1_StartOpensTheMenuOnTheStarfieldWithQuietMenuMusic()
        {
            Play([Wait(10), Snap(), Do(d =>
            {
                Assert.Equal("menu", d.State);
                Assert.Equal(new Rectangle(0, 0, 1400, 600), d.Game.GraphicsDevice.Viewport.Bounds);
                Assert.Equal(d.Game.Sounds.MenuMusic, MediaPlayer.Queue.ActiveSong);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal(0.1f, MediaPlayer.Volume);

                // First throws if no particle qualifies, which fails the test; the star is sought
                // outside x 480 to 920, the middle band where the buttons are read at x 700, and
                // its sprite's top-left pixel must be plain white.
                var star = d.Game.Objects.Particles.First(p => p.Scale.X >= 2 && (p.Position.X < 480 || p.Position.X > 920));
                Assert.Equal(Color.White, d.Pixel(star.sprite.X, star.sprite.Y));
                Assert.Equal(PlayGreen, d.Pixel(700, 300));
                Assert.Equal(ExitRed, d.Pixel(700, 450));
            })]);
        }

        [Fact]
        public void J2_MenuButtonsShowGunsOnHoverSoundOnClickAndPlayStartsARun()
        {
            // Both arrays are filled inside Until conditions: the assignment is never null, so the
            // && always goes on to the click check, and what stays captured is the sounds of the
            // first frame in which the game sees the press or the release.
            SoundEffect[] atPress = null, atRelease = null;
            // Exit is hovered first, then Play, with five frames after each move before the snap.
            // The steps after the asserts go back through pause to the menu and click Exit there,
            // so the game closes during the final Wait(300); gameCloses makes Play require that
            // the list was left unfinished.
            Play([Wait(10), MoveMouse(700, 450), Wait(5), Snap(),
                Do(d => Assert.Equal(GunRed, d.Pixel(525, 443))),
                MoveMouse(700, 300), Wait(5), Snap(),
                Do(d =>
                {
                    Assert.Equal(GunRed, d.Pixel(525, 299));
                    Assert.Equal(GunRed, d.Pixel(875, 299));
                    // The gun colour must leave the Exit row once the pointer moves off it.
                    Assert.NotEqual(GunRed, d.Pixel(525, 443));
                }),
                MouseDown(), Until(d => (atPress = PlayingSounds()) != null && d.Game.MouseAndKeys.LeftClick()),
                MouseUp(), Until(d => (atRelease = PlayingSounds()) != null && d.Game.MouseAndKeys.LeftClickReleased()),
                Do(d =>
                {
                    Assert.Contains(d.Game.Sounds.ClickButton, atPress);
                    Assert.Contains(d.Game.Sounds.ReleaseButton, atRelease);
                    // The press and release both happened over Play at 700,300, so the run has
                    // already started by the frame the release is seen, with ingame music at full
                    // volume 1.
                    Assert.Equal("ingame", d.State);
                    Assert.Equal(d.Game.Sounds.IngameMusic, MediaPlayer.Queue.ActiveSong);
                    Assert.Equal(1f, MediaPlayer.Volume);
                }),
                // back to the menu through the pause screen, where Exit closes the game
                KeyDown("Escape"), Wait(3), KeyUp("Escape"), Until(d => d.State == "pause"),
                Click(700, 444), Until(d => d.State == "menu"), Wait(5),
                Click(700, 444), Wait(300)], gameCloses: true);
        }

        [Fact]
        public void J3_CreditsOpenTheCreditsPageAndBackReturnsToTheMenu()
        {
            // The Wait(30) after Back leaves frames in which a click on the hidden Exit would have
            // closed the game; Play would then fail, since without gameCloses it expects every
            // step to finish.
            Play([Wait(10), Click(700, 372), Until(d => d.Game.Menu.ShowCredits), Snap(),
                Do(d => Assert.Equal(CreditsPage, d.Pixel(100, 100))),
                // Back lies over the hidden Exit button; only Back may act.
                Click(700, 455), Until(d => !d.Game.Menu.ShowCredits), Wait(30),
                Do(d => Assert.Equal("menu", d.State))]);
        }

        [Fact]
        public void J4_WasdThrustAcceleratesDeceleratesBurnsFuelAndStaysInTheField()
        {
            // p is set by the first Do after StartRun and read by every later step, so that Do
            // must stay first.
            Player p = null;
            float fuel = 0;
            // Do records d.Frames before the frame counter is raised, so across Wait(10) and the
            // comparing Do the count grows by 11: eleven game updates, an expected fuel drop of
            // 0.2 × 11 = 2.2.
            int from = 0;
            // Six frames after the ship first moves right it must be at MAX_SPEED; then its right
            // edge must reach exactly 466 and still sit there ten frames later, so the limit holds
            // while D is held. After D is released, a speed strictly between 1 and MAX_SPEED − 1
            // shows the ship slowing rather than stopping dead. W and A together drive it to the
            // origin, and S alone to the bottom edge at y 600.
            Play([StartRun(), Do(d => p = d.Game.Objects.Player), KeyDown("d"), Until(d => p.Velocity.X > 0),
                Wait(6), Do(d => Assert.Equal(Player.MAX_SPEED, p.Velocity.X)),
                Until(d => p.Position.X + p.Scale.X == 466), Wait(10),
                Do(d => Assert.Equal(466 - p.Scale.X, p.Position.X)),
                KeyUp("d"), Wait(10),
                Do(d => Assert.InRange(p.Velocity.X, 1, Player.MAX_SPEED - 1)),
                KeyDown("w"), KeyDown("a"), Until(d => p.Position == Vector2.Zero), Wait(5),
                Do(d => (fuel, from) = (p.CurrentFuel, d.Frames)), Wait(10),
                // 0.1 a frame for each of the two held keys
                Do(d => Assert.Equal(fuel - 0.2f * (d.Frames - from), p.CurrentFuel, 2)),
                KeyUp("w"), KeyUp("a"), KeyDown("s"), Until(d => p.Position.Y + p.Scale.Y == 600), Wait(5),
                Do(d => Assert.Equal(600 - p.Scale.Y, p.Position.Y)), KeyUp("s"), Snap(),
                // the fuel bar, white at this level
                Do(d => Assert.Equal(Color.White, d.Pixel(81, 549)))]);
        }

        [Fact]
        public void J5_HoldingDAtTheRightLimitScrollsMeteorsLasersAndNearParticles()
        {
            Player p = null;
            Meteor meteor = null;
            Laser laser = null;
            Particle near = null, far = null;
            float meteorX = 0, laserX = 0, nearX = 0, farX = 0, distance = 0;
            // The objects are added while the ship is held at its right limit; the Do that records
            // their positions and the Do that compares run on consecutive frames, so every
            // expected shift is one game update at 1/60 s.
            Play([StartRun(), Do(d => p = d.Game.Objects.Player), KeyDown("d"),
                Until(d => p.Position.X + p.Scale.X == 466), Wait(5),
                Do(d =>
                {
                    var objects = d.Game.Objects;
                    // A strength 1 meteor, whose own speed is 210 px/s by the strength table
                    // checked in RuleTests.
                    meteor = d.AddMeteor(1, data => true);
                    meteor.Position.X = 900;
                    // The assertion below expects this laser to move by the scroll alone, 240/60 =
                    // 4 px in the frame.
                    laser = new Laser(d.Game.Textures.LaserTexture, true) { Position = new Vector2(700, 100) };
                    objects.PlayerLasers.Add(laser);
                    // The Particle constructor sets the scale itself, so the loops draw again
                    // until near has scale 11 and far scale 1; the speeds of 48 and 18 px/s
                    // asserted below go with those two scales.
                    do near = new Particle(d.Game.Textures.ParticleTexture, 700); while (near.Scale.X != 11);
                    do far = new Particle(d.Game.Textures.ParticleTexture, 700); while (far.Scale.X != 1);
                    objects.Particles.Add(near);
                    objects.Particles.Add(far);
                }),
                Wait(2),
                Do(d =>
                {
                    (meteorX, laserX, nearX, farX, distance) =
                        (meteor.Position.X, laser.Position.X, near.Position.X, far.Position.X, p.DistanceTravalled);
                }),
                Do(d =>
                {
                    // Each moves by its own speed, less the ship's 240 px/s for the scrolled ones.
                    Assert.Equal(meteorX - (210 + 240) / 60f, meteor.Position.X, 2);
                    // Worked: the meteor shifts (210 + 240)/60 = 7.5 px left, the laser 4 px.
                    Assert.Equal(laserX - 240 / 60f, laser.Position.X, 2);
                    // The near particle shifts (48 + 240)/60 = 4.8 px; the far one only its own
                    // 18/60 = 0.3 px, as it is not scrolled.
                    Assert.Equal(nearX - (48 + 240) / 60f, near.Position.X, 2);
                    Assert.Equal(farX - 18 / 60f, far.Position.X, 2);
                    // Distance grows by 0.02 plus 0.025 for each scrolled pixel: 0.02 + 0.025 × 4
                    // = 0.12 in the frame.
                    Assert.Equal(distance + 0.02f + 0.025f * 240 / 60f, p.DistanceTravalled, 3);
                    // Particles in the top-left corner are removed before the snap, as bright star
                    // pixels in the 60 × 30 area read below would count toward its more-than-20
                    // threshold.
                    d.Game.Objects.Particles.RemoveAll(s => s.Position.X < 200 && s.Position.Y < 80);
                }),
                KeyUp("d"), Snap(),
                // "N m" in the top left corner
                Do(d => Assert.True(Enumerable.Range(25, 60).Sum(x => Enumerable.Range(25, 30)
                    .Count(y => d.Pixel(x, y).R > 200)) > 20))]);
        }

        [Fact]
        public void J6_LeftClickFiresTowardTheCursorOnceReloaded()
        {
            Player p = null;
            // The button is held until exactly one laser exists, so the reload gate, not the
            // length of the press, limits the shots; the later Click five frames on must leave
            // that single laser.
            Play([StartRun(), Do(d => p = d.Game.Objects.Player), MoveMouse(1000, 100), Wait(3),
                MouseDown(), Until(d => d.Game.Objects.PlayerLasers.Count == 1), MouseUp(),
                Do(d =>
                {
                    var laser = d.Game.Objects.PlayerLasers[0];
                    // A dot product of 1 between the two unit vectors, to two decimals, means the
                    // laser flies straight from where it spawned toward the cursor.
                    var aim = Vector2.Normalize(new Vector2(1000, 100) - laser.Position);
                    Assert.Equal(1f, Vector2.Dot(aim, Vector2.Normalize(laser.Velocity)), 2);
                    // 630 px/s is 10.5 px a frame.
                    Assert.Equal(630 / 60f, laser.Velocity.Length(), 2);
                }),
                Wait(5), Click(1000, 100), Wait(5),
                // not reloaded yet: no second shot
                Do(d => Assert.Single(d.Game.Objects.PlayerLasers)),
                Until(d => p.ReloadTimer >= p.ReloadTime / 2), Snap(),
                Do(d => Assert.Equal(Color.Red, d.Pixel(288, 549))),
                Until(d => p.ReloadTimer >= p.ReloadTime), Wait(2), Snap(),
                Do(d => Assert.Equal(Color.Green, d.Pixel(288, 549))),
                Click(1000, 500), Until(d => d.Game.Objects.PlayerLasers.Any(l => l.Velocity.Y > 0))]);
        }

        [Fact]
        public void J7_MeteorsSpawnAtTheRightEdgeInFourLanesNeverTwiceInARowAndLeave()
        {
            var seen = new System.Collections.Generic.List<Meteor>();
            var lanes = new System.Collections.Generic.List<int>();
            // The game's own spawns are kept here; each meteor is checked on the first frame it
            // appears, and once past x 1300 it is removed so none reaches the ship.
            Play([StartRun(gameMeteors: true), KeyDown("d"),
                Until(d =>
                {
                    foreach (var m in d.Game.Objects.Meteors.Where(m => !seen.Contains(m)))
                    {
                        seen.Add(m);
                        Assert.InRange(m.Position.X, 1380, 1400);
                        // lanes start at y 13.3 and lie 146.6 px apart
                        var lane = (m.Position.Y - 13.3f) / (400 / 3f + 13.3f);
                        Assert.Equal(Math.Round(lane), lane, 0);
                        lanes.Add((int)Math.Round(lane));
                        // The game's PreviousLine must equal the lane of the meteor just spawned,
                        // checked on its first frame.
                        Assert.Equal(lanes.Last(), d.Game.Objects.PreviousLine);
                    }
                    // Meteors are taken away once seen, so that none reaches the ship.
                    d.Game.Objects.Meteors.RemoveAll(m => m.Position.X < 1300);
                    return lanes.Count == 6;
                }),
                KeyUp("d"),
                Do(d => d.Game.Objects.Meteors.Last().Position.X = -200),
                Wait(2),
                Do(d =>
                {
                    // The meteor pushed to x −200 must be removed from the list within two frames.
                    Assert.DoesNotContain(seen.Last(), d.Game.Objects.Meteors);
                    Assert.All(lanes, lane => Assert.InRange(lane, 0, 3));
                    // Consecutive lanes are compared pairwise, so no lane may come twice in a row
                    // anywhere in the six.
                    Assert.All(lanes.Zip(lanes.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
                })]);
        }

        [Fact]
        public void J8_ArmedMeteorsAimAtThePlayerAndTheirHitKills()
        {
            Meteor meteor = null;
            // Strength 4 meteors are always armed by the rule checked in RuleTests; the first
            // meteor laser is checked for aim, and the run must then end with the player dead.
            Play([StartRun(),
                // lane 3 lies below the ship, so only its shot can reach it
                Do(d => meteor = d.AddMeteor(4, data => data.Line == 3)),
                Until(d => d.Game.Objects.MeteorLasers.Count > 0),
                Do(d =>
                {
                    var laser = d.Game.Objects.MeteorLasers[0];
                    // The aim starts from the laser's position plus its Origin and ends at the
                    // ship's midpoint, matched to three decimals.
                    var aim = Vector2.Normalize(d.Game.Objects.Player.GetMidPoint() - laser.Position - laser.Origin);
                    Assert.Equal(1f, Vector2.Dot(aim, Vector2.Normalize(laser.Velocity)), 3);
                }),
                Until(d => d.State == "postgame"),
                Do(d => Assert.True(d.Game.Objects.Player.dead))]);
        }

        [Fact]
        public void J9_APlayerLaserDestroysAndCountsAMeteorAndAnEnergizedOneGrantsAShield()
        {
            Meteor meteor = null, beside = null;
            Play([StartRun(),
                Do(d =>
                {
                    // The target is energized, in lane 2 and held still at x 700, so the shot from
                    // the click at 766,373 can reach it.
                    meteor = d.AddMeteor(1, data => data.Energized && data.Line == 2);
                    meteor.Position.X = 700;
                    meteor.Velocity = Vector2.Zero;
                    // 15 px above the laser's path, where the cursor goes once the shot is away
                    beside = d.AddMeteor(1, data => !data.Energized);
                    (beside.Position, beside.Velocity) = (new Vector2(345, 173), Vector2.Zero);
                }),
                Click(766, 373), MoveMouse(412, 0),
                Until(d => d.Game.Objects.Meteors.Count < 2),
                Snap(),
                Do(d =>
                {
                    // Assert.Single returns the lone meteor, and Assert.Same requires it to be the
                    // bystander, so the laser destroyed only its target.
                    Assert.Same(beside, Assert.Single(d.Game.Objects.Meteors));
                    Assert.Equal(1, d.Game.Objects.Player.meteorsDestroyed);
                    // The energized target grants exactly one shield.
                    Assert.Single(d.Game.Objects.Player.Shields);
                    Assert.Equal(ShieldIconBlue, d.Pixel(430, 550));
                })]);
        }

        [Fact]
        public void J10_RightClickRaisesAShieldThatRamsMeteorsAndAbsorbsLasersForThreeSeconds()
        {
            Player p = null;
            Meteor meteor = null;
            Laser laser = null;
            int raised = 0;
            // Two shields are pushed first so that an extra right click would visibly spend one.
            // The Until overwrites raised every frame, so it keeps the frame on which
            // Untargettable first holds; the shield must then end 178 to 183 frames later, about
            // 180 frames, three seconds at 60 per second.
            Play([StartRun(),
                Do(d =>
                {
                    p = d.Game.Objects.Player;
                    p.Shields.Push(new Shield());
                    p.Shields.Push(new Shield());
                }),
                Click(700, 100, 3), Until(d => (raised = d.Frames) > 0 && p.Untargettable),
                // a second right click while the shield runs uses none
                Click(700, 100, 3), Snap(),
                Do(d =>
                {
                    // Two right clicks leave one of the two shields: the second click, during the
                    // running shield, spent none.
                    Assert.Single(p.Shields);
                    var shipColour = new Color(200, 200, 210);
                    // The ship's pixel must differ from its plain colour and be bluer than it is
                    // red, showing the shield drawn over it.
                    var seen = d.Pixel((int)p.Position.X + 32, (int)p.Position.Y + 32);
                    Assert.NotEqual(shipColour, seen);
                    Assert.True(seen.B > seen.R);

                    // The meteor and the meteor laser are both placed on the ship while the shield
                    // is up, so one update already tests ramming and absorbing.
                    meteor = d.AddMeteorOnPlayer();
                    laser = new Laser(d.Game.Textures.LaserTexture, true) { Position = p.GetMidPoint() };
                    d.Game.Objects.MeteorLasers.Add(laser);
                }),
                Wait(3),
                Do(d =>
                {
                    Assert.DoesNotContain(meteor, d.Game.Objects.Meteors);
                    Assert.Equal(1, p.meteorsDestroyed);
                    // The absorbed laser is checked through isVisible rather than list membership.
                    Assert.False(laser.isVisible);
                    Assert.False(p.dead);
                }),
                Until(d => !p.Untargettable),
                Do(d => Assert.InRange(d.Frames - raised, 178, 183))]);
        }

        [Fact]
        public void J11_HittingAMeteorEndsTheRunWithTheResultSoundAndMenuMusic()
        {
            SoundEffect[] sounds = null;
            Play([StartRun(), Do(d => d.AddMeteorOnPlayer()),
                Until(d => (sounds = PlayingSounds()) != null && d.State == "postgame"),
                Wait(2), Snap(),
                Do(d =>
                {
                    Assert.True(d.Game.Objects.Player.dead);
                    Assert.Contains(d.Game.Sounds.Result, sounds);
                    Assert.Equal(d.Game.Sounds.MenuMusic, MediaPlayer.Queue.ActiveSong);
                    Assert.Equal(0.1f, MediaPlayer.Volume);
                    Assert.Equal(PostgamePage, d.Pixel(700, 100));
                })]);
        }

        [Fact]
        public void J12_PostgameCountsUpThePointsAndPlayAgainOrBackToMenuStartAfresh()
        {
            Player dead = null;
            // Field reads a private float of the game's Result screen by reflection, so these
            // names must match its fields.
            float Field(GameDriver d, string name) => (float)Private(d.Game.Result, name);
            // Three destroyed meteors are set by hand, so the meteor count and its weight of 5 in
            // the total can be checked.
            Play([StartRun(), Wait(60), Do(d => d.Game.Objects.Player.meteorsDestroyed = 3),
                Do(d => d.AddMeteorOnPlayer()), Until(d => d.State == "postgame"),
                Do(d => dead = d.Game.Objects.Player),
                Until(d =>
                {
                    // first the distance, then the meteors, then the total
                    if (!(bool)Private(d.Game.Result, "distanceDone"))
                        Assert.Equal(0f, Field(d, "meteorsDestroyed"));
                    // Until the distance has counted up, the meteor count must still be zero;
                    // until the meteors are done, the total must be zero, which enforces the
                    // counting order.
                    if (!(bool)Private(d.Game.Result, "meteorsDestroyedDone"))
                        Assert.Equal(0f, Field(d, "totalPoints"));
                    // The wait ends once the total is positive and equals distance + 5 × meteors,
                    // for example 12.3 + 5 × 3 = 27.3.
                    return Field(d, "totalPoints") > 0 &&
                           Field(d, "totalPoints") == Field(d, "distance") + 5 * Field(d, "meteorsDestroyed");
                }),
                Do(d =>
                {
                    // The counted distance must be the dead player's own DistanceTravalled.
                    Assert.Equal(dead.DistanceTravalled, Field(d, "distance"));
                    Assert.Equal(3f, Field(d, "meteorsDestroyed"));
                }),
                Click(1171, 292), Until(d => d.State == "ingame"), Wait(5),
                Do(d =>
                {
                    // Play Again must bring a new Player with a clean count and the ingame music.
                    Assert.NotSame(dead, d.Game.Objects.Player);
                    Assert.False(d.Game.Objects.Player.dead);
                    Assert.Equal(0, d.Game.Objects.Player.meteorsDestroyed);
                    Assert.Equal(d.Game.Sounds.IngameMusic, MediaPlayer.Queue.ActiveSong);
                    // dead is moved to the second run's player, so the later NotSame compares
                    // against that one.
                    dead = d.Game.Objects.Player;
                    d.AddMeteorOnPlayer();
                }),
                Until(d => d.State == "postgame"), Wait(5),
                Click(229, 292, skipDraw: true), Until(d => d.State == "menu"), Wait(5),
                Do(d =>
                {
                    // Back to the menu must replace the player and reset the Result's distance to
                    // 0.
                    Assert.NotSame(dead, d.Game.Objects.Player);
                    Assert.False(d.Game.Objects.Player.dead);
                    Assert.Equal(0f, Field(d, "distance"));
                })]);
        }

        [Fact]
        public void J13_EscapePausesUnderTheOverlayWithControlsResumeAndLeave()
        {
            Player p = null;
            float distance = 0;
            // The distance is recorded once paused; ten frames later it must be unchanged, showing
            // the run frozen under the overlay, with the music at 0.3.
            Play([StartRun(), Do(d => p = d.Game.Objects.Player), Wait(10),
                KeyDown("Escape"), Wait(3), KeyUp("Escape"), Until(d => d.State == "pause"),
                Do(d => distance = p.DistanceTravalled), Wait(10), Snap(),
                Do(d =>
                {
                    Assert.Equal(0.3f, MediaPlayer.Volume);
                    Assert.Equal(distance, p.DistanceTravalled);
                    // Play's green is expected at full strength at the same spot where the overlay
                    // dims the HUD.
                    Assert.Equal(PlayGreen, d.Pixel(700, 300));
                    // the HUD's white fuel bar, dimmed by the overlay
                    Assert.InRange(d.Pixel(81, 549).R, 100, 150);
                }),
                Click(700, 372), Until(d => d.Game.Pause.ShowControls), Snap(),
                Do(d => Assert.Equal(ControlsPage, d.Pixel(100, 100))),
                // Back lies where Leave does; only Back may act.
                Click(700, 444), Until(d => !d.Game.Pause.ShowControls), Wait(10),
                Do(d => Assert.Equal("pause", d.State)),
                Click(700, 300), Until(d => d.State == "ingame"), Wait(5),
                Do(d =>
                {
                    // Resuming restores volume 1, and the distance grows again.
                    Assert.Equal(1f, MediaPlayer.Volume);
                    Assert.True(p.DistanceTravalled > distance);
                }),
                KeyDown("Escape"), Wait(3), KeyUp("Escape"), Until(d => d.State == "pause"),
                Click(700, 444), Until(d => d.State == "menu"),
                Do(d =>
                {
                    // Leave through pause returns to the menu with quiet menu music and a new
                    // player.
                    Assert.Equal(0.1f, MediaPlayer.Volume);
                    Assert.Equal(d.Game.Sounds.MenuMusic, MediaPlayer.Queue.ActiveSong);
                    Assert.NotSame(p, d.Game.Objects.Player);
                })]);
        }
    }
}
