/*
 * Declares the per-frame shooting step that Meteor and Player both implement.
 */
using Microsoft.Xna.Framework;

namespace mightymeteors.Files
{
    public interface IShooting
    {
        void Shoot(GameTime gameTime);
    }
}
