/*
 * Turns a slash-separated path string into a scene change. The first segment picks the destination
 * scene, and a second segment, where one is read, is parsed as a numeric id. ChangeSceneByPath
 * builds the intent through GetIntentByPath and hands it to the SceneManager singleton only when
 * one was produced. Null comes back for an empty path, and for "success" when the player check
 * fails; in that case an error sound and dialog are shown instead. Unrecognised first segments
 * fall back to MyPageScene.
 */
using System;
using Minerel;
using Minerel.GUI;
using Minerel.Scene;
using Minerel.Manager;

namespace Minerel
{
    public static class SceneUtility
    {

        /// <summary>
        /// pathからシーン遷移を行う
        /// </summary>
        /// <param name="viewPath">View path.</param>
        public static void ChangeSceneByPath(string viewPath)
        {
            // A null intent means no transition happens, so the current scene stays as it is.
            var intent = GetIntentByPath(viewPath);
            if (intent == null)
            {
                return;
            }
            PersistentSingleton<SceneManager>.I.ChangeScene(intent);
        }

		private static Intent GetIntentByPath(string viewPath)
		{

            if (string.IsNullOrEmpty(viewPath))
			{
                return null;
			}

            string[] separated = viewPath.Split ('/');

            if (separated == null || separated.Length == 0)
			{
				return null;
			}

            // For "gacha/12", first is "gacha" and separated[1] is "12". Any segments after the
            // second are ignored.
            string first = separated [0];

            switch (first) 
			{
			case "mypage":				//マイページ
				{
                    return MyPageScene.CreateIntent (null, SceneOption.ForceClearHistory);
				}
			case "gacha":				//ガチャ
				{
					int? gachaId = null;

					// "gacha" alone or "gacha/abc" leave gachaId null, because ParseToInt returns
					// null when parsing fails.
					if (separated.Length >= 2) {
						gachaId = ParseToInt (separated [1]);
					}

					var argument = new GachaTopScene.Argument ();
					argument.gachaId = gachaId;
                    return GachaTopScene.CreateIntent (argument, SceneOption.ForceClearHistory);
				}
			case "gift":				//プレゼント	
				{
                    return GiftScene.CreateIntent (SceneOption.ForceClearHistory);
				}
			case "shop":				//ショップ
				{
                    return ShopScene.CreateIntent (SceneOption.ForceClearHistory);
				}
			case "levelup":				//合成（育成）
				{
                    var argument = new CharacterListScene.Argument ();
                    argument.mode = CharacterListScene.ViewMode.Levelup;
                    return CharacterListScene.CreateIntent (argument, SceneOption.ForceClearHistory);
				}
			case "awakening":			//限界突破
				{
                    var argument = new CharacterListScene.Argument ();
                    argument.mode = CharacterListScene.ViewMode.AwakeningCharacterSelect;
                    return CharacterListScene.CreateIntent (argument, SceneOption.ForceClearHistory);
				}
			case "story":				//ストーリー
				{
                    return StoryListTopScene.CreateIntent (SceneOption.ForceClearHistory);
				}
            case "success":				//出撃準備画面
                {
                    // The check runs before the event id is parsed. A failure returns null, so
                    // ChangeSceneByPath skips the transition and only the dialog appears.
                    if (!Player.User.Get.user.CanPlayCinderellaStory())
                    {
                        PersistentSingleton<AudioManager> .I.PlaySe(SE.Error);

                        DialogUtil.showOkDialog(
                            NonMonoSingleton<Localize>.I.Get("SuccessLockDialogTitle"),
                            NonMonoSingleton<Localize>.I.Get("SuccessLockDialogDescription"),
                            null
                        );

                        return null;
                    }

                    int? eventId = null;

                    if (separated.Length >= 2)
                    {
                        eventId = ParseToInt(separated[1]);
                    }

                    return SuccessPreparationScene.CreateIntent(eventId, SceneOption.ForceClearHistory);
                }
            case "match":				//試合
				{
                    var argument = new MatchTopScene.Argument ();
                    // A null backEventId marks the plain match entry, unlike "matchevent", which
                    // always sets a value or an unparsed null.
                    argument.backEventId = null;
                    return MatchTopScene.CreateIntent (argument, SceneOption.ForceClearHistory);
				}
            case "matchevent":			//イベント
                {
                    // With no second segment, eventId stays uint.MaxValue. "matchevent/7" gives 7,
                    // while "matchevent/x" gives null because ParseToUint fails.
                    uint? eventId = uint.MaxValue;
                    if (separated.Length >= 2)
                    {
                        eventId = ParseToUint(separated[1]);
                    }
                    var argument = new MatchTopScene.Argument ();
                    // MatchTopSceneでイベントIDから跳ばするために専用判別IDを使う
                    argument.backEventId = eventId;
                    return MatchTopScene.CreateIntent (argument, SceneOption.ForceClearHistory);
				}

			}

            // Unlike every named case, this fallback uses SceneOption.None instead of
            // ForceClearHistory.
            return MyPageScene.CreateIntent (null, SceneOption.None);

		}

        /// <summary>
        /// String 型の文字列を整数型にパースする
        /// </summary>
        /// <param name="paramString">Parameter string.</param>
        private static uint? ParseToUint(string paramString)
        {
            uint result = 0;
            // TryParse rejects negatives and values above uint.MaxValue, so "-1" yields null
            // rather than a wrapped number.
            if (uint.TryParse(paramString, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// String 型の文字列を整数型にパースする
        /// </summary>
        /// <param name="paramString">Parameter string.</param>
        private static int? ParseToInt(string paramString)
		{
			int result = 0;
			// Values outside the int range, such as "3000000000", fail to parse and yield null.
			if (int.TryParse (paramString, out result))
			{
				return result;
			}

			return null;
		}

    }
}
