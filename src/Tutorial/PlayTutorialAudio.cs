/*
 * Plays a tutorial voice line by its ID through the shared AudioManager singleton.
 */
using Minerel.GUI;
using Minerel.Manager;
namespace Minerel.Tutorial
{
    public class PlayTutorialAudio : PlayAudio
    {
        public void PlayVoiceTutorial(string voiceId)
        {
            PersistentSingleton<AudioManager>.I.PlayVoiceTutorial(voiceId, false);
        }
    }
}
