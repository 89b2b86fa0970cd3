/*
 * Edge-detecting input wrapper: Update moves the current keyboard and mouse snapshots into the
 * previous ones and polls fresh ones, so each query compares two consecutive frames. Update has to
 * run exactly once per frame before any query; a second call in the same frame makes both
 * snapshots equal and every edge check false.
 */
using Microsoft.Xna.Framework.Input;

namespace mightymeteors.Files
{
    public class Input
    {
        private KeyboardState currentState, previousState;
        private MouseState currentMouseState, previousMouseState;

        //update keyboard states
        public void Update()
        {
            previousState = currentState;
            currentState = Keyboard.GetState();

            previousMouseState = currentMouseState;
            currentMouseState = Mouse.GetState();
        }
        public bool KeyDown(Keys key)
        {
            return currentState.IsKeyDown(key);
        }
        public bool GetKeyUp(Keys key)
        {
            // True only on the single frame where the key goes from down to up; it is false again
            // on the next frame even though the key is still up.
            return currentState.IsKeyUp(key) && previousState.IsKeyDown(key);
        }
        public bool GetKeyDown(Keys key)
        {
            return currentState.IsKeyDown(key) && previousState.IsKeyUp(key);
        }

        public bool LeftClick()
        {
            return currentMouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released;
        }
        public bool LeftClickStaysClicked()
        {
            // Held case: pressed in both snapshots, so it is false on the first frame of a click,
            // where LeftClick is true instead.
            return currentMouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Pressed;
        }

        public bool LeftClickReleased()
        {
            return currentMouseState.LeftButton == ButtonState.Released && previousMouseState.LeftButton == ButtonState.Pressed;
        }

        public bool RightClick()
        {
            return currentMouseState.RightButton == ButtonState.Pressed && previousMouseState.RightButton == ButtonState.Released;
        }
    }
}
