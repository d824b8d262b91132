/*
 * Persists tutorial state in PlayerPrefs: a finished flag, the current progress stage as an
 * integer, a "shown" flag for each tip keyed by tip name, and a marker for the Cinderella story
 * not yet being played. It also holds fixed lookups for the part B gacha characters and their
 * skills. All methods are static and read or write the store directly, so values survive restarts
 * and every caller sees the latest write. IsTutorialProgress combines the finished flag with the
 * stored stage. ClearTutorialFlags deletes the finished, progress and Cinderella keys and the tip
 * key of every defined tip type.
 */
using Minerel.Scene;
using UnityEngine;

namespace Minerel.Tutorial
{
    public class TutorialData
    {
        // チュートリアル終了フラグのキー
        private const string TutorialFinishedKey = "Tutorial.Finished";

        // チュートリアル進行状況のキー
        private const string TutorialProgressKey = "Tutorial.Progress";

        // ちょっとアドバイスのキー
        private const string TutorialTipsKey = "Tutorial.Tips.{0}";

        // チュートリアル回想未視聴フラグのキー
        private const string CinderellaStoryNotPlayKey = "Tutorial.CinderellaStory.NotPlay";

        /// <summary>
        /// Creating the key is what matters: its presence alone makes IsCinderellaStoryPlayed
        /// return false, and the stored 1 is never read.
        /// </summary>
        public static void Init()
        {
            // Tutorial_02スキップ時差し込む
            PlayerPrefs.SetInt(CinderellaStoryNotPlayKey, 1);
        }

        /// <summary>
        /// チュートリアルが終了したかどうかを返す
        /// </summary>
        /// <remarks>
        /// 旧Tutorial_14-1シーンのon_enable()から参照しているので初期化タイミング注意
        /// </remarks>
        public static bool GetTutorialFinished()
        {
            // A missing key reads as 0, so a player with no saved data counts as not finished;
            // only the exact value 1 counts as finished.
            return PlayerPrefs.GetInt(TutorialFinishedKey, 0) == 1;
        }

        /// <summary>
        /// チュートリアルの終了設定をするメソッド
        /// </summary>
        /// <param name="isFinished">終了フラグ trueで終了設定</param>
        public static void SetTutorialFinished(bool isFinished)
        {
            // Unlike the progress and tips setters, this does not call PlayerPrefs.Save, so the
            // value reaches disk at the next Save from anywhere or when Unity saves on quit.
            PlayerPrefs.SetInt(TutorialFinishedKey, isFinished ? 1 : 0);
        }

        /// <summary>
        /// 引数で受け取ったチュートリアル進行状況を返す
        /// </summary>
        /// <param name="progress">チュートリアル進行状況</param>
        /// <returns></returns>
        public static bool IsTutorialProgress(TutorialProgress progress)
        {
            // Always false once the tutorial is marked finished, whatever stage is stored. With no
            // saved data the stage reads as 0, so only a stage whose enum value is 0 would match.
            return !GetTutorialFinished() && GetTurorialProgress() == (int)progress;
        }
        
        /// <summary>
        /// 回想を視聴済みかどうか返す
        /// </summary>
        /// <returns></returns>
        public static bool IsCinderellaStoryPlayed()
        {
            // True whenever the key is absent, which includes a store where Init has never run and
            // the state after ClearTutorialFlags.
            return !PlayerPrefs.HasKey(CinderellaStoryNotPlayKey);
        }

        /// <summary>
        /// 回想を視聴済み状態にする
        /// </summary>
        public static void SetCinderellaStoryPlayed()
        {
            PlayerPrefs.DeleteKey(CinderellaStoryNotPlayKey);
        }

        /// <summary>
        /// チュートリアルの進状況を返す
        /// </summary>
        /// <remarks>
        /// TutorialFinishDialogView.csのDecide()で参照
        /// </remarks>
        private static int GetTurorialProgress()
        {
            // Returns 0 when nothing has been stored.
            return PlayerPrefs.GetInt(TutorialProgressKey, 0);
        }

        public static TutorialProgress GetTurorialProgressEnum()
        {
            // The cast does not check the value, so a stored integer with no matching member comes
            // back as an unnamed enum value instead of failing.
            return TutorialProgressUtil.ToEnum(GetTurorialProgress());
        }

