/*
 * Drives the tutorial commentary: a text line, an expression of the announcer character loaded
 * from a prefab, and a guide finger laid over a target UI element. Callers set one comment key per
 * game state and call the matching Show method. Each Show method passes a non-empty key to
 * SetComment, which looks the key up in LocalizeTutorial and uses its text and expression id.
 * SetCommentaryGirl maps that id onto CommentaryGirlPathList and replaces any earlier instance.
 * OnDisable asks Unity to unload assets that are no longer referenced.
 */
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardSceneTutorialAdviser : MonoBehaviour
    {
        private const string CommentaryGirlPath = "AnimationPrefabs/Tutorial/Pre_Tutorial_Announcer_{0}";

        [SerializeField]
        private Text _commentText;
        [SerializeField]
        private GameObject _commentaryGirl;
        [SerializeField]
        private RectTransform _guideFinger;

        /// <summary>選択中以外のコメントキー</summary>
        public string DefaultCommentKey { get; set; }
        /// <summary>選択中の場合のコメントキー</summary>
        public string SelectingCommentKey { get; set; }
        /// <summary>実行しているときのコメントキー</summary>
        public string ExcutionCommentKey { get; set; }

        /// <summary>
        ///  TurnFinishStateのコメントとして表示させたい場合に使用
        /// </summary>
        public void ShowDefaultComment()
        {
            // A null or empty key leaves the current comment and character as they are.
            if (string.IsNullOrEmpty(DefaultCommentKey))
            {
                return;
            }
            SetComment(DefaultCommentKey);
        }

        /// <summary>
        /// SelectCardStateのコメントとして表示させたい場合に使用
        /// </summary>
        public void ShowSelectingComment()
        {
            if (string.IsNullOrEmpty(SelectingCommentKey))
            {
                return;
            }
            SetComment(SelectingCommentKey);
        }

        /// <summary>
        /// ExecuteCardStateのコメントとして表示させたい場合に使用
        /// </summary>
        public void ShowExcutionComment()
        {
            if (string.IsNullOrEmpty(ExcutionCommentKey))
            {
                return;
            }
            SetComment(ExcutionCommentKey);
        }

        public void SetComment(string key)
        {
            var data = NonMonoSingleton<LocalizeTutorial>.I.Get(key);
            _commentText.text = data.localizeString;
            SetCommentaryGirl(data.expressionId);
        }

        private void SetCommentaryGirl(int expressionIndex)
        {
            // Expression ids are 1-based: id 3 selects the third path in CommentaryGirlPathList,
            // while 0, negatives or ids above the list count hide the character.
            if (expressionIndex > 0 && expressionIndex <= CommentaryGirlPathList.Count)
            {
                // Old children are destroyed before the new prefab is added, so only one
                // expression is ever attached. The object is reactivated here after an earlier
                // hide.
                _commentaryGirl.SetActive(true);
                GameObjectUtil.DestroyChild(_commentaryGirl.transform);
                GameObject animation = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(CommentaryGirlPathList[expressionIndex - 1]);
                GameObjectUtil.Instantiate(animation, _commentaryGirl.transform);
            }
            else
            {
                _commentaryGirl.SetActive(false);
            }
        }

        public void SetGuideFinger(GameObject target)
        {
            // A null or destroyed target leaves the finger unchanged.
            if (!target)
            {
                return;
            }

            // Copies the target's world position and its sizeDelta so the finger lies over it.
            var targetRectTransform = target.GetComponent<RectTransform>();
            _guideFinger.position = targetRectTransform.position;
            _guideFinger.sizeDelta = targetRectTransform.sizeDelta;

            _guideFinger.gameObject.SetActive(true);
        }

        public void HideGuideFinger()
        {
            _guideFinger.gameObject.SetActive(false);
            // Puts the finger back to a 100 by 100 box at the anchored origin, so a later
            // SetGuideFinger starts from known values.
            _guideFinger.anchoredPosition = Vector2.zero;
            _guideFinger.sizeDelta = Vector2.one * 100;
        }

        private void OnDisable()
        {
            // MEMO Prefabで立ち絵を出しています。メモリ解放のため。
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Order matters: the position in this list is the expression id minus one.
        /// </summary>
        private static readonly List<string> CommentaryGirlPathList = new List<string>
        {                
            string.Format(CommentaryGirlPath, "Normal1"),
            string.Format(CommentaryGirlPath, "FrontNormal"),
            string.Format(CommentaryGirlPath, "Joy"),
            string.Format(CommentaryGirlPath, "great_joy"),
            string.Format(CommentaryGirlPath, "Surprise"),
            string.Format(CommentaryGirlPath, "Angry"),
            string.Format(CommentaryGirlPath, "Normal2")
        };
    }
}
