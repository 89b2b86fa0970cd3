/*
 * Checks the game rules that the jobs rest on, apart from the screen. MeteorData is drawn directly
 * in loops, while the rules that need a running game run inside a single Do step of Play, where
 * objects, meteors or the player are updated by hand with OneFrame or a custom GameTime, so each
 * counted frame is exact. The shield, fuel and button rules are driven through xdotool input
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using mightymeteors.Files;
using Xunit;
using static MightyMeteors.Tests.GameDriver;

namespace MightyMeteors.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void MeteorDataNeverRepeatsTheLastLaneAndKeepsTheStrengthInItsRange()
        {
            int previous = -1;
            var strengths = new HashSet<int>();
            // Each draw is handed the previous lane, so a repeat would show as data.Line equal to
            // previous.
            for (int i = 0; i < 1000; i++)
            {
                var data = new MeteorData(previous, 2, 5);
                Assert.InRange(data.Line, 0, 3);
                Assert.NotEqual(previous, data.Line);
                strengths.Add(data.Strength);
                previous = data.Line;
            }
            // The HashSet is sorted before comparing, and all of 2, 3, 4 and 5 must appear, so
            // both ends of the range are reachable.
            Assert.Equal(new[] { 2, 3, 4, 5 }, strengths.OrderBy(s => s));
        }

        [Fact]
        public void MeteorDataTakesSpeedAngleAndArmsFromTheStrengthAndTurnsEdgeLanesInward()
        {
            for (int i = 0; i < 2000; i++)
            {
                // Strengths 1 to 7 cover every row of the table below.
                var data = new MeteorData(-1, 1, 7);
                if (data.Line == 0)
                    Assert.True(data.Angle >= 0, "lane 0 heads outward");
                if (data.Line == 3)
                    Assert.True(data.Angle <= 0, "lane 3 heads outward");

                // The table is indexed by Strength − 1; strength 4, for example, gives (270, 0):
                // speed 270 and an angle of exactly 0.
                var (speed, maxAngle) = new[] { (210f, 0), (360f, 12), (240f, 12), (270f, 0), (360f, 30), (300f, 16), (630f, 30) }[data.Strength - 1];
                Assert.Equal(speed, data.Speed);
                Assert.InRange(data.Angle, -maxAngle, maxAngle);
                // Only the armed rule for strengths 4 and 6 and the unarmed rule for 1–3 and 5 are
                // checked; strength 7 is left open.
                if (data.Strength == 4 || data.Strength == 6)
                    Assert.True(data.Armed);
                if (data.Strength <= 3 || data.Strength == 5)
                    Assert.False(data.Armed);
            }
        }

        [Fact]
        public void MeteorsGrowStrongerEvery1800UpdatesAndComeMoreOften()
        {
            Play([Wait(5), Do(d =>
            {
                // The menu leaves the objects alone; they are updated here by hand.
                var objects = d.Game.Objects;
                (int, int) Strengths() => ((int)Private(objects, "minStrength"), (int)Private(objects, "maxStrength"));
                float Interval() => (float)Private(objects, "meteorSpawnInterval");

                // 1799 updates keep (1, 4); the 1800th raises both ends by one and the interval to
                // 1 − 0.15 = 0.85.
                for (int i = 0; i < 1799; i++)
                    objects.Update(OneFrame);
                Assert.Equal((1, 4), Strengths());
                objects.Update(OneFrame);
                Assert.Equal((2, 5), Strengths());
                Assert.Equal(1 - 30 * 0.005f, Interval(), 3);

                // Three more periods reach (4, 7); a steady fall would put the interval at 0.4, so
                // the range 0.49–0.5 shows that it stops near 0.5.
                for (int i = 0; i < 3 * 1800; i++)
                    objects.Update(OneFrame);
                Assert.Equal((4, 7), Strengths());
                Assert.InRange(Interval(), 0.49f, 0.5f);
            })]);
        }

        [Fact]
        public void MeteorsThatTouchExchangeTheirVelocitiesAlongTheLineBetweenThem()
        {
            Play([Wait(5), Do(d =>
            {
                var m1 = d.AddMeteor(1, data => true);
                var m2 = d.AddMeteor(1, data => true);
                var apart = d.AddMeteor(1, data => true);
                (m1.Position, m1.Velocity) = (new Vector2(600, 200), new Vector2(100, 0));
                (m2.Position, m2.Velocity) = (new Vector2(680, 260), Vector2.Zero);
                (apart.Position, apart.Velocity) = (new Vector2(900, 450), new Vector2(-100, 0));

                // The line runs along (0.8, 0.6): m1 hands its 80 along it to m2 and keeps the
                // part across it.
                m1.Update(OneFrame);
                // Worked: the offset (80, 60) has length 100, so the unit line is (0.8, 0.6); m1's
                // 100 along x gives 80 along it, 80 × (0.8, 0.6) = (64, 48) for m2, and m1 keeps
                // (100, 0) − (64, 48) = (36, −48).
                AssertNear(new Vector2(36, -48), m1.Velocity);
                AssertNear(new Vector2(64, 48), m2.Velocity);

                // Seen from m2 the pair already moves apart: no second exchange.
                m2.Update(OneFrame);
                AssertNear(new Vector2(36, -48), m1.Velocity);
                AssertNear(new Vector2(64, 48), m2.Velocity);

                // A meteor that touches none keeps its velocity.
                apart.Update(OneFrame);
                Assert.Equal(new Vector2(-100, 0), apart.Velocity);
            })]);
        }

        [Fact]
        public void TheReloadTimeFallsBy400MsEvery30SecondsDownTo1000Ms()
        {
            Play([Wait(5), Do(d =>
            {
                var p = d.Game.Objects.Player;
                // The seconds become the elapsed time of the GameTime, which Shoot adds up.
                GameTime After(double seconds) => new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));

                // 29 seconds leave 3000 ms; the second that completes 30 takes off 400.
                p.Shoot(After(29));
                Assert.Equal(3000f, p.ReloadTime);
                p.Shoot(After(1));
                Assert.Equal(2600f, p.ReloadTime);

                var seen = new List<float>();
                for (int i = 0; i < 5; i++)
                {
                    p.Shoot(After(30));
                    seen.Add(p.ReloadTime);
                }
                // Each later 30 s takes off 400 until the floor of 1000, which holds on the fifth.
                Assert.Equal(new[] { 2200f, 1800f, 1400f, 1000f, 1000f }, seen);
            })]);
        }

        [Fact]
        public void AnEmptyTankStopsAndLocksTheShipUntilFuelRegeneratesTo20()
        {
            Player p = null;
            // All four keys are held until the tank is empty, which must stop the ship.
            Play([StartRun(), Do(d => p = d.Game.Objects.Player),
                KeyDown("w"), KeyDown("a"), KeyDown("s"), KeyDown("d"),
                Until(d => p.CurrentFuel == 0),
                Do(d => Assert.Equal(Vector2.Zero, p.Velocity)),
                // D stays held: the ship must not move before the tank holds 20 again.
                KeyUp("w"), KeyUp("a"), KeyUp("s"),
                Until(d => Locked(d) && p.CurrentFuel >= 5), Snap(),
                Do(d => Assert.Equal(Color.Red, d.Pixel(81, 549))),
                Until(d => Locked(d) && p.CurrentFuel >= 20), Wait(3),
                Do(d => Assert.True(p.Velocity.X > 0))]);

            // Locked asserts a standstill while fuel is under 20 and always returns true, so
            // inside an Until it checks every frame until the other condition holds.
            bool Locked(GameDriver d)
            {
                if (p.CurrentFuel < 20)
                    Assert.Equal(Vector2.Zero, p.Velocity);
                return true;
            }
        }

        [Fact]
        public void ThePlayerNeverHoldsMoreThanThreeShields()
        {
            // Each energized meteor has a player laser at its midpoint, so all four are destroyed
            // without aiming; four kills must yield only three shields.
            Play([StartRun(), Do(d =>
                {
                    // four energized meteors, one in each lane, each with a player laser in it
                    for (int i = 0; i < 4; i++)
                    {
                        var meteor = d.AddMeteor(1, data => data.Energized && data.Line == i);
                        meteor.Position.X = 700;
                        meteor.Velocity = Vector2.Zero;
                        d.Game.Objects.PlayerLasers.Add(new Laser(d.Game.Textures.LaserTexture, true)
                            { Position = meteor.GetMidPoint(), Velocity = new Vector2(1, 0) });
                    }
                }),
                Until(d => d.Game.Objects.Meteors.Count == 0),
                Do(d =>
                {
                    Assert.Equal(4, d.Game.Objects.Player.meteorsDestroyed);
                    Assert.Equal(3, d.Game.Objects.Player.Shields.Count);
                })]);
        }

        [Fact]
        public void AButtonActsOnlyOnAReleaseOverItOfAPressThatBeganOnIt()
        {
            // A press off the button released over Play, and a press on Play released off it, must
            // both leave the menu; only a full click on Play starts the run.
            Play([Wait(10),
                MoveMouse(100, 100), MouseDown(), Wait(3), MoveMouse(700, 300), MouseUp(), Wait(10),
                Do(d => Assert.Equal("menu", d.State)),
                MoveMouse(700, 300), MouseDown(), Wait(3), MoveMouse(100, 100), MouseUp(), Wait(10),
                Do(d => Assert.Equal("menu", d.State)),
                Click(700, 300), Until(d => d.State == "ingame")]);
        }

        private static void AssertNear(Vector2 expected, Vector2 actual)
        {
            // The tolerance of 0.01 px per frame absorbs float rounding in the collision vectors.
            Assert.True(Vector2.Distance(expected, actual) < 0.01f, $"expected {expected}, was {actual}");
        }
    }
}
