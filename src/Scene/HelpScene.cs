/*
 * Opens the help screen at the place a link points to and sends back-key presses to the help view.
 * SceneStart reads article, category and order ids from the link. It pushes entries onto the
 * view's back stack, then opens either an article or a category menu. Title changes raised by the
 * view are copied to the header.
 */
using Minerel.GUI;

namespace Minerel.Scene
{
    [SceneManifest("Help", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class HelpScene : SceneBase<HelpScene, HelpScene.Argument>
    {
        public class Argument
        {
            public string link;
            public bool isBackNonHelpScene;
        }


        [UnityEngine.SerializeField]
        private HelpView helpView;
        
        [UnityEngine.SerializeField]
        private CommonHeader commonHeader;

        private HelpScene.Argument argument;

        private void Awake()
        {
            // Each title key the view raises goes to the shared header, so the header matches the
            // view's current mode.
            helpView.OnTitleChange += (titleKey) =>
            {
                commonHeader.SetTitle(titleKey);
            };
        }

        /// <summary>
        /// Helpシーン入場処理
        /// </summary>
        /// <param name="arg">引数</param>
        public override void SceneStart(HelpScene.Argument arg)
        {
            argument = arg;
            helpView.isBackNonHelpScene = argument.isBackNonHelpScene;
            
            // ヘルプページ表示をする場合
            int[] helpIds = TMLBase.GetHelpIds(argument.link);
            // The ids are read by position: article, category, order.
            var helpId = helpIds[0];
            var categoryId = helpIds[1];
            var orderId = helpIds[2];

            // A non-negative order id opens an article, otherwise a non-negative category id opens
            // a menu; with neither, nothing is opened.
            if (orderId >= 0)
            {
                // Pushing 0 first lets Back climb from the category menu to the top menu. It is
                // skipped when returning to a non-help scene, so an extra Back leaves instead.
                if (!argument.isBackNonHelpScene)
                {
                    helpView.OnDammyHelpMenuButtonClick(0);
                }

                helpView.OnDammyHelpMenuButtonClick(categoryId);
                helpView.InitContent(helpId);
            }
            else if (categoryId>= 0)
            {
                if (!argument.isBackNonHelpScene)
                {
                    helpView.OnDammyHelpMenuButtonClick(0);
                }

                helpView.SetHowToPlay(categoryId);
            }
        }

        /// <summary>
        /// バックキーの実装
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
            helpView.Back();
        }
    }
}
