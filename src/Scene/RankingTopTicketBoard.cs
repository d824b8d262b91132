/*
 * Fills the ranking ticket panel from a UserRanking: up to five icons each for free and paid
 * tickets, a "+ n" label for the excess, the remaining daily challenges, and the challenge
 * button's look and label. With no tickets of either kind, the button gets a grey tint and
 * monotone material, and a how-to-get-tickets dialog opens unless a PlayerPrefs flag for this
 * ranking id is set. With tickets but no challenges left, the button is only tinted. Otherwise a
 * click opens the opponent-select dialog after a character-capacity check. SetTicketText runs last
 * and activates one label object.
 */
using System;
using P = Minerel.Model;
using UnityEngine;
using UniRx;
using Minerel.GUI;
using GUI = Minerel.GUI;

namespace Minerel.Scene
{
    public class RankingTopTicketBoard : MonoBehaviour
    {
        const int TicketIconMaxNum = 5;
        const string HowToGetTicketDialogKey = "RankingHowToGetTicketDialog";

        [SerializeField, NotNull]
        UnityEngine.UI.Image[] normalTicketArray = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Image[] specialTicketArray = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Text plusNormalTicketNum = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Text plusSpecialTicketNum = null;
        [SerializeField, NotNull]
        GameObject todayChallengeTimesObj = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Text todayChallengeTimes = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Button challengeButton = null;
        [SerializeField, NotNull]
        GameObject useNormalTicketChallengeButtonText = null;
        [SerializeField, NotNull]
        GameObject useSpecialTicketChallengeButtonText = null;
        [SerializeField, NotNull]
        GameObject todayLimitChallengeButtonText = null;
        [SerializeField, NotNull]
        GameObject noTicketChallengeButtonText = null;
        [SerializeField, NotNull]
        GameObject limitText = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Button questionButton = null;
        [SerializeField, NotNull]
        GameObject noTicketText = null;

        [SerializeField, NotNull]
        Material uiMonotone = null;

