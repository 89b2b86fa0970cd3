/*
 * The entry point runs the game loop and disposes of the game when Run returns.
 */
using System;

namespace mightymeteors
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            using (var game = new Game1())
                game.Run();
        }
    }
}
