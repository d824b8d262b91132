/*
 * Confirms selling a set of characters: it lists them with a scale-in animation, totals the club
 * budget and pocket money the sale yields, warns on rarity R or higher, and on submit sends a sell
 * request and a user request together in one network call. On success it closes and opens
 * CharacterSellResultDialog, passing the balance gains through TempDataManager; on error it closes
 * and shows the API error dialog.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class CharacterSellConfirmDialog : DialogBase<CharacterSellConfirmDialog, CharacterSellConfirmDialog.Argument, bool>
    {
        public class Argument {
            public List<ulong> selectedItems{ get; set; }
        }

        CharacterSellConfirmDialog.Argument argument;

        [SerializeField] Button cancelButton;
        [SerializeField] Button submitButton;
        [SerializeField] Text rarityWarning;
        [SerializeField] Text selectedCount;
        [SerializeField] Text toBeTeamMoneyText;
        [SerializeField] Text toBePersonalMoneyText;
        [SerializeField] GridViewController gridViewController;
        [SerializeField] GameObject characterListItemPrefab;


        void Start()
        {
            cancelButton.OnOneClick(()=>{
                Close();
            });
            submitButton.OnOneClick(()=>{
                SubmitSell();
            });
        }

        public override void Show(Argument arg)
        {
            this.argument = arg;
            // Previous icons are cleared before the new list loads.
            this.gridViewController.DeleteAllNode();
            LoadIcon(this.argument.selectedItems);
        }

        /// <summary>
        /// Error codes passed to ShowApiErrorDialog as the ones this dialog handles.
        /// </summary>
        private static readonly List<int> HandlingErrorCodes = new List<int>{60005};

        public void LoadIcon(List<ulong> charaList)
        {
            StartCoroutine(LoadIcons(charaList));
        }

        IEnumerator LoadIcons(List<ulong> charaList){
            // Building starts after the end of the current frame.
            yield return new WaitForEndOfFrame();

            ulong receivedTeamMoney = 0;
            ulong receivedPersonalMoney = 0;
            var charas = new List<Character>();
            // Every id is looked up before any row is built, so the rarity check later uses the
            // same list.
            foreach(var id in charaList) {
                var chara = Player.Character.GetCharacterById(id);
                charas.Add(chara);
            }

            foreach (var chara in charas) {
                GameObject obj = characterListItemPrefab.Instantiate();
                CharacterListItem characterListItem = obj.GetComponent<CharacterListItem>();
                characterListItem.SetCharacter(chara);
                gridViewController.AddNode(obj);
                // Each row starts at scale 0 and grows to full size over 0.2 seconds.
                obj.transform.localScale = Vector3.zero;
                obj.transform.DOScale(1.0f, 0.2f);
                receivedTeamMoney += CharacterSellPrices.GetClubBudget(chara);
                receivedPersonalMoney += CharacterSellPrices.GetPocketMoney(chara);
                // One row is added per frame, and the totals are updated after each.
                yield return null;
                // Totals above 99999999 show as 99999999+; for example 100000000 shows as
                // 99999999+, while 99999999 shows as is.
                this.toBeTeamMoneyText.text = receivedTeamMoney <= 99999999 ? receivedTeamMoney.ToString() : 99999999.ToString() + "+";
                this.toBePersonalMoneyText.text = receivedPersonalMoney <= 99999999 ? receivedPersonalMoney.ToString() : 99999999.ToString() + "+";
            }
            // The count comes from the id list.
            this.selectedCount.text = charaList.Count.ToString();
            var hasRare = charas.Any(a => a.Rarity >= RarityEnum.R);
            this.rarityWarning.gameObject.SetActive(hasRare);
        }

        void SubmitSell(){
            // Nothing is sent when no characters are selected.
            if(this.argument.selectedItems == null || this.argument.selectedItems.Count == 0){
                return;
            }

            var task = new CharactersSellTask();
            // The request gets its own copy of the selected ids.
            task.Param.Stuffs = new List<ulong>(this.argument.selectedItems);
            var user = new UserTask();        // 売却取得金額表示に使うので、この時点でとってくる
            // Cache is off so the user data fetched after the sale carries the new balances.
            user.CacheEnabled = false;
            var taskInfo = new NetworkManager.TaskListInfo(new List<ApiTask>(){task, user});
            // Balances before the sale are kept so the gain is after minus before; for example a
            // budget of 1000 before and 1500 after gives a gain of 500.
            var beforeTeamMoney = Player.User.Get.user.clubBudget;
            var beforePersonalMoney = Player.User.Get.user.pocketMoney;
            taskInfo.OnSuccess += () => {
                this.Close();
                var data = new CharacterSellResultDialog.CharacterSellResultDialogData {
                    addTeamMoney = Player.User.Get.user.clubBudget - beforeTeamMoney,
                    addPersonalMoney = Player.User.Get.user.pocketMoney - beforePersonalMoney,
                    teamMoney = Player.User.Get.user.clubBudget,
                    personalMoney = Player.User.Get.user.pocketMoney,
                    onCloseDialog = () => {
                        // The list refresh runs only when the current scene is a
                        // CharacterListScene.
                        var currentScene = SceneManager.I.CurrentScene as CharacterListScene;
                        if (currentScene != null) {
                            currentScene.RefreshCharacterListOnSelling();
                        }
                    }
                };
                // The result dialog reads this data in its Show, so it must be set before Open.
                TempDataManager.DialogData.data = data;
                CharacterSellResultDialog.Open();
            };

            taskInfo.OnError += (response) => {
                Close();
                NetworkManager.ShowApiErrorDialog(response, HandlingErrorCodes);
            };

            NetworkManager.I.Connect(taskInfo);
        }

    }
}
