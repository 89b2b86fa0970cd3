/*
 * Abstract base for drawn objects: subclasses set these public fields directly and supply their
 * own draw rectangle and midpoint, as Particle does from Position and Scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mightymeteors.Files
{
    public abstract class GameObjects
    {
        public Texture2D texture;
        public Vector2 Position;
        public Vector2 Origin;
        public Vector2 Scale;
        public Vector2 Velocity;
        public Rectangle sprite;

        public bool armed;

        public abstract Rectangle GetRectangleForDraw();
        public abstract Vector2 GetMidPoint();
    }
}
