/*
 * Holds every live meteor, particle and laser and the player, and runs them each frame. Update
 * first raises difficulty by call count and advances the timers. Next it spawns and prunes objects
 * through the Load methods, and only then updates the player and each list. Draw layers small
 * particles, player lasers, player, meteors, meteor lasers and large particles, in that order.
 * LoadContent must run before Update or Draw, because the player is only created there. This class
 * only prunes the laser lists, which the properties expose by reference.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace mightymeteors.Files
{
    public class ObjectManager
    {
        //all objects are saved here
        List<Meteor> meteors = new List<Meteor>();
        List<Particle> particles = new List<Particle>();
        List<Laser> meteorLasers = new List<Laser>();
        List<Laser> playerLasers = new List<Laser>();

        //max meteors on screen
        private const int MAX_METEORS = 7;

        public Player Player { get { return player; } }
        public List<Meteor> Meteors { get { return meteors; } }
        public List<Particle> Particles { get { return particles; } }
        public List<Laser> MeteorLasers { get { return meteorLasers; } }
        public List<Laser> PlayerLasers { get { return playerLasers; } }
        public int PreviousLine { get { return previousLine; } }

        //private variables for meteor spawn regulation
        private float meteorSpawnInterval = 1f;
        /// <summary>
        /// Counts Update calls rather than time, so the 1800 and 60 thresholds below are measured
        /// in frames.
        /// </summary>
        int updateCounter = 0;
        /// <summary>
        /// Stays -1 until the first meteor spawns. Each new MeteorData receives it and it then
        /// takes that meteor's Line.
        /// </summary>
        private int previousLine = -1;
        /// <summary>
        /// Strength range handed to every new MeteorData; Update widens it step by step up to 4 and
        /// 7.
        /// </summary>
        int minStrength = 1;
        int maxStrength = 4;

        Player player;

        MeteorData meteorData;
        /// <summary>
        /// Accumulated in milliseconds and divided by 1000 before comparing with the interval in
        /// seconds.
        /// </summary>
        float meteorTimer = 0f;

        //particle spawn regulation
        private float particleTimer = 0f;
        private readonly float particleSpawnInterval = 0.1f;

        public void LoadContent()
        {
            player = new Player(Game1.Instance.Textures.PlayerTexture, Game1.Instance.Textures.PlayerGunTexture);

            InitializeStartParticles();
        }

        public void Update(GameTime gameTime)
        {
            updateCounter++;

            // Every 1800th call raises both bounds by one. Starting from 1..4, three steps (5400
            // calls) reach 4..7, where both caps hold.
            if(updateCounter % 1800 == 0)
            {
                if (minStrength < 4)
                    minStrength++;
                if (maxStrength < 7)
                    maxStrength++;
            }

            if(updateCounter % 60 == 0)
            {
                // Every 60th call shortens the spawn interval by 0.005 while it is above 0.5. From
                // 1.0 that takes about 100 steps, roughly 6000 calls.
                if(meteorSpawnInterval > 0.5)
                    meteorSpawnInterval -= 0.005f;
            }
            
            //timers
            meteorTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            particleTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Pruning happens here, outside the foreach loops below, because removing from a List
            // while enumerating it throws. Objects that hid themselves last frame are gone before
            // being updated again.
            LoadMeteors();
            LoadParticles();
            LoadLasers();

            //updating all game objects
            player.Update(gameTime);

            foreach (Meteor m in meteors)
                m.Update(gameTime);
            foreach (Particle p in particles)
                p.Update(gameTime);
            foreach (Laser l in playerLasers)
                l.Update(gameTime);
            foreach (Laser l in meteorLasers)
                l.Update(gameTime);
        }

        /// <summary>
        /// Particles are split by size: those with Scale.X over 10 (the 11-pixel tier) are drawn
        /// last, over meteors and lasers, and all others behind the player.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            //drawn behind player
            foreach (Particle p in particles)
                if(p.Scale.X <= 10)
                    p.Draw(spriteBatch);

            foreach (Laser l in playerLasers)
                l.Draw(spriteBatch);

            player.Draw(spriteBatch);

            //drawn in front of player
            foreach (Meteor m in meteors)
                m.Draw(spriteBatch);
            foreach (Laser l in meteorLasers)
                l.Draw(spriteBatch);

            //drawn in front of laser and meteors
            foreach (Particle p in particles)
                if (p.Scale.X > 10)
                    p.Draw(spriteBatch);
        }

        //create a new meteor when conditions were fulfilled or remove them

        private void LoadMeteors()
        {
            // The interval is multiplied by 1 when MovingBeyondBorder is true and by 2.5
            // otherwise; at a 1 s interval that means a meteor every 1 s or every 2.5 s.
            float meteorMoreFactor;

            if (this.Player.MovingBeyondBorder())
                meteorMoreFactor = 1;
            else
                meteorMoreFactor = 2.5f;

            if (meteorTimer / 1000 >= meteorSpawnInterval * meteorMoreFactor)
            {
                // No spawn while MAX_METEORS are present.
                if (meteors.Count < MAX_METEORS)
                {
                    // Stored in the field because GetRightMeteorTexture reads meteorData, so this
                    // assignment must come before the texture is chosen.
                    meteorData = new MeteorData(previousLine, minStrength, maxStrength);
                    GetRightMeteorTexture();
                    Meteor meteor = new Meteor(GetRightMeteorTexture(), Game1.Instance.Textures.MeteorGunTexture, meteorData);
                    meteors.Add(meteor);

                    previousLine = meteorData.Line;
                }
                // The timer resets even when the cap blocks a spawn, so after a slot frees up the
                // next meteor still waits a full interval.
                meteorTimer = 0f;
            }

            // After RemoveAt the following item shifts into slot i, so i is stepped back to check
            // that slot again.
            for (int i = 0; i < meteors.Count; i++)
            {
                if (!meteors[i].isVisible)
                {
                    meteors.RemoveAt(i);
                    i--;
                }
            }
        }

        //initialize inital particle field
        private void InitializeStartParticles()
        {
            int randX;
            Random rand = new Random();

            // Seeds 315 particles at x in 0..1399 (the upper bound of Next is exclusive); each
            // particle picks its own y.
            for (int i = 0; i < 315; i++)
            {
                randX = rand.Next(0, 1400);
                particles.Add(new Particle(Game1.Instance.Textures.ParticleTexture, randX));
            }

        }

        //same procedure for particles
        private void LoadParticles()
        {
            float factor;

            // The spawn rule reduces to particleTimer >= factor * 0.1, so a particle appears every
            // 50 ms when the player is MovingBeyondBorder and every 100 ms otherwise.
            if (Game1.Instance.Objects.Player.MovingBeyondBorder())
            {
                factor = 500;
            }
            else
            {
                factor = 1000;
            }


            if (particleTimer / factor >= particleSpawnInterval)
            {
                // New particles enter at x = 1400. Particle only hides when X is strictly greater
                // than 1400, so they are not pruned on arrival.
                particles.Add(new Particle(Game1.Instance.Textures.ParticleTexture, 1400));
                particleTimer = 0f;
            }

            for (int i = 0; i < particles.Count; i++)
            {
                if (!particles[i].isVisible)
                {
                    particles.RemoveAt(i);
                    i--;
                }
            }
        }

        private void LoadLasers()
        {
            for (int i = 0; i < meteorLasers.Count; i++)
            {
                if (!meteorLasers[i].isVisible)
                {
                    meteorLasers.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < playerLasers.Count; i++)
            {
                if (!playerLasers[i].isVisible)
                {
                    playerLasers.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Reads meteorData, which stays null until LoadMeteors assigns it, so this is only valid
        /// after that assignment.
        /// </summary>
        private Texture2D GetRightMeteorTexture()
        {
            if (meteorData.Energized)
                return Game1.Instance.Textures.MeteorTextureEnergized;
            else
                return Game1.Instance.Textures.MeteorTexture;
        }
    }
}