        /// <summary>
        /// チュートリアルの進行状況を設定する
        /// </summary>
        /// <param name="progress">チュートリアルの進行状況</param>
        public static void SetTurorialProgress(TutorialProgress progress)
        {
            SetTurorialProgress((int)progress);
        }
        public static void SetTurorialProgress(int progress)
        {
            // Saved right away rather than left for a later write.
            PlayerPrefs.SetInt(TutorialProgressKey, progress);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// アドバイスが表示されているかどうか
        /// </summary>
        /// <param name="tipsType">アドバイスの種類</param>
        /// <returns></returns>
        public static bool GetTipsDisplayed(TutorialTipsType tipsType)
        {
            // string.Format writes the enum by member name, so for a tip type named X the key is
            // "Tutorial.Tips.X". Renaming a member leaves its old flag under a key nothing reads.
            // A missing key reads as not displayed.
            return PlayerPrefs.GetInt(string.Format(TutorialTipsKey, tipsType), 0) == 1;
        }

        /// <summary>
        /// アドバイスの表示されているか、されていないかを設定する
        /// </summary>
        /// <param name="tipsType">アドバイスの種類</param>
        /// <param name="isDisplayed">表示の設定　trueで表示に設定</param>
        public static void SetTipsDisplayed(TutorialTipsType tipsType, bool isDisplayed)
        {
            PlayerPrefs.SetInt(string.Format(TutorialTipsKey, tipsType), isDisplayed ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// アドバイスの表示されているか、されていないかを設定する
        /// </summary>
        /// <param name="tipsTypes">アドバイスの種類(複数)</param>
        /// <param name="isDisplayed">表示の設定　trueで表示に設定</param>
        public static void SetTipsDisplayed(System.Collections.Generic.IEnumerable<TutorialTipsType> tipsTypes, bool isDisplayed)
        {
            // Every flag is written before a single Save; an empty sequence still calls Save once.
            foreach (var tipsType in tipsTypes)
            {
                PlayerPrefs.SetInt(string.Format(TutorialTipsKey, tipsType), isDisplayed ? 1 : 0);
            }
            PlayerPrefs.Save();
        }
        
        /// <summary>
        /// チュートリアル用のデータをCleanする
        /// </summary>
        public static void ClearTutorialFlags()
        {
            PlayerPrefs.DeleteKey(TutorialFinishedKey);
            PlayerPrefs.DeleteKey(TutorialProgressKey);
            // Removing the marker makes IsCinderellaStoryPlayed return true until Init runs again.
            PlayerPrefs.DeleteKey(CinderellaStoryNotPlayKey);

            // Enum.GetValues yields boxed enum values, which string.Format also writes by name, so
            // these keys match the ones the tip setters write.
            foreach (var value in System.Enum.GetValues(typeof(TutorialTipsType)))
            {
                PlayerPrefs.DeleteKey(string.Format(TutorialTipsKey, value));
            }

            PlayerPrefs.Save();
        }

        /// <summary>
        /// チュートリアル用で請求対象のガチャキャラか
        /// </summary>
        /// <param name="characterId"></param>
        /// <returns></returns>
        public static bool IsTargetActiveSkillCharacterPartB(int characterId)
        {
            // Matches only the three IDs in PartBGachaCharacter; any other ID returns false.
            switch (characterId)
            {
                case (int)PartBGachaCharacter.Nozaki:
                case (int)PartBGachaCharacter.Iwaki:
                case (int)PartBGachaCharacter.Shinonome:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 飛び級編成で設定するアクティブスキル
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public static bool IsActiveSkillPartB(int characterId, int skillId)
        {

            // True only for the listed character and skill pairs. Skill 6100290 is accepted for
            // both Nozaki and Iwaki, and any character outside the enum returns false.
            switch (characterId)
            {
                case (int)PartBGachaCharacter.Nozaki:
                    if (skillId == 5000171 // リベロディフェンダー
                        || skillId == 5100051 // そして5人目のエース
                        || skillId == 6100290 // メガトンショット
                        || skillId == 6100380 // ランナーいただきー
                    )
                    {
                        return true;
                    }
                    break;
                case (int)PartBGachaCharacter.Iwaki:
                    if (skillId == 6100290 // メガトンショット
                    )
                    {
                        return true;
                    }
                    break;
                case (int)PartBGachaCharacter.Shinonome:
                    if (skillId == 5000401 // キャプテン牽引（サーフ）
                    || skillId == 6100060 // アクセルターン
                    || skillId == 6100420 // 真モヒカンフェイント
                    )
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// 飛び級編成で請求の対象となるガチャキャラ
        /// </summary>
        private enum PartBGachaCharacter
        {
            /// <summary>
            /// 野崎アツシ
            /// </summary>
            Nozaki = 1020032,
            
            /// <summary>
            /// 岩城京介
            /// </summary>
            Iwaki = 1120032,

            /// <summary>
            /// 東間忍
            /// </summary>
            Shinonome = 1190062,

        }
    }
}
