/*
 * Confirms a level-up before it runs. The dialog takes a target character id, the material
 * character ids and a callback. It shows how many materials are chosen and warns when any material
 * is SSR or higher. It also fills a grid with one list item per material, each showing that
 * material's level-up bonus toward the target. Show stores the argument and starts a coroutine
 * that rebuilds the grid. The submit button closes the dialog and then runs the stored callback,
 * so Show must have stored an Argument before submit is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class CharacterLevelupConfirmDialog : DialogBase<CharacterLevelupConfirmDialog, CharacterLevelupConfirmDialog.Argument, int>
    {
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button submitButton;
        [SerializeField] private GridViewController gridViewController;
        [SerializeField] private GameObject characterListItemPrefab;
        [SerializeField] private Text selectedNumText;
        [SerializeField] private Text warningText;

        /// <summary>
        /// Argument from the last Show call; the submit handler reads its action from here.
        /// </summary>
        private Argument props;
        public System.Action onSubmit;
        
        /// <summary>
        /// Static entry point: packs the target id, material ids and callback into an Argument and
        /// hands it to Open from DialogBase.
        /// </summary>
        public static void ShowDialog(ulong targetId, List<ulong> stuffIds, System.Action onSubmit)
        {
            Open(new Argument
            {
                targetCharacterId = targetId,
                stuffCharacterId = stuffIds,
                action = onSubmit,
            });
        }

        void Awake()
        {
            cancelButton.OnOneClick(Close);
            // Closes first, then invokes the stored callback.
            submitButton.OnOneClick(() => {
                Close();
                props.action.Invoke();
            });

        }

        /// <summary>
        /// 合成確認ダイアログを表示
        /// </summary>
        /// <param name="baseId">合成対象のキャラクターID</param>
        /// <param name="stuffId">素材キャラクターに選択されているキャラID</param>
        /// <param name="action">決定ボタン押下時に実行するコールバック</param>
        public static void Show(ulong baseId, List<ulong> stuffId, System.Action action)
        {           
            Open(new Argument
            {
                targetCharacterId = baseId,
                stuffCharacterId = stuffId,
                action = action
            });
        }

        public override void Show(Argument arg)
        {
            props = arg;
            selectedNumText.text = arg.stuffCharacterId.Count.ToString();

            // A single material at SSR rarity or above turns the warning on. For example,
            // materials of R, SR and SSR yield true.
            bool isSSRSelect = false;
            foreach (ulong charaId in arg.stuffCharacterId)
            {
                Character chara = Player.Character.GetCharacterById(charaId);
                if (chara.Rarity >= RarityEnum.SSR)
                {
                    isSSRSelect = true;
                }
            }

            warningText.gameObject.SetActive(isSSRSelect);

            var character = Player.Character.GetCharacterById(arg.targetCharacterId);
            LoadIcon(arg.stuffCharacterId, character);
        }

        public void LoadIcon(List<ulong> charaList, Character baseCharacter)
        {
            StartCoroutine(LoadIcons(charaList, baseCharacter));
        }

        /// <summary>
        /// Waits until the end of the current frame, then clears the grid and adds one node per
        /// material id. Ids not found in the player's character list are skipped, so the grid can
        /// hold fewer nodes than the count shown in selectedNumText.
        /// </summary>
        IEnumerator LoadIcons(List<ulong> charaList, Character baseCharacter)
        {
            yield return new WaitForEndOfFrame();
            gridViewController.DeleteAllNode();
            foreach (var id in charaList)
            {
                var chara = Player.Character.Get.characters.Find(a => a.id == id);
                if (chara != null)
                {
                    var item = GameObjectUtil.Instantiate(characterListItemPrefab, null, null);
                    var ci = item.GetComponent<CharacterListItem>();
                    ci.SetCharacter(chara);
                    // The bonus is computed for each material relative to baseCharacter, the
                    // level-up target.
                    ci.SetMaterialLevelupBonusIndication(chara.GetLevelupBonus(baseCharacter));
                    gridViewController.AddNode(item);
                }
            }
        }

        /// <summary>
        /// Data passed from Show or ShowDialog into the dialog.
        /// </summary>
        public class Argument
        {
            //今回の経験値を計算するターゲット
            public ulong targetCharacterId;
            //今回の経験値計算の素材となるCharacter
            public List<ulong> stuffCharacterId;

            public System.Action action;
        }
    }
}
