/*
 * Plays a randomly chosen wait-a-moment system voice, after stopping any voice already playing,
 * either for a given character or for a character picked at random once the tutorial is finished.
 */
using Minerel.Manager;

namespace Minerel.GUI
{
    /// <summary>
    /// ランダムシステムボイス系ユーティリティ
    /// </summary>
    public class RandomSystemVoiceUtil
    {
        /// <summary>
        /// ちょっと待ってボイス
        /// </summary>
        public static void PlayWaitAMoment(int characterProfileId)
        {
            // ボイス再生中なら止めてから再生する
            if (PersistentSingleton<AudioManager>.I.IsAnyVoicePlaying())
            {
                PersistentSingleton<AudioManager>.I.StopVoice();
            }

            // 2 or 3のランダム
            int index = UnityEngine.Random.Range(2, 4);
            // The random index 2 or 3 is cast straight to SystemVoiceId, so this depends on those
            // enum values.
            AudioManager.SystemVoiceId systemVoiceId = (AudioManager.SystemVoiceId)index;
            PersistentSingleton<AudioManager>.I.PlayVoiceSystem(characterProfileId, systemVoiceId, false);
        }

        /// <summary>
        /// ランダムなちょっと待ってボイス
        /// チュートリアル中なら固定で日和のみのボイス
        /// </summary>
        public static void PlayRandomWaitAMoment()
        {
            // 日和ちゃんIDで決め打ち
            int randomCharacterProfileId = 1;

            // チュートリアルが途中ならシナリオで備わっているのでランダム再生しない
            if (Tutorial.TutorialData.GetTutorialFinished())
            {
                // チュートリアル完了ならランダム
                randomCharacterProfileId = UnityEngine.Random.Range(1, 31);
            }
            // Integer Random.Range excludes its upper bound, so ID 1 is used during the tutorial
            // and an ID from 1 to 30 afterward.
            PlayWaitAMoment(randomCharacterProfileId);
        }
    }
}
