/*
 * Drives the result screen after the draw animation. Show stores the scene argument and branches.
 * Tutorial results show the single card without a menu, then run commentary dialogs that end at My
 * Page. Normal results show the owned/capacity count, set up the redraw button for star-paid draws
 * and fill the resource menu that matches the gacha. They then show the grid for two or more
 * characters or the single card for one. A new single character with a first-encounter episode
 * plays that episode first, and the card appears from its finish callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Minerel.Charageki.Data;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using MasterTable = Minerel.Model.Master.Episode;

namespace Minerel.Scene {
    public class GachaResultView : MonoBehaviour {


        [SerializeField]
        private SingleGachaResult singleGachaResult;

        [SerializeField]
        private MultipleGachaResult multipleGachaResult;

		[SerializeField]
		private GachaButton gachaButton;

        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Text characterNum;
        [SerializeField]
        private GameObject menu;

        [SerializeField]
        private NormalMenu normalMenu;
        /// <summary>
        /// Serializable structs group each resource menu's objects for the inspector; SetNum shows
        /// at most one group per call.
        /// </summary>
        [Serializable]
        private struct NormalMenu {
            public GameObject parent;
            public Text scoutTicket;
            public Text freeStar;
            public Text purchasedStar;
			public GameObject scoutTicketParent;
        }

        [SerializeField]
        private ElementTicketMenu elementTicketMenu;
        [Serializable]
        private struct ElementTicketMenu {
            public GameObject parent;
            public Text element1Ticket;
            public Text element2Ticket;
            public Text element3Ticket;
            public Text element4Ticket;
        }

		[SerializeField]
		private FixedTicketMenu fixedTicketMenu;
		[Serializable]
		private struct FixedTicketMenu {
			public GameObject parent;
			public Text ssrTicket;
			public Text srTicket;
		}

		[SerializeField]
		private TicketMenu ticketMenu;
		[Serializable]
		private struct TicketMenu {
			public GameObject parent;
			public GameObject listItem;
			public GameObject content;
		}

        List<Model.Character> characters;
        public event Action OnResultShown;
        
        /// <summary>
        /// In the shown code, both show methods set this to false.
        /// </summary>
        internal bool PlayingCutscene { 
            get {
                return playingCutscene;
            }
        }

        private bool playingCutscene;

        private GachaResultScene.Argument resultArgument;

		/// <summary>
		/// This static flag is shared by all instances and reset each time a view wakes.
		/// </summary>
		public static bool MinerelVoicePlayed { get; set; }

        void Awake() {
            MinerelVoicePlayed = false;
            okButton.OnOneClick(() => {

				// gachaId is null if OK is pressed before Show stored an argument; otherwise the
				// top scene receives the gacha just drawn.
				var gachaTopArgument = new Scene.GachaTopScene.Argument
                                        {
                                            gachaId = resultArgument == null ? (int?) null : resultArgument.gacha.id 
				};

				// The review dialog appears only when at least one SSR was drawn and ReviewDialog
				// allows it. The scene changes when the dialog's observable emits.
				var charaList = characters.Where((a) => { return a.Rarity == Model.RarityEnum.SSR; }).ToList();
				if (charaList.Count >= 1 && ReviewDialog.canShowReview()) {
					ReviewDialog.OpenAsObservable()
								.Subscribe((type) => {
									Scene.GachaTopScene.ChangeScene(gachaTopArgument);
									});
				} else {
					Scene.GachaTopScene.ChangeScene(gachaTopArgument);
				}
            });
        }

        /// <summary>
        /// The count and both result panels stay hidden until Show picks one.
        /// </summary>
        void Start(){
            characterNum.transform.parent.gameObject.SetActive(false);
            singleGachaResult.gameObject.SetActive(false);
            multipleGachaResult.gameObject.SetActive(false);
        }

        public void Show(GachaResultScene.Argument arg) {
            resultArgument = arg;
            characters = arg.characters;

            if (!arg.isTutorial) {
                ShowResult(characters, arg.gacha, arg.gachaVariation);
			} else {
                ShowTutorialResult(characters);
            }
        }

		void ShowResult(List<Character> characters, Gacha gacha, GachaVariation gachaVariation) {

			characterNum.transform.parent.gameObject.SetActive(true);

            // The redraw button forwards both click values to the top scene's handler, with null
            // as the third argument.
            gachaButton.onClick = (a, b) => GachaTopScene.OnClickGachaButton(a, b, null);
            
            int characterCount = Minerel.Manager.Player.Character.Get.characters.Count;
            int characterCapacity = Minerel.Manager.Player.User.Get.user.characterCapacity;
            // For example, 48 owned characters and a capacity of 100 show "48/100".
            this.characterNum.text = string.Format("{0}/{1}", characterCount.ToString(), characterCapacity.ToString());
			// Only star-paid variations get the redraw button, and only then is it given the
			// gacha.
			gachaButton.gameObject.SetActive(gachaVariation.resourceType == GachaVariation.ResourceType.Star);

			if (gachaVariation.resourceType == GachaVariation.ResourceType.Star) {
				gachaButton.SetGacha(gacha, gachaVariation);
            }

            SetNum(gacha,gachaVariation);
            // For example, a ten-character draw goes to the grid; a one-character draw uses
            // characters[0].
            if (characters.Count >= 2) {
                ShowMultipleResult(characters);
			} else {
                var chara = characters[0];
				var episodeId = chara.CharacterMaster.firstTimeEncounterEpisodeId;
                MasterTable charageki = Minerel.Manager.Master.Episode.Get(episodeId);

                // The voice stops before the additive episode scene loads, and the card is shown
                // from FinishCallback once the episode ends.
                if (charageki != null && chara.isNew) {
					var param = new CharagekiParameter();
					param.File = charageki.scriptName;
					param.Label = charageki.startLabel;
					param.FinishCallback = () => { ShowSingleResult(characters); };
					PersistentSingleton<AudioManager>.I.StopVoice();
					SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(param, SceneOption.Additive);
                } else {
                    ShowSingleResult(characters);
                }
            }
            // This is raised right after branching, so on the episode path the header appears
            // before the card does.
            if (OnResultShown != null) {
                OnResultShown();
            }
        }
        
        /// <summary>
        /// showMenu is false only on the tutorial path, which keeps the menu hidden there.
        /// </summary>
        void ShowSingleResult(List<Character> characters, bool showMenu = true) {
			playingCutscene = false;
            singleGachaResult.gameObject.SetActive(true);
            multipleGachaResult.gameObject.SetActive(false);
            singleGachaResult.SetCharacter(characters [0]);
			PersistentSingleton<AudioManager>.I.PlaySe(ResultSeId(characters));
			// SetNum hides the menu, and it becomes visible again here.
			menu.SetActive(showMenu);
		}

        void ShowMultipleResult(List<Character> characters) {
			playingCutscene = false;
			multipleGachaResult.gameObject.SetActive(true);
            multipleGachaResult.SetCharacters(characters);
            singleGachaResult.gameObject.SetActive(false);
            PersistentSingleton<AudioManager>.I.PlaySe(ResultSeId(characters));
            menu.SetActive(true);
        }

        void ShowTutorialResult(List<Character> characters) {

            ShowSingleResult(characters, false);


            // The four commentary entries play in this order, and My Page opens when the dialog
            // sequence emits.
            List<CommentaryData> commentaryList = new List<CommentaryData>();

            commentaryList.Add(new CommentaryData("gachaResult1"));
            commentaryList.Add(new CommentaryData("gachaResult2"));
            commentaryList.Add(new CommentaryData("gachaResult3"));
            commentaryList.Add(new CommentaryData("gachaResult4"));


            TutorialCommentaryDialog.OpenAsObservable(commentaryList)
            .Subscribe(_ => {
                MyPageScene.ChangeScene(new MyPageScene.Argument());
            });
        }

        /// <summary>
        /// Hides the menu and the normal, element and fixed panels, then shows one panel. Normal
        /// category wins over variation type; then plain ticket, SR/SSR ticket, and element tickets
        /// as the fallback.
        /// </summary>
        void SetNum(Gacha gacha, GachaVariation gachaVariation) {
			menu.SetActive(false);
			normalMenu.parent.SetActive(false);
            elementTicketMenu.parent.SetActive(false);
			fixedTicketMenu.parent.SetActive(false);

			if (gacha.category == Gacha.GachaCategory.Normal) {
				normalMenu.parent.SetActive(true);
				normalMenu.freeStar.text = GachaMenuAbstract.GetFreeStarNumText(Minerel.Manager.Player.User.Get.user);
				normalMenu.purchasedStar.text = GachaMenuAbstract.GetPurchasedStarNumText(Minerel.Manager.Player.User.Get.user);

				// The ticket variation's resourceId is the pickup-ticket item id; a player without
				// that item sees a count of 0.
				var variation = gacha.variations.Find((a) => {return a.type == GachaVariation.GachaVariationType.Ticket;});
				normalMenu.scoutTicketParent.SetActive(variation != null && variation.resourceId != null);
				if(variation != null && variation.resourceId != null) {
					var ticket = Minerel.Manager.Player.Item.Get.GetByItemId(Model.ItemType.PickupTicket, (int)variation.resourceId);
					normalMenu.scoutTicket.text = GachaMenuAbstract.GetTicketNumText(ticket != null ? ticket.amount : 0);
				}

				// Each frame, once the user exists, the user value is compared with the previous
				// one, and the star texts refresh only when it differs. The stream is tied to this
				// component's Update.
				this.UpdateAsObservable()
				.Where((_) => { return !Minerel.Manager.Player.User.IsNull(); })
				.Select((_) => { return Minerel.Manager.Player.User.Get.user; })
				.DistinctUntilChanged()
				.Subscribe((_) => {
					normalMenu.freeStar.text = GachaMenuAbstract.GetFreeStarNumText(Minerel.Manager.Player.User.Get.user);
					normalMenu.purchasedStar.text = GachaMenuAbstract.GetPurchasedStarNumText(Minerel.Manager.Player.User.Get.user);

				});

			} else if(gachaVariation.type == GachaVariation.GachaVariationType.Ticket) {
				// One list item is instantiated under content for every variation of the gacha,
				// whichever was drawn.
				ticketMenu.parent.SetActive(true);
				foreach(var variation in gacha.variations) {
					var item = GameObjectUtil.Instantiate(ticketMenu.listItem, ticketMenu.content.transform, null);
					item.GetComponent<GachaCommonTicket>().SetTicketDetail(variation);
					item.SetActive(true);
				}

			} else if (gachaVariation.type == GachaVariation.GachaVariationType.SRTicket || gachaVariation.type == GachaVariation.GachaVariationType.SSRTicket) {
				// Find returns null for a missing SSR or SR variation, and that null is passed on
				// to SetTicketNum as is.
				fixedTicketMenu.parent.SetActive(true);
				GachaMenuAbstract.SetTicketNum(gacha, gacha.variations.Find((a) => { return a.type == GachaVariation.GachaVariationType.SSRTicket;}), fixedTicketMenu.ssrTicket);
				GachaMenuAbstract.SetTicketNum(gacha, gacha.variations.Find((a) => { return a.type == GachaVariation.GachaVariationType.SRTicket; }), fixedTicketMenu.srTicket);

			} else {
                // The four element-ticket counts are looked up by variation type, each possibly
                // null when absent.
                elementTicketMenu.parent.SetActive(true);
				GachaMenuAbstract.SetTicketNum(gacha, gacha.variations.Find((a) => { return a.type == GachaVariation.GachaVariationType.Element1Ticket;}), elementTicketMenu.element1Ticket);
				GachaMenuAbstract.SetTicketNum(gacha, gacha.variations.Find((a) => { return a.type == GachaVariation.GachaVariationType.Element2Ticket; }), elementTicketMenu.element2Ticket);
				GachaMenuAbstract.SetTicketNum(gacha, gacha.variations.Find((a) => { return a.type == GachaVariation.GachaVariationType.Element3Ticket; }), elementTicketMenu.element3Ticket);
				GachaMenuAbstract.SetTicketNum(gacha, gacha.variations.Find((a) => { return a.type == GachaVariation.GachaVariationType.Element4Ticket; }), elementTicketMenu.element4Ticket);
			}
        }
        /// <summary>
        /// Picks the result sound from the highest rarity drawn, compared as enum integers. For
        /// example, R, R and SR give a max of SR and return "se_023". Below R it returns an empty
        /// string.
        /// </summary>
        string ResultSeId(List<Model.Character> characters){
            
            var max = characters.Max((a) => {
                return a.Rarity;
            });

            if ((int)max >= (int)RarityEnum.SSR)
			{
				return "se_024";
            }else if( (int)max >= (int)RarityEnum.SR ){
				return "se_023";
            }else if( (int)max >= (int)RarityEnum.R ){
				return "se_022";
			}

			return string.Empty;
        }
    }
}
