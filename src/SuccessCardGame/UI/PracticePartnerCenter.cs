/*
 * Keeps the on-screen practice partner panels in step with the game's current partners and runs
 * their shared animations. UpdateAllPartner refreshes every displayed panel in parallel and waits
 * for all gauges. It then removes panels whose partner is gone, creates panels for new partners
 * and shows a fading announcement of the changes. HideAllPartner slides out ordinary partners
 * while those at maximum intimacy stay for their animation and a character image sweep, after
 * which every panel snaps off screen. PickUpPartners pushes forward the panel whose card group
 * matches the selected training card.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class PracticePartnerCenter : MonoBehaviour
    {
        [SerializeField] Transform _partnerArea;
        [SerializeField] GameObject _practicePartnerPrefab;
        [SerializeField] Image _practicePartnerImage;
        [SerializeField] Text _joinAnnounceText;
        [SerializeField] CanvasGroup _joinAnnounceObject;

        /// <summary>
        /// Panels in display order; entries are added by InitNewPartner and removed only in
        /// UpdateAllPartner when their partner leaves.
        /// </summary>
        readonly List<PracticePartner> _displayPracticePartners = new List<PracticePartner>();

        public IEnumerator UpdateAllPartner(List<ISpecialPractice> partners = null)
        {
            // ゲームの進行状況からパートナーを更新する場合引数はnull
            bool updateFromManager = partners == null;
            if (updateFromManager)
            {
                partners = SuccessCardManager.I.GetPartnerNow();
            }

            // A looping sound plays while gauges move and is stopped once no panel is updating.
            PersistentSingleton<AudioManager>.I.PlaySeWithLoopAndFade(AudioManager.SuccessCardSeId.act_join, false);
            foreach (var partner in _displayPracticePartners)
            {
                // A destroyed panel compares as false under Unity's object equality and is
                // skipped.
                if (!partner)
                {
                    continue;
                }

                partner.gameObject.SetActive(true);

                if (updateFromManager)
                {
                    partner.StartCoroutine(partner.UpdatePartner());
                }
                else
                {
                    // A displayed partner missing from the passed list gets null, which makes its
                    // UpdatePartner end at once.
                    partner.StartCoroutine(
                        partner.UpdatePartner(partners.FirstOrDefault(p => p.Model.id == partner.Model.Model.id))
                    );
                }
            }

            yield return new WaitWhile(() => _displayPracticePartners.Any(a => a.GaugeUpdating));

            PersistentSingleton<AudioManager>.I.StopLoopAndFadeSe();

            // Leaving partners are gathered into a separate list, so removing them from
            // _displayPracticePartners inside the loop below is allowed.
            var leavePartners = _displayPracticePartners.FindAll(p => partners.All(a => a.Model.id != p.Model.Model.id));
            _joinAnnounceText.text = string.Empty;
            foreach (var practicePartner in leavePartners)
            {
                practicePartner.Delete();
                _joinAnnounceText.text += "\n";
                // AllClear chooses the all-practices-completed message; otherwise the partner is
                // reported as taking a break.
                _joinAnnounceText.text += string.Format(practicePartner.Model.AllClear ? "{0}の特訓を全て達成しました" : "{0}が休憩に入りました", practicePartner.Model.Name);
                _displayPracticePartners.Remove(practicePartner);
            }

            // Computed after the removals, so any partner in the list that has no panel left
            // counts as new.
            var newPartners = partners.FindAll(p => _displayPracticePartners.All(a => a.Model.Model.id != p.Model.id));
            foreach (var practicePartner in newPartners)
            {
                InitNewPartner(practicePartner);
                _joinAnnounceText.text += "\n";
                _joinAnnounceText.text += string.Format("{0}が練習に参加しました", practicePartner.Model.Name);
            }

            if (newPartners.Any() || leavePartners.Any())
            {
                // Each entry was prefixed with a newline, so dropping the first character removes
                // only the leading one; one leave and one join give two lines with no blank first
                // line.
                _joinAnnounceText.text = _joinAnnounceText.text.Remove(0, 1);
            }

            if (newPartners.Any() || leavePartners.Any())
            {
                _joinAnnounceObject.alpha = 1;
                _joinAnnounceObject.gameObject.SetActive(true);
                // The announcement stays fully visible for one second, fades over 2.5 seconds,
                // then deactivates.
                _joinAnnounceObject.DOFade(0, 2.5f).SetDelay(1).OnComplete(() => _joinAnnounceObject.gameObject.SetActive(false));
            }
            // New panels start their own UpdatePartner in InitNewPartner, so this second wait
            // covers their gauge animation.
            yield return new WaitWhile(() => _displayPracticePartners.Any(a => a.GaugeUpdating));
        }

        public IEnumerator HideAllPartner()
        {
            foreach (var partner in _displayPracticePartners)
            {
                if (!partner.Model.IntimacyMax)
                {
                    partner.Hide();
                }
            }
            // Partners at maximum intimacy stay out; the wait ends when every other panel has
            // finished sliding off.
            yield return new WaitUntil(() => _displayPracticePartners.All(p => !p.Shown || p.Model.IntimacyMax));

            var maxPartners = _displayPracticePartners.FindAll(p => p.Model.IntimacyMax && p.Shown);
            Coroutine waitingAnimationCoroutine = null;

            foreach (var partner in maxPartners)
            {
                // Only the coroutine started last is kept and yielded; with no max partners it
                // stays null and the yield just waits one frame.
                waitingAnimationCoroutine = StartCoroutine(partner.ShowMaxWaitingAnimation());
            }
            yield return waitingAnimationCoroutine;

            _practicePartnerImage.gameObject.SetActive(true);
            if (maxPartners.Count > 0)
            {
                // Only the first max partner's character image is shown.
                var maxPartner = maxPartners.First();
                    _practicePartnerImage.material = CharacterImageExtension.GetCharacterMaterialInstance(maxPartner.Model.ImageId);
                    var rect = _practicePartnerImage.GetComponent<RectTransform>();
                    // The image is moved 1700 units right, then tweened back to where it was: an x
                    // of 0 starts at 1700 and ends at 0 after 0.3 seconds.
                    rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 1700f, rect.anchoredPosition.y);
                    yield return rect.DOAnchorPos(new Vector2(rect.anchoredPosition.x - 1700f, rect.anchoredPosition.y), 0.3f).WaitForCompletion();
                    yield return new WaitForSecondsRealtime(0.5f);
                    // After the 0.5 second real-time hold, the material obtained above is
                    // destroyed and cleared before the image is hidden.
                    Destroy(_practicePartnerImage.material);
                    _practicePartnerImage.material = null;
            }
            _practicePartnerImage.gameObject.SetActive(false);

            foreach (var partner in _displayPracticePartners)
            {
                partner.ResetPosition();
            }
        }

        public void PickUpPartners(List<int> cardIndexs)
        {
            // Takes the card group of the first training card among the given hand indexes; with
            // none, cardGroup takes its type's default value.
            var cardGroup = cardIndexs.Select(i =>
                                               SuccessCardManager.I.Hand[i]
                            )
                            .Where(a => a.TrainingCard)
                            .Select(a => a.cardGroup)
                            .FirstOrDefault();

            foreach(var partner in _displayPracticePartners)
            {
                // The matching partner moves to pickup, and every other partner is asked to drop
                // off, which is ignored when it is not picked up.
                if(partner.Model.CardGroup == cardGroup)
                {
                    if (!partner.Pickuped)
                    {
                        partner.Pickup();
                    }
                }
                else
                {
                    partner.DropOff();
                }
            }
        }

        public void HideAllPartnerImmediate()
        {
            foreach (var partner in _displayPracticePartners)
            {
                partner.ResetPosition();
            }
        }

        private void InitNewPartner(ISpecialPractice model)
        {
            // A null result skips the partner, so it gets no panel and counts as new again on the
            // next update.
            var grobj = GameObjectUtil.InstantiateWith<PracticePartner>(_practicePartnerPrefab, _partnerArea, null);
            if(grobj == null)
            {
                return;
            }

            grobj.Init(model);
            grobj.StartCoroutine(grobj.UpdatePartner());
            _displayPracticePartners.Add(grobj);
        }
    }
}
