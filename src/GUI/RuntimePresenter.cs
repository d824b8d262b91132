/*
 * Instantiates the prefab that a subclass supplies as a direct child of this object, and tags the
 * child with RuntimeContent. An existing matching child is reused, and the child is replaced when
 * the prefab changes. Inspector edits set Dirty in OnValidate, and the rebuild then happens in
 * LateUpdate. Content requests made before Awake are queued and run after the next successful
 * Present. A static stack of prefabs being instantiated is shared by nested presenters, whose
 * Awake runs inside the parent's instantiation, and it stops cycles and deep nesting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Minerel.GUI
{
    /// <summary>
    /// プレハブを実行時に生成する。
    /// </summary>
    [ExecuteInEditMode]
    public abstract class RuntimePresenter : MonoBehaviour
    {
        /// <summary>
        /// The depth check passes while the stack holds 0 to 5 prefabs, so at most six nested
        /// instantiations happen at once and the seventh is refused.
        /// </summary>
        const int DepthLimit = 5;

        /// <summary>
        /// Shared by all presenters, because a nested presenter's Present runs while its parent's
        /// prefab is still on the stack.
        /// </summary>
        static Stack<GameObject> instanceStack = new Stack<GameObject>();

        // アタッチ直後にContentにアクセスされるとnullなのでAwake前にアクセスされたらリクエストフラグを後で立てる
        bool awaked;

        RuntimeContent content;

        /// <summary>
        /// Requests queued before Awake; they are cleared without running if the content is
        /// replaced because the prefab changed.
        /// </summary>
        List<Action> delayCallbacks;

        protected abstract GameObject Prefab { get; }

        protected bool Dirty { get; private set; }

        public GameObject Content
        {
            get
            {
                if (!content)
                {
                    // Finds an existing child produced by this presenter for the current prefab,
                    // so content already saved in the scene is reused rather than duplicated.
                    content = GetContentInFirstChildren(Prefab);
                }
                return content ? content.gameObject : null;
            }
        }

        protected virtual GameObject InstantiatePrefab(GameObject prefab)
        {
            var instance = GameObjectUtil.Instantiate(prefab,
                transform);
            instance.SetActive(true);
            return instance;
        }

        /// <summary>
        /// コンテンツだけ取得します。
        /// </summary>
        public T GetContent<T>() where T : class
        {
            // Returns null when there is no content, for example when Prefab is null or
            // instantiation failed.
            var value = Content;
            if (!value)
            {
                return null;
            }
            return value.GetComponent<T>();
        }

        /// <summary>
        /// 指定したコンテンツの取得を待ち、取得したら指定したコールバックを呼び出します。
        /// </summary>
        /// <remarks>
        /// Awake中に呼び出した場合、Awake実行から一度制御を返してから呼び出されます。
        /// Awake中はコンテンツにアクセスできません。
        /// </remarks>
        public void GetContent<T>(Action<T> callback) where T : class
        {
            if (callback == null)
            {
                return;
            }

            // The callback is skipped when the content lacks a T component, so a request can
            // silently do nothing.
            var request = new Action(() =>
            {
                var value = GetContent<T>();
                if (value != null)
                {
                    callback(value);
                }
            });

            if (awaked)
            {
                // Awake後ならそのまま実行
                request();
                return;
            }

            // Awake前なら次のAwakeで実行
            if (delayCallbacks == null)
            {
                delayCallbacks = new List<Action>();
            }
            delayCallbacks.Add(request);
        }

        protected void Awake()
        {
            // A prefab asset that is not placed in a scene has an invalid scene, so awaked stays
            // false and Present instantiates nothing.
            if (gameObject.scene.IsValid())
            {
                // シーン中に新規に生成された場合
                awaked = true;
            }

            Present();
        }

        protected void OnValidate()
        {
            // Only presenters that have already awoken are marked dirty.
            if (awaked)
            {
                Dirty = true;
            }
        }

        protected void LateUpdate()
        {
            // OnValidateからLateUpdate間でしか生成できない
            if (!Dirty)
            {
                return;
            }
            Dirty = false;
            Present();
        }

        protected void OnDestroy()
        {
            // The child is destroyed together with the presenter, and the fields are reset so the
            // component holds no stale references.
            if (content)
            {
                SafeDestroy(content.gameObject);
            }
            awaked = false;
            content = null;
            delayCallbacks = null;
        }

        void Present()
        {
            if (!awaked)
            {
                return;
            }

            var prefab = Prefab;
            // The Content getter may search the children, so content left from an earlier session
            // is picked up here.
            if (Content)
            {
                // 問題なし
                if (content.prefab == prefab)
                {
                    RunDelayCallbacks();
                    return;
                }
                // prefabが変更されたので破棄
                SafeDestroy(content.gameObject);
                content = null;
                // Queued callbacks targeted the old content, so they are dropped along with it.
                if (delayCallbacks != null)
                {
                    delayCallbacks.Clear();
                }
            }

            if (!prefab)
            {
                // Pending callbacks stay queued until a prefab is available.
                return;
            }

            // 重複した場合は無限ループがおきる
            if (instanceStack.Contains(prefab))
            {
                Debug.LogWarningFormat("Prefabが循環しています。 name:{0}", prefab.name);
                return;
            }

            // 自分がリソースにアタッチされているとここで拒否する
            if (prefab == transform.root.gameObject)
            {
                Debug.LogWarningFormat("Prefabが自身を参照しています", prefab.name);
                return;
            }

            if (instanceStack.Count > DepthLimit)
            {
                // やりすぎ！
                return;
            }

            // Pushed before instantiation so that presenters awakened inside the new instance see
            // this prefab, and popped in finally so that a thrown exception does not leave it on
            // the stack.
            instanceStack.Push(prefab);
            GameObject instance = null;
            try
            {
                instance = InstantiatePrefab(prefab);
                content = instance.AddComponent<RuntimeContent>();
                content.presenter = this;
                content.prefab = prefab;
            }
            catch (Exception ex)
            {
                // If instantiation itself threw, instance is still null, and SafeDestroy's
                // edit-mode branch skips it.
                SafeDestroy(instance);
                Debug.LogException(ex);
                content = null;
            }
            finally
            {
                instanceStack.Pop();
            }

            RunDelayCallbacks();

            return;

        }

        void RunDelayCallbacks()
        {
            if (delayCallbacks != null)
            {
                // The count is read once and the list cleared afterwards, so each queued request
                // runs exactly once.
                for (int i = 0, count = delayCallbacks.Count; i < count; i++)
                {
                    delayCallbacks[i]();
                }
                delayCallbacks.Clear();
            }
        }

        RuntimeContent GetContentInFirstChildren(GameObject prefab)
        {
            // Enumerating a Transform visits only its direct children, so deeper descendants are
            // never matched.
            return transform.OfType<Transform>()
                .Select(c => c.GetComponent<RuntimeContent>())
                .FirstOrDefault(c =>
                    c && c.prefab && c.presenter == this && c.prefab == prefab
                );
        }

        static void SafeDestroy(GameObject gameObject)
        {
            // Destroy is deferred to the end of the frame in play mode; outside play mode only
            // DestroyImmediate takes effect.
            if (Application.isPlaying)
            {
                Object.Destroy(gameObject);
            }
            else if (gameObject)
            {
                Object.DestroyImmediate(gameObject);
            }
        }
    }
}
