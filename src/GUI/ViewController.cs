/*
 * Abstract base for views on a RectTransform that lazily caches that transform and leaves adding
 * nodes, clearing them and refreshing the view to subclasses.
 */
using UnityEngine;

namespace Minerel.GUI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class ViewController : MonoBehaviour
    {
        protected RectTransform cachedRect;
        public RectTransform CachedRect
        {
            get
            {
                // Unity treats a destroyed component as null here, so a fresh lookup follows.
                if (cachedRect == null)
                {
                    cachedRect = GetComponent<RectTransform>();
                }

                return cachedRect;
            }
        }

        public abstract void AddNode(GameObject node, string id = null);

        public abstract void DeleteAllNode();

        protected abstract void UpdateView();
    }
}
