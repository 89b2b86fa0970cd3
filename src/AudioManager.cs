/*
 * Loads the menu and in-game songs and the button and result sound effects through the game's
 * content manager, and exposes them so other classes can play them. LoadContent also starts the
 * menu song, so it has to run after the game's content is ready. After that, Game1 makes every
 * music change through MediaPlayer.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace mightymeteors.Files
{
    public class AudioManager
    {
        private Song menuMusic;
        private Song ingameMusic;

        private SoundEffect clickButton;
        private SoundEffect releaseButton;

        private SoundEffect result;

        public Song MenuMusic
        {
            get { return menuMusic; }
        }

        public Song IngameMusic
        {
            get { return ingameMusic; }
        }

        public SoundEffect ClickButton
        {
            get { return clickButton; }
        }

        public SoundEffect ReleaseButton
        {
            get { return releaseButton; }
        }

        public SoundEffect Result
        {
            get { return result; }
        }

        public void LoadContent()
        {
            menuMusic = Game1.Instance.Content.Load<Song>("spacesprinkles");
            ingameMusic = Game1.Instance.Content.Load<Song>("netbots");

            clickButton = Game1.Instance.Content.Load<SoundEffect>("clickbutton");
            releaseButton = Game1.Instance.Content.Load<SoundEffect>("releasebutton");

            result = Game1.Instance.Content.Load<SoundEffect>("resultsound");

            // IsRepeating stays set after this, so every song Game1 plays later loops as well; the
            // menu song starts at a low volume of 0.1.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = 0.1f;
            MediaPlayer.Play(menuMusic);
        }
    }
}
