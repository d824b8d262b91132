/*
 * Switches the card area between normal and special layouts and wires the execute and skip
 * buttons. Normal mode uses _executionButton with its animator and the skip button, and special
 * mode uses _executionButtonSp with its own animator. _selectedCardCount is shared state:
 * SetSelectedCardCount stores it, an execute click shows it on the execution rating and then
 * resets it to 0, and a skip click also resets it. SetExecutionButtonInteractable picks which
 * button to drive by checking which one is active in the hierarchy.
 */
using System;
using Minerel;
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Scene.SuccessCardScene;
using Minerel.SuccessCardGame.UI;
using UnityEngine;
using UnityEngine.UI;

public class SuccessCardAreaController : MonoBehaviour
{
    [SerializeField] private Image _cardAreaBase;
    [SerializeField] private GameObject _nextCardIcon;
    [SerializeField] private GameObject _nextCardIconSp;
    [SerializeField] private GameObject _handAreaBase;
    [SerializeField] private GameObject _handAreaBaseSp;

    [SerializeField] private SuccessCardSelectRating _excutionrating;
    [SerializeField] private SuccessCardSelectRating _selectRating;
    [SerializeField] private GameObject _shopButtonObject;
    [SerializeField] private Button _executionButton;
    [SerializeField] private Button _executionButtonSp;
    [SerializeField] private Button _skipButton;

    [SerializeField] private Animator _executionButtonAnimator;
    [SerializeField] private Animator _executionButtonSpAnimator;

    /// <summary>
    /// Last count shown on the selection rating; it is read and cleared by the button handlers.
    /// </summary>
    private int _selectedCardCount;

    public GameObject GetExecutionButtonObeject()
    {
        // Falls back to the special button whenever the normal button is not active in the
        // hierarchy.
        return !_executionButton.gameObject.activeInHierarchy
            ? _executionButtonSp.gameObject
            : _executionButton.gameObject;
    }

    public void SetCardAreaUiMode(SuccessCardSceneMode mode)
    {
        // Each element follows the mode; a mode other than Nomal or Special hides every one of
        // them.
        _cardAreaBase.enabled = mode == SuccessCardSceneMode.Nomal;
        _nextCardIcon.SetActive(mode == SuccessCardSceneMode.Nomal);
        _nextCardIconSp.SetActive(mode == SuccessCardSceneMode.Special);
        _executionButtonAnimator.gameObject.SetActive(mode == SuccessCardSceneMode.Nomal);
        _executionButtonSp.gameObject.SetActive(mode == SuccessCardSceneMode.Special);
        _shopButtonObject.SetActive(mode == SuccessCardSceneMode.Nomal);
        _handAreaBase.SetActive(mode == SuccessCardSceneMode.Nomal);
        _handAreaBaseSp.SetActive(mode == SuccessCardSceneMode.Special);
    }

    public void SetExecutionButtonEvent(Action callBack)
    {
        // Both execute buttons share the same handler: 8 click sounds, the callback, clearing the
        // selection rating, showing the stored count on the execution rating, then resetting the
        // count. The callback runs before the ratings change.
        _executionButton.OnOneClick(() =>
        {
            PlayClickSe(8);
            callBack.Invoke();
            _selectRating.ShowRating(0);
            _excutionrating.ShowRating(_selectedCardCount);
            _selectedCardCount = 0;
        });
        _executionButtonSp.OnOneClick(() =>
        {
            PlayClickSe(8);
            callBack.Invoke();
            _selectRating.ShowRating(0);
            _excutionrating.ShowRating(_selectedCardCount);
            _selectedCardCount = 0;
        });
    }

    public void SetSkipButtonEvent(Action callBack)
    {
        // Unlike execute, skip plays no sound and leaves the execution rating as it is.
        _skipButton.OnOneClick(() =>
        {
            callBack.Invoke();
            _selectRating.ShowRating(0);
            _selectedCardCount = 0;
        });
    }

    public void SetExecutionButtonInteractable(bool active)
    {
        if (_executionButtonAnimator.gameObject.activeInHierarchy)
        {
            if (active)
            {
                // Clears any pending BackToIdle so that it cannot override the trigger set below.
                _executionButtonAnimator.ResetTrigger("BackToIdle");
                // When the manager allows passing this turn, only skip is clickable; otherwise
                // only execute is.
                if (PersistentSingleton<SuccessCardManager>.I.IsPossibleToPassThisTurn)
                {
                    _executionButtonAnimator.SetTrigger("Skip");
                    _executionButton.interactable = false;
                    _skipButton.interactable = true;
                }
                else
                {
                    _executionButtonAnimator.SetTrigger("ActionOn");
                    _executionButton.interactable = true;
                    _skipButton.interactable = false;
                }
            }
            else
            {
                // Turning off sets BackToIdle, clears the other two triggers and disables both
                // buttons.
                _executionButtonAnimator.SetTrigger("BackToIdle");
                _executionButtonAnimator.ResetTrigger("ActionOn");
                _executionButtonAnimator.ResetTrigger("Skip");
                _executionButton.interactable = false;
                _skipButton.interactable = false;
            }
        }
        else if (_executionButtonSp.gameObject.activeInHierarchy)
        {
            _executionButtonSp.interactable = active;
            if (active)
                _executionButtonSpAnimator.SetTrigger("ActionOn");
            else
            {
                _executionButtonSpAnimator.ResetTrigger("ActionOn");
                // Jumps straight to the Idle state rather than waiting for a transition.
                _executionButtonSpAnimator.Play("Idle");
            }
        }
    }

    public void SetSelectedCardCount(int count)
    {
        // The rating updates when the count does not rise or is 2 or more. Example: stored 0 with
        // count 1 is ignored, stored 0 with count 2 is shown, and stored 3 with count 1 is shown.
        if (_selectedCardCount >= count || count >= 2)
        {
            _selectRating.ShowRating(count);
            _selectedCardCount = count;
        }
    }

    private void PlayClickSe(int count)
    {
        // Plays sound effect 2 count times within the same call.
        for (var index = 0; index < count; index++) PersistentSingleton<AudioManager>.I.PlaySe(2);
    }
}
