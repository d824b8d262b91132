using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    [SceneManifest("GachaTop", ClearHistory = true)]
    public class GachaTopScene : SceneBase<GachaTopScene, GachaTopScene.Argument>
    {
        public class Argument
        {
            public int? gachaId;
        }

        private Argument argument;
        [SerializeField]
        private SwipePageViewController gachaListController;
        [SerializeField]
        private Paginator paginator;
        [SerializeField]
        private GameObject gachaListItemPrefab;
        [SerializeField]
        private Button showCommercialActButton;
        [SerializeField]
        private Button pickupButton;
        [SerializeField]
        private Button characterListButton;
        [SerializeField]
        private Button leftArrow;
        [SerializeField]
        private Button rightArrow;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private GachaPickupView gachaPickupView;
        private int prevPage = -1;
        private bool isPlayScenario = false;
        private Gacha currentGacha;
        private Gacha CurrentGacha { get { return currentGacha; } set { currentGacha = value; } }
        private List<GachaListItem> nodes = new List<GachaListItem>();

        [SerializeField]
        private GameObject bg;
        [SerializeField]
        private CommonHeader commonHeader;

        void Awake()
        {
            gachaListController.onBeginDrag = () =>
            {
                canvasGroup.alpha = 0;
            };
            gachaListController.onAnimationEnd = () =>
            {
                canvasGroup.alpha = 1;
            };
        }

        public override void SceneBackKeyDelegate()
        {
            if (gachaPickupView.gameObject.activeSelf)
            {
                // pickup gacha側で開いているhelpを閉じる
                gachaPickupView.gameObject.SetActive(false);
                gachaPickupView.onClose();
                return;
            }
            if (!isPlayScenario)
            {
                base.SceneBackKeyDelegate();
            }
        }

        private void SetPickUpBg(bool pickupViewVisible)
        {
            commonHeader.gameObject.SetActive(!pickupViewVisible);
            canvasGroup.gameObject.SetActive(!pickupViewVisible);
        }

        public override void SceneStart(Argument arg)
        {
            argument = arg;

            var taskInfo = new NetworkManager.TaskListInfo(new List<ApiTask>()
            {
                new UserTask(),
                new CharactersTask(),
                new ItemsTask(),
                new GachasTask()
            });
            taskInfo.CheckAssetUpdate = true;
            taskInfo.OnSuccess += () =>
            {
                ShowGachaContents(Player.Gacha.Get.gachas);
            };
            NetworkManager.I.Connect(taskInfo);

            gachaPickupView.onClose = () =>
            {
                SetPickUpBg(false);
                commonHeader.CommonBackButton.PlayOnce();
            };
            gachaPickupView.onUpdated = () =>
            {
                SetPickUpBg(true);
            };

            gachaListController.onChangePage = (page) =>
            {
                SetCurrentGacha(page);
            };

            pickupButton.OnOneClick(() =>
            {
                if(CurrentGacha == null)
                {
                   return; 
                }
                gachaPickupView.Open(CurrentGacha.id);
            });
            characterListButton.OnOneClick(() =>
            {
                if(CurrentGacha == null)
                {
                   return; 
                }
                GachaLineupDialog.Open(CurrentGacha);
            });

            showCommercialActButton.OnOneClick(() =>
            {
                var path = string.Empty;
                #if UNITY_EDITOR || DEVELOPMENT_BUILD
                path = "commercial_act_development.html";
                #elif UNITY_ANDROID
                path = "commercial_act_android.html";
                #elif UNITY_IOS
                path = "commercial_act_ios.html";
                #endif
                var dialogArg = new Dictionary<string, string>
                {
                    { "title", Localize.I.Get("CommercialActTitle") },
                    { "path" , path },
                };
                DialogBase<HelpWebViewDialog, Dictionary<string, string>>.Open(dialogArg);
            });

            // 左矢印を押したら戻る
            leftArrow.OnOneClick(() =>
            {
                gachaListController.Page -= 1;
            });
            //　右矢印を押したら進む
            rightArrow.OnOneClick(() =>
            {
                gachaListController.Page += 1;
            });

        }

        public static void OnClickGachaButton(Gacha gacha, GachaVariation gachaVariation, System.Action errorCallback = null)
        {
            // 排出数を足した結果が上限を超えるかチェックする
            if (!CheckCapacity(gachaVariation))
            {
                DialogBase<CharacterCapacityWarningDialog>.Open();
                return;
            }

            // ガチャが消費チケット使用パターンの場合はメニューで選択されたガチャバリエーションがチケットガチャになってるので、所持している消費チケットのガチャバリエーションを選択させる
            if (gacha.category == Gacha.GachaCategory.Ticket)
            {
                var data = new SelectGachaTicketDialog.SelectGachaTicketDialogData();
                data.gacha = gacha;
                data.onSubmit = (selectGachaVariation) =>
                {
                    ShowConfirmDialog(gacha, selectGachaVariation, errorCallback);
                };
                TempDataManager.DialogData.data = data;
                DialogBase<SelectGachaTicketDialog>.Open();
            }
            else
            {
                ShowConfirmDialog(gacha, gachaVariation, errorCallback);
            }
        }

        static readonly List<int> HandlingErrorCodes = new List<int> { 120000, 120001 };

        /// <summary>
        /// 所持 + 獲得カード数 <= 所持カード上限 かチェックする
        /// </summary>
        private static bool CheckCapacity(GachaVariation gachaVariation)
        {
            int currentCount = Player.Character.Characters.Count;
            int afterCount = currentCount + gachaVariation.packCount;
            return afterCount <= SharedConstants.I.user.characterCapacity.max;
        }

        private static void ShowConfirmDialog(Gacha gacha, GachaVariation gachaVariation, System.Action errorCallback)
        {
            var data = new GachaConfirmDialog.GachaConfimDialogData();
            data.gacha = gacha;
            data.gachaVariation = gachaVariation;
            data.onSubmit = () =>
            {
                ExecuteGacha(gacha, gachaVariation, errorCallback);
                DialogManager.CloseAll();
            };
            TempDataManager.DialogData.data = data;
            DialogBase<GachaConfirmDialog>.Open();
        }

        private static void ExecuteGacha(Gacha gacha, GachaVariation gachaVariation, System.Action errorCallback)
        {
            var refreshTask = new GachasTask();
            var bonusTask = new GachasVariationsTask(gacha.id.ToString())
            {
                Param = { gachaVariation = gachaVariation }
            };
            var taskInfo = new NetworkManager.TaskListInfo(new List<ApiTask>()
            {
                bonusTask,
                refreshTask,
            });
            taskInfo.OnSuccess += delegate
                {
                    // 再描画用に最新のガチャ情報を再取得する
                    gacha = Player.Gacha.Get.gachas.Find(a => a.id == gacha.id);
                    gachaVariation = gacha.variations.Find(a => a.id == gachaVariation.id);
                    var arg = new GachaResultScene.Argument();
                    arg.characters = bonusTask.Characters;
                    arg.gacha = gacha;
                    arg.gachaVariation = gachaVariation;
                    GotoResultScene(arg);
                };
            taskInfo.OnError += delegate (NetworkManager.ErrorResponse response)
            {
                if (HandlingErrorCodes.Contains(response.error.code))
                {
                    DialogUtil.showOkDialog(Localize.I.Get("Error"), response.errorMessage, () =>
                    {
                        errorCallback?.Invoke();
                    });
                }
                else
                {
                    NetworkManager.ShowApiErrorDialog(response);
                }
            };
            NetworkManager.I.Connect(taskInfo);
        }

        public static void GotoResultScene(GachaResultScene.Argument arg)
        {
            var characterIds = arg.characters.Select(a => a.CharacterMaster.id).ToList();

            if (characterIds != null && characterIds.Any())
            {
                AssetBundleManager.DownloadCharacterAssetsByCharacterIds(characterIds, () =>
                {
                    Debug.Log("[GachaTopView] Download card assets : " + characterIds.DebugDump());
                    SceneBase<GachaResultScene, GachaResultScene.Argument>.ChangeScene(arg, SceneOption.None);
                }, loadingScreenType: LoadingScreen.ScreenType.Transparent);
            }
            else
            {
                SceneBase<GachaResultScene, GachaResultScene.Argument>.ChangeScene(arg, SceneOption.None);
            }
        }

        private void ShowGachaContents(List<Gacha> gachas)
        {
            if (!gachas.Any())
            {
                return;
            }

            // 抽選回数が使い終わっているガチャを取除く
            for (var i = gachas.Count - 1; i >= 0; i--)
            {
                var drawLimits =
                    gachas[i].variations.Select(a => a.drawLimits).ToList();
                var anyDrawLimitIsNull = drawLimits.Any(a => a == null);

                var allDrawLimitTodayZero = drawLimits.Where(a => a != null).Select(a => a.today).All(a => a == 0);
                var allDrawLimitTotalZero = drawLimits.Where(a => a != null).Select(a => a.total).All(a => a == 0);

                var isDrawLimitMaxed = allDrawLimitTodayZero && allDrawLimitTotalZero && !anyDrawLimitIsNull;

                var removeGacha = isDrawLimitMaxed;

                if (removeGacha)
                {
                    gachas.RemoveAt(i);
                }
            }

            gachaListController.DeleteAllNode();
            nodes.Clear();
            foreach (var gacha in gachas)
            {
                var item = Instantiate(gachaListItemPrefab);
                item.SetActive(true);
                gachaListController.AddNode(item);

                var listItemScript = item.GetComponent<GachaListItem>();
                listItemScript.onClickGachaButton = (g, variation) =>
                {
                    OnClickGachaButton(g, variation, () => { StartCoroutine(UpdateGachaContents());});
                };

                listItemScript.SetGacha(gacha);
                nodes.Add(listItemScript);
            }

            paginator.AddNode(gachas.Count);

            // 引数にガチャ指定がある場合はそこから開始する
            if (argument != null && argument.gachaId != null)
            {
                var page = gachas.FindIndex(a => a.id == argument.gachaId.Value);
                // 見つからない場合は一番左のページを表示する
                if (page == -1) page = 0;

                gachaListController.Page = page;
                SetCurrentGacha(page);
                paginator.SetPage(page);
            }
            // 指定が無い場合は一番左のページを開始する
            else
            {
                SetCurrentGacha(0);
                paginator.SetPage(0);
            }

            // ガチャが1つの場合は矢印を表示しない
            if (gachas.Count <= 1)
            {
                rightArrow.gameObject.SetActive(false);
                leftArrow.gameObject.SetActive(false);
            }
        }

        private void SetCurrentGacha(int page)
        {
            try
            {
                var prevItem = nodes.Get(prevPage);
                if (!prevItem.IsNull())
                {
                    prevItem.SetMenuActive(false);
                }

                CurrentGacha = Player.Gacha.Get.gachas[page];

                var item = nodes.Get(page);
                if (!item.IsNull())
                {
                    item.SetMenuActive(true);
                }

                prevPage = page;

                SetArrowEnable(page);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        private void SetArrowEnable(int page)
        {
            // 矢印をアクティブにして、時間を同期してから非アクティブにする
            rightArrow.gameObject.SetActive(true);
            leftArrow.gameObject.SetActive(true);
            var time = rightArrow.GetComponent<Animator>().GetTime();
            leftArrow.GetComponent<Animator>().SetTime(time);

            if (page == 0)
            {
                leftArrow.gameObject.SetActive(false);
            }
            else if (page == gachaListController.CachedGrid.transform.childCount - 1)
            {
                rightArrow.gameObject.SetActive(false);
            }
        }

        private IEnumerator UpdateGachaContents()
        {
            using (PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler(LoadingScreen.ScreenType.None))
            {
                yield return RequestGachas();
                ShowGachaContents(Player.Gacha.Get.gachas);
            }
        }

        private IEnumerator RequestGachas()
        {
            var requesting = true;
            var taskListInfo = new NetworkManager.TaskListInfo(new GachasTask());
            taskListInfo.OnSuccess += () => { requesting = false; };
            NetworkManager.I.Connect(taskListInfo);
            return new WaitWhile(() => requesting);
        }
    }
}
