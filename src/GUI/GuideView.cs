/*
 * Shows one game guide page. InitContent looks up help data by link, sets the title and passes the
 * content to the base InitContent, and an unknown link leaves the view unchanged. ClearObjects
 * calls the base Destory.
 */
using UnityEngine;
using Minerel.Model.Master;
using UnityEngine.UI;
using DG.Tweening;

namespace Minerel.GUI
{
    /// <summary>
    /// ゲームガイドの表示
    /// </summary>
    public class GuideView : TMLBase
    {
        [SerializeField]
        Text titleText;

        /// <summary>
        /// 表示するコンテンツを事前にセットする
        /// </summary>
        /// <param name="link">Link.</param>
        public void InitContent(string link)
        {
            var data = GetHelpData(link);
            if(data == null) { return; }
            titleText.text = data.title;
            base.InitContent(data.content, true);
        }

        /// <summary>
        /// 遷移初期化用
        /// </summary>
        public void ClearObjects()
        {
            Destory();
        }
    }
}
