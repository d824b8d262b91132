/*
 * Page of the issue view that holds a scrollable manual; Start sets its scrollbar value to 1, one
 * end of the range, and both mode hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class ModelChangeIssueViewManual : MonoBehaviour, IModelChangeIssueComponent
    {
        [SerializeField]
        ModelChangeIssueView view;

        [SerializeField]
        Canvas canvas;

        [SerializeField]
        Scrollbar scrollBar;

        void Start()
        {
            scrollBar.value = 1f;
        }

        public void OnModeEnter() { }
        public void OnModeExit() { }
    }
}
