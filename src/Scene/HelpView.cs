/*
 * Drives the help screen's three modes: a fixed help menu, generated menus of categories or
 * articles, and a single article page. Clicks on generated buttons push the id of the menu they
 * came from onto backButtonTransitionDestination. Back pops that id to rebuild the earlier menu,
 * so the stack follows the navigation path. SetViewMode stores the mode and raises OnTitleChange.
 * CreateMenuButon and InitContent read the master help tables and replace the previous children
 * with new ones. The fixed buttons open web dialogs, the contact page, a URL, a dialog or another
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class HelpView : TMLBase
    {
        public enum ViewMode
        {
            Help,
            HowToPlay,
            HowToPlayContent
        }

        /// <summary>
        /// Raised with a title key every time SetViewMode runs.
        /// </summary>
        public event System.Action<string> OnTitleChange;

        /// <summary>
        /// Id 0 is the top level, whose buttons are help categories rather than articles.
        /// </summary>
        private const int FirstCategoryId = 0;
        /// <summary>
        /// Grid layout: two columns 420 wide with a 56 gap and rows 90 tall, starting at (-234,
        /// -50) in the content's local space.
        /// </summary>
        private const int ButtonBaseX = -234;
        private const int ButtonBaseY = -50;
        private const int ButtonHeight = 90;
        private const int ButtonWidth = 420;
        private const int ButtonMarginSide = 56;
        private const int ScrollContentWidth = 1000;
        private const int ScrollContentMarginBottom = 100;
        private const int ContentBodyMarginBottom = 60;
        
        #region → Inspector設定項目

        [SerializeField] 
        private GameObject helpScrollView;

        [SerializeField] 
        private GameObject howToPlayScrollView;

        [SerializeField] 
        private GameObject howToPlayViewObject;

        [SerializeField] 
        private ScrollRect howToPlayViewScrollRect;

        [SerializeField] 
        private Button buttonPlay;

        [SerializeField] 
        private Button buttonContact;

        [SerializeField] 
        private Button buttonTerms;

        [SerializeField] 
        private Button buttonPrivacyPolicy;

        [SerializeField] 
        private Button buttonLicense;

        [SerializeField] 
        private Button buttonTwitter;

        [SerializeField] 
        private Button buttonBirth;

        [SerializeField] 
        private Button buttonModelChange;

        [SerializeField] 
        private GameObject buttonBase;
        
        [SerializeField] 
        private RectTransform scrollContentSize;
        
        [SerializeField] 
        private RectTransform scrollContentSizeHowToPlay;

        #region → なんのよみ？ページ レイアウト

        [SerializeField]
        private GameObject howToHelpContent;
        
        [SerializeField]
        private GameObject howToHelpTitle;
        
        [SerializeField]
        private GameObject howToHelpImage;
        
        [SerializeField]
        private GameObject howToHelpBody;

        #endregion

        #endregion

        /// <summary>
        /// Starts as Help, the enum's default, until SetViewMode changes it.
        /// </summary>
        private ViewMode viewMode;
        /// <summary>
        /// 戻るボタンで遷移するカテゴリIDのスタック
        /// </summary>
        public Stack<int> backButtonTransitionDestination = new Stack<int>();
        /// <summary>
        /// When set, Back from the generated menu with an empty stack also requests the previous
        /// scene.
        /// </summary>
        public bool isBackNonHelpScene;

        public ViewMode CurrentViewMode => viewMode;

        #region → イベント

        private void Start()
        {
            // The play button opens the top category menu.
            buttonPlay.OnOneClick(() =>
            {
                SetHowToPlay(FirstCategoryId);
            });

            buttonContact.OnOneClick(() =>
            {
                OpenContact();
            });

            buttonTerms.OnOneClick(() =>
            {
                // Legal pages open in a web view dialog with a localized title and the HTML file
                // to load.
                HelpWebViewLoad(NonMonoSingleton<Localize>.I.Get("TermsOfService"), "terms_of_service.html");
            });

            buttonPrivacyPolicy.OnOneClick(() =>
            {
                HelpWebViewLoad(NonMonoSingleton<Localize>.I.Get("PrivacyPolicy"), "privacy_policy.html");
            });

            buttonLicense.OnOneClick(() =>
            {
                HelpWebViewLoad(NonMonoSingleton<Localize>.I.Get("License"), "license.html");
            });

            buttonTwitter.OnOneClick(() =>
            {
                Application.OpenURL("https://twitter.com/example_official");
            });

            buttonBirth.OnOneClick(() =>
            {
                DialogBase<AgeLimitationWarningDialog>.Open();
            });

            buttonModelChange.OnOneClick(() =>
            {
                ModelChangeIssueScene.ChangeScene(SceneOption.None);
            });
        }

        public void Back()
        {
            // Back steps out one level from the current mode, and the stack decides which menu is
            // rebuilt.
            switch (CurrentViewMode)
            {
                case ViewMode.Help:
                    PersistentSingleton<SceneManager>.I.ChangePrevious();
                    break;
                case ViewMode.HowToPlay:
                    //OnDammyHelpMenuButtonClickの際にスタックに積まれる
                    if (backButtonTransitionDestination.Count == 0)
                    {
                        // The view still switches to the fixed help menu after ChangePrevious is
                        // requested.
                        if (isBackNonHelpScene)
                        {
                            PersistentSingleton<SceneManager>.I.ChangePrevious();
                        }

                        SetViewMode(ViewMode.Help);
                        helpScrollView.SetActive(true);
                        howToPlayScrollView.SetActive(false);
                    }
                    else if (backButtonTransitionDestination.Count >= 1)
                    {
                        // Rebuilds the menu this one was opened from, e.g. the top category list
                        // after leaving a category menu.
                        var back = backButtonTransitionDestination.Pop();
                        CreateMenuButon(back);
                    }

                    break;
                case ViewMode.HowToPlayContent:
                    // From an article, Back hides the page and rebuilds the menu it came from;
                    // with an empty stack nothing happens.
                    if (backButtonTransitionDestination.Count >= 1)
                    {
                        SetViewMode(ViewMode.HowToPlay);
                        howToPlayViewObject.SetActive(false);
                        howToPlayScrollView.SetActive(true);
                        var back = backButtonTransitionDestination.Pop();

                        CreateMenuButon(back);
                    }

                    break;
            }
        }

        #endregion

        #region → メソッド

        /// <summary>
        /// Shows the generated menu panel and builds the buttons for a category, or for the top
        /// level when given 0.
        /// </summary>
        public void SetHowToPlay(int categoryId)
        {
            helpScrollView.SetActive(false);
            howToPlayScrollView.SetActive(true);
            howToPlayViewObject.SetActive(false);

            SetViewMode(ViewMode.HowToPlay);
            CreateMenuButon(categoryId);
        }

        public void SetViewMode(ViewMode nextMode)
        {
            viewMode = nextMode;
            switch (viewMode)
            {
                case ViewMode.Help:
                    OnTitleChange?.Invoke("Help");
                    break;
                case ViewMode.HowToPlay:
                case ViewMode.HowToPlayContent:
                    OnTitleChange?.Invoke("HowToPlay");
                    break;
            }
        }
        

        private void HelpWebViewLoad(string title, string path)
        {
            // The dialog gets the title and the page file as a string dictionary under the keys
            // title and path.
            var argument = new Dictionary<string, string>
            {
                { "title", title },
                { "path", path }
            };

            DialogBase<HelpWebViewDialog, Dictionary<string, string>>.Open(argument);
        }

        /// <summary>
        /// Swaps the menu panel for the article panel and enters article mode.
        /// </summary>
        private void HowToPlayViewLoad()
        {
            howToPlayScrollView.SetActive(false);
            howToPlayViewObject.SetActive(true);
            SetViewMode(ViewMode.HowToPlayContent);
        }

        private void DeleteMenu()
        {
            // Destroy takes effect at the end of the frame, so old buttons still exist while new
            // ones are added in the same frame.
            foreach (Transform child in scrollContentSize.transform)
            {
                Destroy(child.gameObject);
            }
        }

        private void CreateMenuButon(int categoryId)
        {
            //Key：ボタンにはめるID
            //Value：ボタンに表示する内容
            Dictionary<int, string> menuDictionary = new Dictionary<int, string>();

            // The top level lists categories by their order; any other id lists that category's
            // articles by order. Duplicate ids make Dictionary.Add throw.
            if (categoryId == FirstCategoryId)
            {
                var categories = 
                    Manager.Master.HelpCategory
                        .OrderBy(a => a.order)
                        .ToList();
                
                foreach (var category in categories)
                {
                    menuDictionary.Add(category.id, category.title);
                }

            }
            else
            {
                var helps = Manager.Master.Help
                    .Where(a => a.categoryId == categoryId)
                    .OrderBy(a => a.order)
                    .ToList();
                
                foreach (var help in helps)
                {
                    menuDictionary.Add(help.id, help.title);
                }
            }

            // With one entry or none, the category's first article is opened directly. When the
            // category has no articles, the null check below falls through to the empty menu.
            if (menuDictionary.Count <= 1)
            {
                // Example: a top level with a single category 3 searches category 3, so its first
                // article opens without any menu. A category with one article searches itself.
                var searchCategoryId = (categoryId == FirstCategoryId && menuDictionary.Count == 1)
                    ? menuDictionary.Keys.First()
                    : categoryId;
                var firstHelp = Manager.Master.Help
                    .Where(a => a.categoryId == searchCategoryId)
                    .FirstOrDefault();

                if (firstHelp != null)
                {
                    InitContent(firstHelp.id);
                    return;
                }
            }

            // Reached with two or more entries, or when no article exists to open directly.
            DeleteMenu();

            var buttonBasePos = new Vector2(0f, 0f);
            int count = 0;
            foreach (var helpMenu in menuDictionary)
            {
                //obj:生成基盤
                var buttonObject = GameObjectUtil.Instantiate(buttonBase, scrollContentSize);
                buttonObject.transform.GetComponentInChildren<Text>().text = helpMenu.Value;

                //Scale設定
                buttonObject.transform.localScale = Vector3.one;

                //Position X, Y
                {
                    // Example: count 0 sits at (-234, -50), count 1 at (242, -50), count 2 at
                    // (-234, -140); the grid fills left then right, then moves down a row.
                    buttonBasePos.Set(
                        ButtonBaseX + ((count % 2) * (ButtonWidth + ButtonMarginSide)),
                        ButtonBaseY + ((count / 2) * -ButtonHeight)
                    );
                }

                buttonObject.transform.localPosition = buttonBasePos;

                var buttonSetting = buttonObject.GetComponent<HelpMenuButton>();
                buttonSetting.buttonMenuId = helpMenu.Key;
                buttonSetting.backMenuId = categoryId; // HelpCategory.id

                buttonObject.GetComponent<Button>().OnOneClick(() =>
                {
                    //押されたボタンに記憶されている情報をHelpMenuButtonで取得
                    var buttonCategoryId = buttonObject.GetComponent<HelpMenuButton>();
                    // Pushes the menu being left so Back can rebuild it.
                    backButtonTransitionDestination.Push(buttonCategoryId.backMenuId);

                    // Only a top-level menu with two or more categories opens a category menu;
                    // every other button opens its article. The closure keeps this call's
                    // categoryId and dictionary.
                    if (categoryId == 0 && menuDictionary.Count >= 2)
                    {
                        CreateMenuButon(buttonCategoryId.buttonMenuId);
                    }
                    else
                    {
                        InitContent(buttonCategoryId.buttonMenuId);
                    }
                });

                count++;
            }

            // Height covers the filled rows: 5 buttons give ceil(2.5) = 3 rows, 270 high.
            scrollContentSize.sizeDelta = new Vector2(ScrollContentWidth, Mathf.CeilToInt(count / 2f) * ButtonHeight);
        }

        /// <summary>
        /// Enters menu mode and pushes a back destination without building buttons; callers then
        /// open a menu or article on top of it.
        /// </summary>
        public void OnDammyHelpMenuButtonClick(int categoryId)
        {
            helpScrollView.SetActive(false);
            howToPlayScrollView.SetActive(true);
            howToPlayViewObject.SetActive(false);
            SetViewMode(ViewMode.HowToPlay);
            
            backButtonTransitionDestination.Push(categoryId);
        }

        /// <summary>
        /// Clears the menu grid and any previous article, then builds the page for this article id;
        /// First throws if no article has it.
        /// </summary>
        public void InitContent(int helpId)
        {
            SetViewMode(ViewMode.HowToPlayContent);
            DeleteMenu();
            foreach (Transform child in scrollContentSizeHowToPlay.transform)
            {
                Destroy(child.gameObject);
            }

            var currentHelp = Manager.Master.Help.First(a => a.id == helpId);

            {
                var title = GameObjectUtil.Instantiate(howToHelpTitle, howToHelpContent.transform);
                title.GetComponentInChildren<Text>().text = currentHelp.title;

                base.InitContent(currentHelp.content, true);

                // A value of 1 is the top of a ScrollRect, so each article opens scrolled to its
                // start.
                howToPlayViewScrollRect.verticalNormalizedPosition = 1f;
                HowToPlayViewLoad();
            }
        }

        private void OpenContact()
        {
            // The platform, device name, OS version, app version and player id are passed to
            // GameDefine to build the contact URL, which is opened with Application.OpenURL.
            var platform = UnityNativeDeviceInfo.DeviceInfo.Instance.Platform();
            var playerId = Manager.Player.User.Get.user.id;
            var deviceName = UnityNativeDeviceInfo.DeviceInfo.Instance.DeviceName();
            var osVersion = UnityNativeDeviceInfo.DeviceInfo.Instance.OSVersion();
            var appVersion = UnityNativeDeviceInfo.DeviceInfo.Instance.AppVersionCode();

            Application.OpenURL(GameDefine.GetContactUrl(platform, playerId, deviceName, osVersion, appVersion));
        }

        #endregion
    }
}
