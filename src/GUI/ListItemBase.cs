/*
 * Base for list entries: exposes an inspector-assigned Button and a SetData hook that does nothing
 * unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class ListItemBase : MonoBehaviour
    {
        [SerializeField]
        private Button button;

        public Button Button
        {
            get { return button; }
        }

        public virtual void SetData(object value) { }
    }
}
