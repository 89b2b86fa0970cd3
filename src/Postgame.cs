/*
 * The results screen counts up the final distance, then the meteors destroyed, then the total
 * score, and offers play-again and back-to-menu buttons. Each Update advances whichever count is
 * running, and Draw reveals each line once the count before it is done. All counters start at
 * zero, so each run needs a fresh Postgame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    public class Postgame
    {
        Rectangle result;
        Button backToMenu, playAgain;
        float posX = 101, posY = 268;
        float distance;
        bool distanceDone;

        float meteorsDestroyed;
        bool meteorsDestroyedDone = false;

        float totalPoints;

        public Button BackToMenu { get { return backToMenu; } }
        public Button PlayAgain { get { return playAgain; } }

        public void LoadContent()
        {
            result = new Rectangle(0, 0, 1400, 600);
            backToMenu = new Button(Game1.Instance.Textures.BackToMenuButton, new Vector2(posX, posY));
            // This mirrors the back button, so the gap to the right window edge equals the left
            // gap of 101 pixels.
            playAgain = new Button(Game1.Instance.Textures.PlayAgainButton, 
                                    new Vector2(1400 - posX - Game1.Instance.Textures.PlayAgainButton.Width, posY));
        }

        public void Update()
        {
            backToMenu.Update();
            playAgain.Update();

            // Each call adds a sixtieth of the final distance, so the count ends after 60 Updates;
            // for example, 300 m adds 5 each time. A distance of 0 finishes at once, since 0 >= 0.
            this.distance += Game1.Instance.Objects.Player.DistanceTravalled / 60f;

            if(this.distance >= Game1.Instance.Objects.Player.DistanceTravalled)
            {
                this.distance = Game1.Instance.Objects.Player.DistanceTravalled;
                this.distanceDone = true;
            }

            if (this.distanceDone)
            {
                this.meteorsDestroyed += Game1.Instance.Objects.Player.meteorsDestroyed / 60f;

                if (this.meteorsDestroyed >= Game1.Instance.Objects.Player.meteorsDestroyed)
                {
                    this.meteorsDestroyed = Game1.Instance.Objects.Player.meteorsDestroyed;
                    this.meteorsDestroyedDone = true;
                }
            }

            if(this.distanceDone && this.meteorsDestroyedDone)
            {
                // The total is the distance plus 5 points per meteor, counted up by a thirtieth
                // per call and then clamped. For example, 300 m and 4 meteors give 320, reached
                // after 30 Updates.
                totalPoints += ((distance + meteorsDestroyed * 5 ) / 30);

                if (totalPoints >= distance + meteorsDestroyed * 5)
                    totalPoints = distance + meteorsDestroyed * 5;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Game1.Instance.Textures.Result, result, Color.White);
            backToMenu.Draw(spriteBatch);
            playAgain.Draw(spriteBatch);

            spriteBatch.DrawString(Game1.Instance.Textures.XenGalaxy, "" + (int)distance + " m", new Vector2(750, 250), Color.White);
            
            if (distanceDone)
                spriteBatch.DrawString(Game1.Instance.Textures.XenGalaxy, "" + (int)meteorsDestroyed + " X 5", 
                    new Vector2(750, 300), Color.White);

            if (distanceDone && meteorsDestroyedDone)
                spriteBatch.DrawString(Game1.Instance.Textures.XenGalaxy24, "" + (int)totalPoints, new Vector2(750, 415), Color.White);

        }
    }
}