        public void SetTicketBoard(P.UserRanking rankingData, int freeChallengePerDay)
        {
            if (rankingData == null)
            {
                Debug.LogError("[RankingTopScene] SetTicketBoard rankingData is null");
                return;
            }

            int normalCount = rankingData.remainFreeTickets;
            int specialCount = rankingData.remainTickets;

            // Only five icons exist per kind. For example, 7 free tickets show "+ 2", while 3 give
            // a null label text and nothing shows.
            int normalPlusNum = normalCount - TicketIconMaxNum;
            int specialPlusNum = specialCount - TicketIconMaxNum;;

            try
            {
                plusNormalTicketNum.text = normalPlusNum <= 0 ? null : "+ " + normalPlusNum.ToString();
                // Free tickets pass the daily free count as displayLimit, so used slots below it
                // stay visible but greyed. Paid tickets pass 0, so their empty slots are hidden.
                DisableTicket(normalTicketArray, normalCount, freeChallengePerDay);
                //limitが0なら表示、0以外なら非表示
                limitText.SetActive(normalCount == 0);

                plusSpecialTicketNum.text = specialPlusNum <= 0 ? null : "+ " + specialPlusNum.ToString();
                DisableTicket(specialTicketArray, specialCount, 0);

                noTicketText.SetActive(specialCount <= 0);

                // With no challenges left the whole counter object is hidden. A positive count
                // only rewrites the text.
                if (rankingData.remainChallengeAmount > 0)
                {
                    todayChallengeTimes.text = rankingData.remainChallengeAmount.ToString();
                }
                else

                {
                    todayChallengeTimesObj.SetActive(false);
                }

                // 無料チケットも課金チケットもなければグレーアウト
                if (normalCount <= 0 && specialCount <= 0)
                {
                    DisableChallengeButton();

                    ForceHowToGetTicketDialog(rankingData.rankingId);
                }
                else if(rankingData.remainChallengeAmount <= 0)
                {
                    DisableChallengeButton();
                }
                else
                {
                    challengeButton.OnOneClick(() =>
                    {
                        if (!Manager.Player.Character.CanGetCharacter(Manager.Player.User.Get.user.characterCapacity))
                        {
                            GUI.DialogBase<CharacterCapacityWarningDialog>.Open();
                            return;
                        }

                        var argument = new Dialog.RankingMatchOpponentSelectDialog.Argument();
                        argument.rankingId = rankingData.rankingId;
                        argument.currentRank = rankingData.ranked;
                        // The paid ticket is used only when no free tickets remain. Both counts
                        // are captured when the board is set up, not when the button is clicked.
                        argument.isSpTicket = normalCount <= 0 && specialCount > 0;
                        argument.rankingScore = rankingData.highScoreRecords;
                        argument.totalScore = rankingData.totalScore;
                        GUI.DialogBase<Dialog.RankingMatchOpponentSelectDialog, Dialog.RankingMatchOpponentSelectDialog.Argument>.Open(argument);
                    });
                }

                questionButton.OnOneClick(() =>
                {
                    OpenHowToGetTicketDialog(null);
                });
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            // This runs outside the try block above, so label selection still happens after an
            // exception there.
            SetTicketText(normalCount, specialCount, rankingData.remainChallengeAmount);
        }

        /// <summary>
        /// Handles the slots from index 4 down to enableCount. A slot below displayLimit is greyed,
        /// and any other slot is hidden. For example, enableCount 2 with displayLimit 3 hides slots
        /// 4 and 3, greys slot 2, and leaves slots 0 and 1 as they are. Five or more tickets change
        /// nothing.
        /// </summary>
        void DisableTicket(UnityEngine.UI.Image[] ticketImageArray, int enableCount, int displayLimit)
        {
            if (enableCount >= TicketIconMaxNum)
            {
                return;
            }

            for (int i = TicketIconMaxNum - 1; i > enableCount - 1; i--)
            {
                // A negative enableCount would push i below zero, and the array cannot be indexed
                // there.
                if (i < 0)
                {
                    return;
                }

                if (displayLimit > i)
                {
                    ticketImageArray[i].color = new Color(0.439f, 0.45f, 0.45f);
                    ticketImageArray[i].material = uiMonotone;
                }
                else
                {
                    ticketImageArray[i].gameObject.SetActive(false);
                }
            }
        }

        void DisableChallengeButton()
        {
            if (challengeButton != null)
            {
                var image = challengeButton.GetComponent<UnityEngine.UI.Image>();
                if (image == null) return;
                if(uiMonotone != null)
                {
                    image.color = new Color(0.439f, 0.45f, 0.45f);
                    image.material = uiMonotone;
                }
            }
        }

        void SetTicketText(int normalTicketNum, int spTicketNum, int remainChallengeAmount)
        {
            try
            {
                // Exhausted daily challenges take priority over ticket state in choosing the
                // label. Otherwise free tickets win over paid ones.
                if (remainChallengeAmount <= 0)
                {
                    todayLimitChallengeButtonText.SetActive(true);
                    return;
                }
                
                if(normalTicketNum <= 0)
                {
                    if(spTicketNum <= 0)
                    {
                        noTicketChallengeButtonText.SetActive(true);
                    }
                    else
                    {
                        useSpecialTicketChallengeButtonText.SetActive(true);
                    }
                }
                else
                {
                    useNormalTicketChallengeButtonText.SetActive(true);
                }

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        void ForceHowToGetTicketDialog(uint rankingId)
        {
            // The key is the constant with the ranking id appended, so each ranking keeps its own
            // flag. The value 1 is written only by the dialog's checked-OK action.
            if(PlayerPrefs.GetInt(HowToGetTicketDialogKey+rankingId, 0) == 1)
            {
                return;
            }

            Action okAction = () =>
            {
                PlayerPrefs.SetInt(HowToGetTicketDialogKey + rankingId, 1);
            };

            OpenHowToGetTicketDialog(okAction);
        }

        /// <summary>
        /// okAction is passed only as the checked-OK action. From the question button it is null,
        /// so that path never sets the flag.
        /// </summary>
        void OpenHowToGetTicketDialog(Action okAction)
        {
            var argument = new Dialog.CheckBoxDialog.Argument
            {
                title = GUI.Localize.I.Get("HowToGetTicketTitle"),
                description = GUI.Localize.I.Get("HowToGetTicketDescription"),
                checkBox = GUI.Localize.I.Get("HowToGetTicketCheck"),
                isChecked = false,
                checkedOkAction = okAction,
                noCheckedOkAction = null,
                okButton = new Dialog.CheckBoxDialog.ButtonParameter
                {
                    text = GUI.Localize.I.Get("Ok"),
                },
            };

            var checkBoxDialog = GUI.DialogBase<Dialog.CheckBoxDialog, Dialog.CheckBoxDialog.Argument, bool>.OpenAsObservable(argument);
            checkBoxDialog
                .Subscribe(result =>
                {

                });
        }
    }
}
