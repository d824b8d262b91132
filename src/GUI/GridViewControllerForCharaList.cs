/*
 * Shows a character selection grid by recycling a fixed set of row prefabs, seven item slots each,
 * inside a ScrollRect content, so any number of characters needs only prefabs.Length rows.
 * SetInitNodes splits the list from SetCharacterList into rows keyed from 0, sizes the content and
 * fills the rows it has. Update then watches the content position and moves the top row to the
 * bottom, or the bottom row to the top, starting UpdateCharacter to refill the moved row from its
 * key. A rebuild is Refresh, then SetCharacterList, then SetInitNodes. Callers plug in behavior
 * through the public Action fields, and SyncNodeAnimations restarts every item's animators
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.Scene;
using System.Linq;
using Minerel.Tutorial;
using Minerel.Model.Master;
using DG.Tweening;

namespace Minerel.GUI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(ScrollRect))]
    /// <summary>
    /// キャラ選択のテーブル表示コントローラー
    /// GridView
    /// </summary>
    public class GridViewControllerForCharaList : MonoBehaviour
    {
        /// <summary>
        /// Each entry is one on-screen row and must carry a CharacterListItemRectangularPrefabs
        /// component whose items are that row's slots. The count of entries is GetLowCount.
        /// </summary>
        [SerializeField] GameObject[] prefabs;

        /// <summary>
        /// キャラ一覧画面
        /// </summary>
        [SerializeField] CharacterListScene view;

        /// <summary>
        /// キャラがクリックされたときの処理
        /// </summary>
        public Action<CharacterListItemRectangular> OnNodeButtonClicked;

        /// <summary>
        /// キャラが長押しされたときの処理
        /// </summary>
        public Action<CharacterListItemRectangular> OnNodeButtonLongTapped;

        /// <summary>
        /// ノードにキャラをセットしたときの初期化処理
        /// </summary>
        public Action<CharacterListItemRectangular> OnInitActionInNodeSet;

        /// <summary>
        /// キャラ状態をセットした直後の処理
        /// </summary>
        public Action OnInitActionJustAfterCharaSet;

        /// <summary>
        /// キャラ情報をアイテムに反映する処理
        /// </summary>
        public Action<CharacterListElement, CharacterListItemRectangular> SetCharacterInfo;

        /// <summary>
        /// 表示しているノードのリスト
        /// </summary>
        LinkedList<Node>                              nodeList         = new LinkedList<Node>();

        /// <summary>
        /// 行ごとのキャラの状態
        /// </summary>
        Dictionary<int, List<CharacterListElement>> lowCharacters    = new Dictionary<int, List<CharacterListElement>>();

        /// <summary>
        /// 表示しているキャラクターのリスト
        /// </summary>
        List<Minerel.Model.Character>               characters       = new List<Minerel.Model.Character>();

        /// <summary>
        /// RectTransformで設定されているNodeそれぞれの位置用
        /// </summary>
        float[]                                     nodeInitPositionY = null;
        
        /// <summary>
        /// 現在のキャラの表示キー
        /// </summary>
        int currentDisplayKey = 0;

        /// <summary>
        /// ScrollRectのキャッシュ
        /// </summary>
        protected ScrollRect                        cachedScrollRect;
                                                    
        /// <summary>
        /// ScrollRectのTransForm
        /// </summary>
        protected RectTransform                     cachedScrollRectTransForm;

        /// <summary>
        /// スクロールバーのキャッシュ
        /// </summary>
        protected Scrollbar                         cachedVerticalScrollBar;

        /// <summary>
        /// スクロールするときの調整だよ
        /// </summary>
        [SerializeField] float scrollOffset;
        
        /// <summary>
        /// スクロールの調整だよ
        /// ワンループするときの隙間を調整する
        /// </summary>
        [SerializeField] float offset;
        /// <summary>
        /// Scroll distance already handled by row moves. ScrollToDown subtracts one row height and
        /// ScrollToUp adds one, and Update compares the live content position against it.
        /// </summary>
        float prevMoveValue;


        /// <summary>
        /// 一時的に記録するところだよ
        /// </summary>
        List<CharacterListElement> prevCharacterListElement = null;
        /// <summary>
        /// Data rows times 214 plus scrollOffset, set by SetScrollRange. Update uses it to stop
        /// moving rows past the last data row.
        /// </summary>
        float scrollHeight { get; set; }


        /// <summary>
        /// 表示しているキャラの状態を一覧で取得する。
        /// </summary>
        public List<CharacterListElement> GetCharacters()
        {
            // Returns a new list but the same element objects, so flag changes made through it
            // reach the rows.
            List<CharacterListElement> charList = new List<CharacterListElement>();

            foreach (List<CharacterListElement> lows in lowCharacters.Values)
            {
                foreach (CharacterListElement charaState in lows)
                {
                    charList.Add(charaState);
                }
            }

            return charList;
        }

        /// <summary>
        /// 行ごとのキャラの状態を取得する。
        /// </summary>
        public Dictionary<int, List<CharacterListElement>> GetCharactersDictionary()
        {
            // Returns the live dictionary, which Refresh clears in place.
            return lowCharacters;
        }
        
        /// <summary>
        /// 一個のキャラを探してきたりするよ
        /// </summary>
        public CharacterListElement FindCharacterListStatus(ulong charaId)
        {
            foreach (List<CharacterListElement> states in lowCharacters.Values)
            {
                foreach (CharacterListElement state in states)
                {
                    // Bench-removal slots have no Chara and are skipped. The first element with a
                    // matching id is returned, and null if none matches.
                    if (state.Chara == null) continue;
                    if (state.Chara.id == charaId)
                    {
                        return state;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// 表示キャラクター一覧のセット
        /// </summary>
        public void SetCharacterList(List<Model.Character> charas)
        {
            // Only the reference is stored; nothing is built until SetInitNodes.
            characters = charas;
        }

        /// <summary>
        /// cachedScrollRectを取得する。
        /// </summary>
        public ScrollRect CachedScrollRect
        {
            get
            {
                if (cachedScrollRect == null)
                {
                    // Looked up once and kept. The RequireComponent attribute makes sure a
                    // ScrollRect is present.
                    cachedScrollRect = GetComponent<ScrollRect>();
                }

                return cachedScrollRect;
            }
        }

        /// <summary>
        /// cachedScrollRectのTransformwo取得する。
        /// </summary>
        public RectTransform CachedScrollRectTransForm
        {
            get
            {
                if (cachedScrollRectTransForm == null)
                {
                    cachedScrollRectTransForm = CachedScrollRect.GetComponent<RectTransform>();
                }

                return cachedScrollRectTransForm;
            }
        }

        /// <summary>
        /// cachedVerticalScrollBarを取得する。
        /// </summary>
        public Scrollbar CachedVerticalScrollBar
        {
            get
            {
                if (cachedVerticalScrollBar == null)
                {
                    cachedVerticalScrollBar = CachedScrollRect.verticalScrollbar;
                }

                return cachedVerticalScrollBar;
            }
        }
	
        /// <summary>
        /// プレハブ一つの高さを取得する。
        /// </summary>
        public float GetPrefabHeight()
        {
            // Fixed row height. Every row move, the content size and Update's thresholds are
            // multiples of it, so rows stay aligned only if it equals the spacing of the row
            // prefabs.
            return 214f;
        }

        /// <summary>
        /// スクロール範囲を指定するだよ。
        /// </summary>
        private float GetScrollOffset()
        {
            return scrollOffset;
        }

        /// <summary>
        /// スクロール範囲の余白を取得する
        /// </summary>
        private float GetOffset()
        {
            return offset;
        }

        /// <summary>
        /// 1行あたりの表示数を返す
        /// </summary>
        private int GetContentsCountForLow()
        {
            // Slots per row. A new row key starts after every seventh character, so 16 characters
            // give rows 0 and 1 with seven each and row 2 with two.
            return 7;
        }

	    /// <summary>
        /// 行数（ノードのプレハブ数）を返す
        /// </summary>
        private int GetLowCount()
        {
            // Rows of prefabs on screen, not rows of data.
            return prefabs.Length;
        }


        /// <summary>
        /// Awake
        /// </summary>
        public virtual void Awake()
        {
            // Records each row's starting y so SetInitNodesCoroutine can put rows back after
            // scrolling has moved them.
            nodeInitPositionY = new float[GetLowCount()];
            for (int i = 0; i < nodeInitPositionY.Length; i++)
            {
                nodeInitPositionY[i] = prefabs[i].transform.localPosition.y;
            }
        }

        /// <summary>
        /// start
        /// </summary>
        public void Start()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            RectTransform scrollRectContent = scrollRect.content;
            
            if (scrollRectContent != null)
            {
                // A fully transparent Image makes the content itself a raycast target, so drags
                // that start in gaps between items still reach the ScrollRect.
                Image rImg = scrollRectContent.GetComponent<Image>();
                if (rImg == null)
                {
                    rImg = scrollRectContent.gameObject.AddComponent<Image>();
                    rImg.sprite = null;
                    rImg.color = new Color(0f, 0f, 0f, 0f);
                }
                rImg.raycastTarget = true;
            }
        }        

        /// <summary>
        /// すべてのターゲットの削除指定を解除する
        /// </summary>
        public void ClearAllTargetObject()
        {
            // Only the items currently in the prefab rows are touched; the elements'
            // IsDeleteTarget flags are cleared separately by ClearAllTargetFlag.
            foreach (var node in prefabs)
            {
                var objs = node.GetComponent<CharacterListItemRectangularPrefabs>().GetPrefabs();

                foreach (var obj in objs)
                {
                    obj.SetSelectedDeleteTarget();
                    obj.SetSelectedReplaceOrderTarget();
                }
            }

            // A coroutine cannot start on an inactive object, so the animator resync is skipped
            // then.
            if (!gameObject.activeInHierarchy) { return; }

            StartCoroutine(SyncNodeAnimations(true));
        }

        /// <summary>
        /// すべてのロックアイコンを正しい状態にリセットする
        /// </summary>
        public void ResetAllLockObject()
        {
            foreach (var node in prefabs)
            {
                var objs = node.GetComponent<CharacterListItemRectangularPrefabs>().GetPrefabs();

                foreach (var obj in objs)
                {
                    // The icon follows only the model's favorite flag, without the team membership
                    // that IsLock also counts.
                    obj.SetLockObjectActive(obj.Model.favorite);
                }
            }

            if (!gameObject.activeInHierarchy) { return; }

            StartCoroutine(SyncNodeAnimations(true));
        }

        /// <summary>
        /// ノードの初期化
        /// それぞれのノードが何段目であるかを設定する
        /// 当初のコンテンツの表示をセットする
        /// </summary>
        public void SetInitNodes()
        {
            StartCoroutine(SetInitNodesCoroutine());
        }

        /// <summary>
        /// 初期化のコルーチン
        /// </summary>
        private IEnumerator SetInitNodesCoroutine()
        {
            // A transparent loading screen stays up while slots fill across several frames.
            LoadingScreen.Handler loadingHandler = ModalScreenManager.I.GetLoadingHandler();
            if (loadingHandler != null)
            {
                loadingHandler.Show(LoadingScreen.ScreenType.Transparent);
            }

            // Must run before SetScrollRange, which reads the number of rows built here. Because
            // Dictionary.Add throws on an existing key, lowCharacters must have been cleared by
            // Refresh before a second init.
            InitCharacterListState();

            SetScrollRange();
            int key = 0;

            for (int goSuffix = 0; goSuffix < GetLowCount(); goSuffix++)
            {
                var clirprefabs = prefabs[goSuffix].GetComponent<CharacterListItemRectangularPrefabs>().GetPrefabs();
                foreach (var pre in clirprefabs)
                {
                    // Every slot is hidden and one frame passes, so content from a previous list
                    // is not seen while refilling.
                    pre.gameObject.SetActive(false);
                }
            }

            yield return null;


            for (int goSuffix = 0; goSuffix < GetLowCount(); goSuffix++)
            {
                var pos = prefabs[goSuffix].transform.localPosition;
                prefabs[goSuffix].transform.localPosition = new Vector3(pos.x, nodeInitPositionY[goSuffix], pos.z);

                var node = new Node();
                node.NodeObject = prefabs[goSuffix];
                // Rows are added in prefabs order, top first. Update treats First as the topmost
                // row and Last as the bottom one.
                nodeList.AddLast(node);

                var clirprefabs = prefabs[goSuffix].GetComponent<CharacterListItemRectangularPrefabs>().GetPrefabs();

                // With fewer data rows than prefab rows, the extra rows get nodes but keep their
                // slots hidden. For example, 10 characters give keys 0 and 1, so with four prefab
                // rows the last two stay empty.
                if (!lowCharacters.ContainsKey(key))
                {
                    continue;
                }

                var charas = lowCharacters[key];
                for (int rectPrefabSuffix = 0; rectPrefabSuffix < clirprefabs.Length; rectPrefabSuffix++)
                {
                    // The last data row may be short. With 16 characters, five of row 2's seven
                    // slots are hidden.
                    if (charas.Count <= rectPrefabSuffix)
                    {
                        clirprefabs[rectPrefabSuffix].gameObject.SetActive(false);
                        continue;
                    }

                    SetCharacterInfo(charas[rectPrefabSuffix], clirprefabs[rectPrefabSuffix]);

                    Button button = clirprefabs[rectPrefabSuffix].GetComponent<Button>();
                    if (button == null)
                    {
                        button = clirprefabs[rectPrefabSuffix].gameObject.AddComponent<Button>();
                    }
                    // Handlers are attached only here and read the item component at click time,
                    // so a recycled slot reports whichever character it currently shows.
                    button.OnOneClickThis(clickedButton =>
                    {
                        CharacterListItemRectangular charaItem = clickedButton.gameObject.GetComponent<CharacterListItemRectangular>();
                        if (OnNodeButtonClicked != null)
                        {
                            OnNodeButtonClicked(charaItem);
                        }
                    });

                    button.OnLongPressThis(longPressedButton =>
                    {
                        CharacterListItemRectangular charaItem = longPressedButton.gameObject.GetComponent<CharacterListItemRectangular>();
                        if (OnNodeButtonLongTapped != null)
                        {
                            OnNodeButtonLongTapped(charaItem);
                        }
                    });

                    SetLockFlag(clirprefabs[rectPrefabSuffix], charas[rectPrefabSuffix].IsLocked);
                    SetVisibleLevelupBonusObjects(clirprefabs[rectPrefabSuffix]);
                    clirprefabs[rectPrefabSuffix].SetActiveLoadingMask(false);

                    if (OnInitActionInNodeSet != null)
                    {
                        OnInitActionInNodeSet(clirprefabs[rectPrefabSuffix]);
                    }

                    // Any change to an item's look restarts all item animators together.
                    clirprefabs[rectPrefabSuffix].OnChangeAppearance = () =>
                    {
                        StartSyncNodeAnimations(true);
                    };

                    clirprefabs[rectPrefabSuffix].gameObject.SetActive(true);

                    // Fills one slot per frame.
                    yield return null;
                }

                key++;
            }

            // Waits for the nested coroutine to finish the animator resync before the loading
            // screen is dismissed.
            yield return SyncNodeAnimations(true);

            loadingHandler.Dispose();
        }

        /// <summary>
        /// キャラクター一覧の状態更新
        /// </summary>
        private void InitCharacterListState()
        {
            // Wraps each character in an element whose Id is its list index. A null entry becomes
            // a bench-removal slot with no Chara, and IsLock returns false for it.
            int key = 0;
            int prefIndex = 0;
            List<CharacterListElement> charas = new List<CharacterListElement>();

            for (int i = 0; i < characters.Count; i++)
            {
                CharacterListElement element = new CharacterListElement();
                if (characters[i] == null)
                {
                    element.IsBenchSetOffFlag = true;
                }
                else
                {
                    element.Chara = characters[i];
                }
                element.Id = i;
                element.IsLocked = IsLock(element.Chara);
                element.PrefabId = prefIndex;
                charas.Add(element);
                // Closes a row after every seventh element.
                if ((i + 1) % GetContentsCountForLow() == 0)
                {
                    lowCharacters.Add(key, charas);
                    charas = new List<CharacterListElement>();
                    key++;
                }
                // PrefabId cycles through 0 to rows×7−1. With four prefab rows it runs 0..27 and
                // wraps to 0 for the 29th character. Because rows recycle in order, character i
                // lands in prefab row (i/7)%rows at slot i%7, which is exactly this index.
                prefIndex = prefIndex == GetLowCount() * GetContentsCountForLow() - 1 ? 0 : prefIndex + 1;
            }

            // Keeps a partial last row.
            if (charas.Count > 0)
            {
                lowCharacters.Add(key, charas);
            }

            //記録しておいたnullChara以外の配列のIsOrderReplaceTargetを格納しなおす
            if (prevCharacterListElement != null)
            {
                foreach (var state in prevCharacterListElement)
                {
                    if (state.Chara == null) continue;

                    var element = FindCharacterListStatus(state.Chara.id);
                    if (element == null) continue;

                    element.IsOrderReplaceTarget = state.IsOrderReplaceTarget;
                }
            }

            if (OnInitActionJustAfterCharaSet != null)
            {
                OnInitActionJustAfterCharaSet();
            }
        }

        /// <summary>
        /// レベルアップボーナスの表示を設定する
        /// </summary>
        private void SetVisibleLevelupBonusObjects(CharacterListItemRectangular charaItem)
        {
            if (view == null)
            {
                return;
            }

            // Bonus indicators are handled only on the level-up material selection screen.
            if (view.GetCurrentViewMode() != CharacterListScene.ViewMode.LevelupCharacterSelect)
            {
                return;
            }

            // A locked item cannot be a material, so its bonus is hidden instead of computed.
            if (charaItem.GetCharacterListStatus.IsLocked)
            {
                charaItem.SetInvisibleLevelupBonusObjects();
                return;
            }

            var selectedBaseChara = Player.Character.GetCharacterById(view.GetArg.levelup.baseCharacterId);
            var state = charaItem.GetCharacterListStatus;
            // The bonus is computed against the base character whose id comes from the view's
            // arguments.
            charaItem.SetMaterialLevelupBonusIndication(state.Chara.GetLevelupBonus(selectedBaseChara));
        }

        /// <summary>
        /// ロック状態か調べるよ
        /// </summary>
        public bool IsLock(Model.Character character)
        {
            // A null character, meaning a bench slot, and a missing view both count as unlocked.
            if (character == null)
            {
                return false;
            }

            if (view == null)
            {
                return false;
            }

            if (view.GetCurrentViewMode() == CharacterListScene.ViewMode.Lock || view.GetCurrentViewMode() == CharacterListScene.ViewMode.None)
            {
                // On the lock and default screens only the favorite flag locks a character.
                return character.favorite;
            }

            // On the other screens a member of the current team order is locked too, even when it
            // is not a favorite.
            var teamCharacter = Player.Team.Get.order.characters.Find(oc => oc.id == character.id);
            return character.favorite || teamCharacter != null;
        }

        /// <summary>
        /// ロックフラグを設定
        /// </summary>
        private void SetLockFlag(CharacterListItemRectangular charaItem, bool lockFlag)
        {
            if (view == null)
            {
                return;
            }

            // On these screens the lock icon is left as it is, neither shown nor hidden.
            if (view.GetCurrentViewMode() == CharacterListScene.ViewMode.Talent ||
                view.GetCurrentViewMode() == CharacterListScene.ViewMode.Levelup ||
                view.GetCurrentViewMode() == CharacterListScene.ViewMode.None ||
                view.GetCurrentViewMode() == CharacterListScene.ViewMode.AwakeningCharacterSelect)
            {
                return;
            }

            charaItem.SetLockObjectActive(lockFlag);
        }

        /// <summary>
        /// すべてのノードのキャラクターアイテムに鍵アイコンを設定する
        /// </summary>
        public void SetAllNodeLockIcon()
        {
            for (int lpsuffix = 0; lpsuffix < GetLowCount(); lpsuffix++)
            {
                var clirprefabs = prefabs[lpsuffix].GetComponent<CharacterListItemRectangularPrefabs>().GetPrefabs();

                foreach (var obj in clirprefabs)
                {
                    var state = obj.GetCharacterListStatus;
                    if (state == null)
                    {
                        continue;
                    }

                    // On the default screen icons are always off; elsewhere they follow the
                    // element's IsLocked. Unlike SetLockFlag, this also applies to the Talent,
                    // Levelup and AwakeningCharacterSelect screens.
                    if (view.GetCurrentViewMode() == CharacterListScene.ViewMode.None)
                    {
                        obj.SetLockObjectActive(false);
                        continue;
                    }

                    obj.SetLockObjectActive(state.IsLocked);
                }

            }

            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(SyncNodeAnimations(true));
            }
        }

        /// <summary>
        /// スクロールの範囲の調整をするよ
        /// </summary>
        private void SetScrollRange()
        {
            var scrollRectContent = CachedScrollRect.content.GetComponent<RectTransform>();
            // For example, 16 characters make 3 rows, so scrollHeight is 642 plus scrollOffset.
            // The content is made larger by offset as well, which Update's limits do not include,
            // leaving space after the last row.
            scrollHeight = GetPrefabHeight() * lowCharacters.Count + GetScrollOffset();
            scrollRectContent.sizeDelta = new Vector2(scrollRectContent.sizeDelta.x, scrollHeight + GetOffset());
        }

        /// <summary>
        /// Nodeを次に表示するかとか更新するよ
        /// </summary>
        private void Update()
        {
            // Nothing runs until SetInitNodesCoroutine has registered the nodes.
            if (nodeList == null || nodeList.Count == 0) { return; }

            // This holds once the content has moved two row heights past the last handled point:
            // the first time at a content y of 428, then at 642, and so on. The loop allows
            // several moves in one frame on a fast fling.
            while (-CachedScrollRect.content.anchoredPosition.y - prevMoveValue <= -(GetPrefabHeight() * 2f))
            {
                // Stops when the top row, moved down by all rows' height, would land at or below
                // the last data row's position.
                if (nodeList.First.Value.NodeObject.transform.localPosition.y - (GetPrefabHeight() * GetLowCount()) <= (-scrollHeight + GetPrefabHeight()))
                {
                    break;
                }

                ScrollToDown();
            }

            // Holds once the content is scrolled back up to the point where the last downward move
            // happened. After one move, for example, prevMoveValue is −214, so this triggers when
            // y falls to 214.
            while (-CachedScrollRect.content.anchoredPosition.y - prevMoveValue >= 0f)
            {
                var node = nodeList.Last.Value.NodeObject;
                // Stops when the bottom row, moved up by all rows' height, would land above the
                // content top.
                if (node.transform.localPosition.y + (GetPrefabHeight() * GetLowCount()) >= 0f)
                {
                    break;
                }

                ScrollToUp();
            }
        }

        /// <summary>
        /// 下にスクロールすることを実現する。
        /// </summary>
        private void ScrollToDown()
        {
            prevMoveValue -= GetPrefabHeight();
            var node = nodeList.First.Value;
            nodeList.RemoveFirst();
            nodeList.AddLast(node);

            //下端に持っていくと一個下をロードしなきゃいけないので
            var nextKey = currentDisplayKey + GetLowCount();
            // The refill runs over the coming frames while the row is moved now. With
            // currentDisplayKey 0 and four rows, the moved row shows data row 4.
            var ie = UpdateCharacter(nextKey, node);
            StartCoroutine(ie);

            //下端にもっていくよ
            float offset = -GetPrefabHeight() * GetLowCount();
            // Moves the row down by all rows' height, for example 856 with four rows, placing it
            // just below the previous bottom row.
            node.SetLocalTransForm(offset);

            //現在のキーを更新
            currentDisplayKey++;
        }

        /// <summary>
        /// 上スクロールを実行したときの処理
        /// </summary>
        private void ScrollToUp()
        {
            // currentDisplayKey always names the data row of the top node, so the row moved to the
            // top shows the row before it.
            prevMoveValue += GetPrefabHeight();
            var node = nodeList.Last.Value;
            nodeList.RemoveLast();
            nodeList.AddFirst(node);

            //スクロールが実行されたときに次に出るところ。１段上。
            var showKey = currentDisplayKey - 1;
            var ie = UpdateCharacter(showKey, node);
            StartCoroutine(ie);

            //頭端にもっていく
            float offset = GetPrefabHeight() * GetLowCount();
            node.SetLocalTransForm(offset);

            //現在のキーを更新
            currentDisplayKey--;
        }

        /// <summary>
        /// 置き換えるCharacterを探して、NodeにSetしたり行う。
        /// </summary>
        private IEnumerator UpdateCharacter(int key, Node node)
        {
            List<CharacterListElement> chara = new List<CharacterListElement>();
            // A key outside the data, such as the row past the last one, leaves the moved row
            // showing its old content.
            if (!lowCharacters.ContainsKey(key))
            {
                yield break;
            }

            chara = lowCharacters[key];

            var prefabs = node.GetPrefabs();

            //全部しっかりSetActiveしておかないと切れたりします
            for (int i = 0; i < prefabs.Length; i++)
            {
                prefabs[i].gameObject.SetActive(true);
            }

            //エフェクトのSetActiveをtrue
            yield return node.SetActiveNodeMasks(true);

            //Nodeのアニメーションを止める
            yield return SyncNodeAnimations(false);

            for (int i = 0; i < prefabs.Length; i++)
            {
                if (chara.Count > i)
                {
                    prefabs[i].gameObject.SetActive(true);
                    var ie = SetCharacterItem(chara[i], prefabs[i], node);
                    StartCoroutine(ie);
                    yield return null;
                }
                else
                {
                    // Slots past the end of a short last row are hidden.
                    prefabs[i].gameObject.SetActive(false);
                    yield return null;
                }
            }

            //エフェクトのSetActiveをfalse
            yield return node.SetActiveNodeMasks(false);

            //Nodeのアニメーションを再開
            yield return SyncNodeAnimations(true);
        }

        /// <summary>
        /// charaItemにキャラクターの情報をセットする
        /// </summary>
        private IEnumerator SetCharacterItem(CharacterListElement cState, CharacterListItemRectangular charaItem, Node node)
        {
            // Repeats the init path's per-slot steps. Buttons, OnInitActionInNodeSet and
            // OnChangeAppearance stay attached to the slot from init and are not set again.
            SetCharacterInfo(cState, charaItem);
            SetLockFlag(charaItem, cState.IsLocked);
            SetVisibleLevelupBonusObjects(charaItem);
            yield return null;
        }

        /// <summary>
        /// すべてを初期化しています
        /// </summary>
        public void Refresh()
        {
            // Stops any pending refill and the init coroutine so none write into the rows being
            // cleared.
            StopAllCoroutines();
            prevCharacterListElement = new List<CharacterListElement>();
            // This snapshot is read by the next InitCharacterListState to restore order-replace
            // selections.
            prevCharacterListElement = GetCharacters();
            // A value of 1 on a vertical scrollbar is the top.
            CachedVerticalScrollBar.value = 1f;
            currentDisplayKey = 0;
            prevMoveValue = 0f;
            if (nodeList != null)
            {
                // Nodes are registered again by the next SetInitNodes.
                nodeList.Clear();
            }
            if (lowCharacters != null)
            {
                lowCharacters.Clear();
            }
            if (characters != null)
            {
                // Clears the very list given to SetCharacterList, since only its reference was
                // stored.
                characters.Clear();
            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 削除対象フラグをすべて解除する
        /// </summary>
        public void ClearAllTargetFlag()
        {
            foreach (KeyValuePair<int, List<CharacterListElement>> pair in lowCharacters)
            {
                List<CharacterListElement> cle = pair.Value;
                foreach (CharacterListElement ccle in cle)
                {
                    // Only the data changes. On-screen items keep their look until
                    // ClearAllTargetObject runs or the row is refilled.
                    ccle.IsDeleteTarget = false;
                }
            }
        }

        /// <summary>
        /// ロックフラグをすべて解除する
        /// </summary>
        public void ClearAllLockFlag()
        {
            foreach (KeyValuePair<int, List<CharacterListElement>> pair in lowCharacters)
            {
                List<CharacterListElement> cle = pair.Value;
                foreach (CharacterListElement ccle in cle)
                {
                    // Only the data changes; on-screen icons stay as they are.
                    ccle.IsLocked = false;
                }
            }
        }

        /// <summary>
        /// 指定したキャラのロック状態だけを更新する
        /// </summary>
        public void UpdateSpecificCharacterLock(ulong id, bool newLockFlag)
        {
            // Only on-screen items change. The element's IsLocked is left as it is, so
            // SetCharacterItem applies the stored value again when the row is refilled.
            foreach (Node node in nodeList)
            {
                var objs = node.GetPrefabs();

                foreach (var charaItem in objs)
                {
                    CharacterListElement state = charaItem.GetCharacterListStatus;
                    if (state == null || state.Chara == null)
                    {
                        continue;
                    }

                    // Slots that remove a bench assignment have no Chara and were skipped above.
                    if (state.Chara.id != id)
                    {
                        continue;
                    }

                    // When a character is unlocked on the material selection screen, its bonus
                    // indication is shown again.
                    if (view.GetCurrentViewMode() == CharacterListScene.ViewMode.LevelupCharacterSelect && !newLockFlag)
                    {
                        var selectedBaseChara = Player.Character.GetCharacterById(view.GetArg.levelup.baseCharacterId);
                        if (selectedBaseChara != null)
                        {
                            charaItem.SetMaterialLevelupBonusIndication(state.Chara.GetLevelupBonus(selectedBaseChara));
                        }
                    }

                    charaItem.SetLockObjectActive(newLockFlag);
                }
            }
        }

        /// <summary>
        /// Public entry point that item OnChangeAppearance callbacks use to restart all animators.
        /// </summary>
        public void StartSyncNodeAnimations(bool enabled)
        {
            StartCoroutine(SyncNodeAnimations(enabled));
        }

        /// <summary>
        /// すべてのノードのアニメーションの再生状態を揃える
        /// </summary>
        private IEnumerator SyncNodeAnimations(bool enabled)
        {
            // All the work runs in the first step. The trailing yield only makes the method a
            // coroutine that callers can wait on.
            foreach (Node node in nodeList)
            {
                var clirPrefabs = node.GetPrefabs();
                foreach (var charaItem in clirPrefabs)
                {
                    Animator animator = charaItem.GetConditionIconAnimator();
                    SetNodeAnimation(animator, charaItem, enabled);

                    animator = charaItem.GetLockAnimator();
                    SetNodeAnimation(animator, charaItem, enabled);

                    animator = charaItem.GetDeleteTarget();
                    SetNodeAnimation(animator, charaItem, enabled);

                    animator = charaItem.GetDeleteTargetWithNumberAnimator();
                    SetNodeAnimation(animator, charaItem, enabled);

                    animator = charaItem.GetLevelUpBonusAnimator(charaItem.GetBonusSuffix());
                    SetNodeAnimation(animator, charaItem, enabled);
                }
            }
            
            yield return null;
        }

        private void SetNodeAnimation(Animator animator, CharacterListItemRectangular charaItem, bool enabled)
        {
            if (animator == null)
            {
                return;
            }

            // Restarting the current state from time 0 keeps every active item's animation in the
            // same phase. Inactive animators are not played, only switched.
            if (enabled && animator.gameObject.activeInHierarchy)
            {
                // normalizedTimeを0に戻す
                AnimatorStateInfo stateinfo = animator.GetCurrentAnimatorStateInfo(0);
                animator.Play(stateinfo.shortNameHash, 0, 0f); // t == 0.0f : normalizedTime = 0f
            }

            charaItem.SetEnableSomethingAnimator(animator, enabled);
        }
    }

	/// <summary>
	/// 一つのキャラの状態を表すクラス
    /// </summary>
    public class CharacterListElement
	{
        /// <summary>
        /// リスト内での位置
        /// </summary>
		public int Id;

        /// <summary>
        /// Prefabの頭から何番目か
        /// </summary>
		public int PrefabId;

        /// <summary>
        /// キャラクターモデル
        /// </summary>
		public Model.Character Chara;

        /// <summary>
        /// お気に入りか？みたいな
        /// </summary>
		public bool IsLocked;

        /// <summary>
        /// 消去キャラのみを選択することを識別するのに使うフラグだよ
        /// </summary>
        public bool IsDeleteTarget;

        /// <summary>
        /// 順序入れ替え選択がされているか
        /// </summary>
        public bool IsOrderReplaceTarget;

        /// <summary>
        /// 特性、国、学年いずれかのマスクが張られているかの識別フラグ
        /// </summary>
        public bool IsHaveMaskType;

        /// <summary>
        /// 控えを外すフラグだよ
        /// </summary>
        public bool IsBenchSetOffFlag;

        /// <summary>
        /// 消去キャラを何番目に消すかを決めるフラグ
        /// </summary>
        public int DeleteFlagNumber;

        public CharacterListElement()
		{
		}
	}

    /// <summary>
    /// 一段ごとのオブジェクトの管理
    /// </summary>
    public class Node
    {
        /// <summary>
        /// 段のオブジェクト
        /// </summary>
        public GameObject NodeObject;

        public Node()
        { }

        /// <summary>
        /// CharacterListItemRectangularPrefabsにアタッチされている、CLIRを全配列で返します。
        /// </summary>
        public CharacterListItemRectangular[] GetPrefabs()
        {
            // Looks the component up again on each call.
            return NodeObject.GetComponent<CharacterListItemRectangularPrefabs>().GetPrefabs();
        }

        /// <summary>
        /// ノードの位置を指定した分だけ縦にずらす
        /// </summary>
        public void SetLocalTransForm(float offsetY)
        {
            // The shift is relative, so successive moves add up.
            NodeObject.transform.localPosition
                = new Vector3(NodeObject.transform.localPosition.x, NodeObject.transform.localPosition.y + offsetY, NodeObject.transform.localPosition.z);
        }

        /// <summary>
        /// ローディングマスクのアクティブ状態を、各NodeのCharactorItemに対して設定する
        /// </summary>
        public bool SetActiveNodeMasks(bool isActive)
        {
            var cs = GetPrefabs();
            foreach (var c in cs)
            {
                c.SetActiveLoadingMask(isActive);
            }

            // Always true. Callers yield on the result, which in a Unity coroutine waits one frame
            // after the masks change.
            return true;
        }
    }
}
