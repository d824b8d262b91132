/*
 * Holds the manual panel of the model-change input view. Start sets the scrollbar to its maximum
 * value of 1, and both mode hooks do nothing.
 */
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Minerel.Model;
using Minerel.Model.Auth;
using Minerel.Network;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Minerel.Manager;
using UnityEngine.EventSystems;
using static Minerel.Dialog.ModelChangeCommonDialog.Data;

namespace Minerel.Scene
{
    public class ModelChangeInputViewManual : MonoBehaviour, IModelChangeInputComponent
    {
        [SerializeField] ModelChangeInputView view;
        [SerializeField] Canvas canvas;
        [SerializeField] Scrollbar scrollBar;
        [SerializeField] string titleKey;

        public string TitleKey => titleKey;

        private void Start()
        {
            // Runs once when the object starts. Later activations of the panel keep whatever
            // scroll position was left.
            scrollBar.value = 1;
        }

        public void OnModeEnter()
        {
        }

        public void OnModeExit()
        {
        }
    }
}
