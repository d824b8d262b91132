/*
 * Manages the child nodes of a ScrollRect whose content uses a GridLayoutGroup. AddNode parents
 * each node under the content, records it in nodeInstanceList, and forwards its button clicks as
 * string ids through OnNodeButtonClicked. Filtering, sorting, broadcasting and index access all
 * work from that list, while display order follows the content's sibling order. UpdateView runs on
 * Start and after each AddNode as a hook for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI.Event;

namespace Minerel.GUI
{
    /// <summary>
    /// グリッドコンポーネント（複数個表示系）
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    [RequireComponent(typeof(RectTransform))]
    public class GridViewController : ViewController
    {
        public System.Action<string> OnNodeButtonClicked;

        protected ScrollRect cachedScrollRect;

        protected GridLayoutGroup cachedGrid;

        protected RectTransform cachedGridRectTransform;

        protected List<GameObject> nodeInstanceList = new List<GameObject>();

        public ScrollRect CachedScrollRect
        {
            get
            {
               if(cachedScrollRect == null)
               {
                   cachedScrollRect = GetComponent<ScrollRect>();
               }
               return cachedScrollRect;
            }
        }

        public GridLayoutGroup CachedGrid
        {
            get
            {
                // The grid is re-fetched on every read whenever the content exists, so a value
                // assigned through the setter is kept only while there is no content.
                if (CachedScrollRect != null && cachedScrollRect.content != null)
                {
                    cachedGrid = CachedScrollRect.content.GetComponent<GridLayoutGroup>();
                }

                return cachedGrid;
            }
            set 
            {
                cachedGrid = value;
            }
        }

        public RectTransform CachedGridRectTransform
        {
            get
            {
                if (CachedGrid != null)
                {
                    cachedGridRectTransform = CachedGrid.GetComponent<RectTransform>();
                }

                return cachedGridRectTransform;
            }
        }

        public virtual void Awake()
        {
        }

        public void Start()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            RectTransform parent = scrollRect.content;
            if (parent != null)
            {
                Image image = parent.GetComponent<Image>();
                if (image == null)
                {
                    image = parent.gameObject.AddComponent<Image>();
                    image.sprite = null;
                    image.color = new Color(0.0f, 0.0f, 0.0f, 0f);
                }
                // A fully transparent Image with raycastTarget lets pointer events on the gaps
                // between nodes hit the content, so the ScrollRect can still be dragged there.
                image.raycastTarget = true;
            }

            UpdateView();
        }

        protected override void UpdateView()
        {
        }

        /// <summary>
        /// 内部ノードを追加
        /// </summary>
        public override void AddNode(GameObject node, string id = null)
        {
            if (CachedScrollRect.content != null && node != null)
            {
                node.transform.SetParent(CachedScrollRect.content.transform);

                // ノードの初期化
                RectTransform rectTransform = node.GetComponent<RectTransform>();
                // Passing false keeps the node's local position, rotation and scale instead of
                // preserving its world placement; scale and z are then reset so the grid places it
                // flat at unit size.
                rectTransform.SetParent(CachedScrollRect.content, false);
                rectTransform.localScale = Vector3.one;
                rectTransform.localPosition = new Vector3(rectTransform.localPosition.x,
                                                          rectTransform.localPosition.y, 0.0f);

                // ボタンイベント登録
                Button btn = node.GetComponent<Button>();
                if (btn != null)
                {
                    // When no id is given, btn.name is read at click time, so renaming the button
                    // later changes the id that is sent.
                    btn.onClick.AddListener(
                        () => { OnClickNode(string.IsNullOrEmpty(id) ? btn.name : id); });
                }
                
                // Nodes are only tracked when both the content and the node exist, but UpdateView
                // runs either way.
                nodeInstanceList.Add(node);
            }

            UpdateView();
        }

        public override void DeleteAllNode()
        {
            if (nodeInstanceList == null)
            {
                return;
            }

            foreach (GameObject go in nodeInstanceList)
            {
                Destroy(go);
            }

            nodeInstanceList.Clear();
            // Destroy takes effect at the end of the frame; UnloadUnusedAssets then frees assets
            // that are no longer referenced.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 絞り込み結果を含む一覧とそれ以外のノードを取得する。
        /// </summary>
        /// <param name="predicate">絞り込みの条件を記述する Lambda 式。</param>
        /// <param name="includeNode">結果を含む GameObject の一覧</param>
        /// <param name="excludeNode">結果を含まない GameObject の一覧</param>
        public void GetFilteredList<T>(System.Func<T, bool> predicate, out List<GameObject> includeNode, out List<GameObject> excludeNode) where T : Component
        {
            // Only nodes carrying a T component are considered; a node without one lands in
            // neither output list.
            List<T> allNodes = new List<T>();
            includeNode = new List<GameObject>();
            excludeNode = new List<GameObject>();

            nodeInstanceList.ForEach(go => {
                T node = go.GetComponent<T>();
                if (node != null) { allNodes.Add(node); }
            });

            // allNodesから絞り込み
            var result = allNodes.Where(predicate).ToList();
            if (result != null && result.Count > 0)
            {
                foreach (var node in result)
                {
                    includeNode.Add(node.gameObject);
                }
            }

            // allNodesから絞り込み結果以外のノードを抽出
            var exceptNodeList = allNodes.Except(result).ToList();
            // Example: five nodes, four of them with T, and a predicate matching one give one
            // included node and three excluded nodes, with the fifth in neither list.
            if (exceptNodeList != null && exceptNodeList.Count > 0)
            {
                foreach (var node in exceptNodeList)
                {
                    excludeNode.Add(node.gameObject);
                }
            }
            allNodes = null;
        }

        public void Sort<T>(System.Comparison<T> comparison) where T : Component
        {
            List<T> allNodes = new List<T>();

            nodeInstanceList.ForEach(go => {
                T node = go.GetComponent<T>();
                if (node != null) { allNodes.Add(node); }
            });

            // 一覧をソートする
            allNodes.Sort(comparison);

            // 表示の順序を直す
            foreach (T node in allNodes)
            {
                // Reparenting each node in sorted order moves it to the last sibling, so the grid
                // lays the nodes out in sorted order, and nodes lacking T stay ahead of them.
                // nodeInstanceList keeps insertion order, so the indices used by GetNode and
                // SetActiveNodes do not follow the new display order.
                node.gameObject.transform.SetParent(null);
                node.gameObject.transform.SetParent(CachedScrollRect.content.transform);
            }

            allNodes = null;
        }

        protected void OnClickNode(string id)
        {
            Debug.Log(id);
            if (OnNodeButtonClicked != null)
            {
                OnNodeButtonClicked(id);
            }
        }

        public void BroadcastAllNodes(string eventName)
        {
            nodeInstanceList.ForEach(go => {
                // GetComponentsInChildren includes the node's own components; with this overload,
                // components on inactive objects are skipped.
                var handlers = go.GetComponentsInChildren<IGridBroadcastHandler>();
                if(handlers != null)
                {
                    foreach(var handler in handlers)
                    {
                        handler.OnGridBroadcastReceived(eventName);
                    }
                }
            });
        }

        public void AnimateNormalizedPosition(float value)
        {
            const float duration = 0.2f;
            // Horizontal scrolling wins when both axes are enabled, and nothing animates when
            // neither is; value is normalized, and on the vertical axis 1 is the top and 0 the
            // bottom.
            if (CachedScrollRect.horizontal)
            {
                DOTween.To(
                    () => CachedScrollRect.horizontalNormalizedPosition,
                    (x) => CachedScrollRect.horizontalNormalizedPosition = x,
                    value,
                    duration);
            }
            else if (CachedScrollRect.vertical)
            {
                DOTween.To(
                    () => CachedScrollRect.verticalNormalizedPosition,
                    (x) => CachedScrollRect.verticalNormalizedPosition = x,
                    value,
                    duration);
            }
        }

        public List<GameObject> GetAllNode()
        {
            // Returns the live list, so changes made by the caller affect what this controller
            // tracks.
            return nodeInstanceList;
        }

        /// <summary>
        /// index以降のノードのアクティブ状態を切り替える
        /// </summary>
        public void SetActiveNodes(int startIndex, bool active)
        {
            // Example: with ten nodes and a startIndex of 6, nodes 6 to 9 change; a startIndex at
            // or past Count changes nothing.
            for (int i = startIndex; i < nodeInstanceList.Count; i++)
            {
                nodeInstanceList[i].SetActive(active);
            }
        }

        /// <summary>
        /// n番目のノードを返す
        /// </summary>
        public GameObject GetNode(int index)
        {
            // Indices follow the order in which nodes were added; an index out of range throws.
            return nodeInstanceList[index];
        }
    }
}
