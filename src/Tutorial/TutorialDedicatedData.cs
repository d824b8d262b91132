/*
 * Loads fixed tutorial data from JSON text assets and turns it into an object of the type the
 * caller chooses. Get looks up the resource path for a Type. Load fetches the TextAsset through
 * ResourceManager and takes its bytes, Parse decodes them as UTF-8, and JsonFx's JsonReader builds
 * the object. A missing asset or null data is logged and gives null.
 */
using System.Collections.Generic;
using System.Text;
using Pathfinding.Serialization.JsonFx;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.Tutorial
{
    /// <summary>
    /// チュートリアル用専用の固定データクラス
    /// </summary>
    internal static class TutorialDedicatedData
    {
        /// <summary>
        /// Every member has an entry in jsonFilePaths. A new member needs one too, because Get
        /// indexes the dictionary directly and would throw KeyNotFoundException.
        /// </summary>
        public enum Type
        {
            PlayerUser = 0,
            PlayerCharactersA,
            PlayerOrderA,
            PlayerCharactersB,
            PlayerOrderB,
            PlayerOrderBComposed,

            // チュートリアル試合部A前のキーパーセレクトダイアログのデータ
            PreviousMatchConfirmation1st,

            // チュートリアル試合部AのプレイボールデータファイルのタイプID
            MatchPlayballA,

            // チュートリアル試合の回想データファイルのタイプID
            MatchCinderella,

            // チュートリアル試合部BのプレイボールデータファイルのタイプID
            MatchPlayballB,
        }
        
        /// <summary>
        /// JSONファイルパスの辞書
        /// </summary>
        private static Dictionary<Type, string> jsonFilePaths = new Dictionary<Type, string>
        {
            // プレイヤーデータ：ユーザー情報
            {Type.PlayerUser, "Tutorial/tutorialPlayerUser"},

            // プレイヤーデータ：部A前使用キャラ5名
            {Type.PlayerCharactersA, "Tutorial/tutorialPlayerCharactersA"},

            // プレイヤーデータ：部A前の布陣
            {Type.PlayerOrderA, "Tutorial/tutorialPlayerTeamA"},

            // チュートリアル試合部A前のキーパーセレクトダイアログのデータ
            {
                Type.PreviousMatchConfirmation1st,
                "Tutorial/tutorialPreviousMatchConfirmation1st"
            },

            // プレイヤーデータ：部B前使用キャラ12名
            {Type.PlayerCharactersB, "Tutorial/tutorialPlayerCharactersB"},

            // プレイヤーデータ：部B前の布陣
            {Type.PlayerOrderB, "Tutorial/tutorialPlayerTeamB"},
            
            // プレイヤーデータ：部B前の合成前の布陣
            {Type.PlayerOrderBComposed, "Tutorial/tutorialPlayerTeamBComposed"},

            // チュートリアル試合部AのプレイボールJSONファイルのパス
            {Type.MatchPlayballA, "Tutorial/tutorialPlayballA"},

            // チュートリアル試合の回想用JSONファイルのパス
            {Type.MatchCinderella, "Tutorial/tutorialMatchCinderella"},

            // チュートリアル試合BのプレイボールJSONファイルのパス
            {Type.MatchPlayballB, "Tutorial/tutorialPlayballB"}
        };

        /// <summary>
        /// 引数で受け取ったタイプのチュートリアルJSONデータを取得
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public static T Get<T>(Type type) where T : class
        {
            byte[] jsonData = Load(jsonFilePaths[type]);
            if (jsonData == null)
            {
                Debug.LogError("jsonData is null.");
                return default(T);
            }

            string jsonText = Parse(jsonData);
            if (jsonText == null)
            {
                Debug.LogError("jsonText is null.");
                return default(T);
            }

            // The as cast gives null, not an exception, when the deserialized object is not a T;
            // the class constraint on T is what allows both the cast and the null returns above.
            return JsonReader.Deserialize(jsonText, typeof(T)) as T;
        }

        private static byte[] Load(string jsonFilePath)
        {
            if (jsonFilePath == null)
            {
                Debug.LogError("jsonFilePath is null.");
                return null;
            }
            // A null asset is logged together with its path and turned into a null result.
            var textAsset = PersistentSingleton<ResourceManager>.I.LoadObject<TextAsset>(jsonFilePath, null);

            if (textAsset == null)
            {
                Debug.LogErrorFormat("textAsset is null. jsonFilePath File is not found. jsonFilePath: {0}", jsonFilePath);
                return null;
            }
            return textAsset.bytes;
        }

        private static string Parse(byte[] jsonData)
        {
            if (jsonData == null)
            {
                Debug.LogError("jsonData is null.");
                return null;
            }
            // The bytes are always decoded as UTF-8, whatever encoding the file was saved in.
            return Encoding.UTF8.GetString(jsonData);
        }
    }
}
