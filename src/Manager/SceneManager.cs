/*
 * Keeps a stack of scene Intents as navigation history and drives transitions through coroutines.
 * ChangeScene and ChangePrevious reject calls while requesting is set, rewrite the stack, and pass
 * the scene to load and the scenes to unload to LoadScene. LoadScene shows a loading screen,
 * activates the scene, unloads the old ones and initializes the new one. The requesting flag
 * blocks new requests until unloading is done, while the loading flag makes a request issued
 * during scene initialization wait for the running LoadScene to finish. At startup the initial
 * scene is pushed and the TouchEffect scene is loaded additively.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Scene;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

namespace Minerel.Manager
{
    public class SceneManager : PersistentSingleton<SceneManager>
    {
        const string MeasurementName = "SceneLoadTime";

        bool requesting = false;
        bool loading = false;

        Stack<Intent> sceneStack = new Stack<Intent>();

        public bool Requesting
        {
            get
            {
                return requesting;
            }
        }

        public SceneBase CurrentScene
        {
            get
            {
                var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                // Searches every root object of the active scene, including inactive children, and
                // returns the first SceneBase found, or null if there is none.
                foreach (var rootGameObject in activeScene.GetRootGameObjects())
                {
                    var currentScene = rootGameObject.GetComponentInChildren<SceneBase>(true);
                    if (currentScene != null)
                    {
                        return currentScene;
                    }
                }
                return null;
            }
        }

        public IEnumerable<Intent> History
        {
            get
            {
                // Returns the live stack, which enumerates from the current scene back to the
                // oldest entry.
                return sceneStack;
            }
        }

        /// <summary>
        /// シーンを変える
        /// </summary>
        public void ChangeScene(Intent intent)
        {
            if (requesting)
            {
                Debug.LogWarning("シーン遷移中です。");
                return;
            }

            requesting = true;

            StartCoroutine(ChangeSceneInternal(intent));
        }


        IEnumerator ChangeSceneInternal(Intent intent)
        {
            if (loading)
            {
                // LoadScene clears requesting before the new scene's InitializeScene runs, so a
                // transition requested from there can start while the previous LoadScene is still
                // running; this wait holds it until loading is false.
                yield return new WaitWhile(() => loading);
            }

            var unloadIntents = new List<Intent>();

            SceneBase sceneForMask = null;

            if (intent.IsAdditive)
            {
                if (sceneStack.Count > 0)
                {
                    //前のシーンにマスクを掛ける
                    sceneForMask = sceneStack.Peek().Scene.GetComponent<SceneBase>();
                }
            }
            else
            {
                // The top entry is unloaded, and it is popped only if it is marked IgnoreHistory;
                // the loop repeats down the stack. The first entry without that flag is unloaded
                // but stays in history. For example, with Title, MyPage, A(IgnoreHistory) on top,
                // A is popped and unloaded, MyPage is unloaded but kept, and Title, MyPage remain.
                while (sceneStack.Count > 0)
                {
                    var beforeIntent = sceneStack.Peek();
                    unloadIntents.Add(beforeIntent);

                    if (!beforeIntent.IgnoreHistory)
                    {
                        break;
                    }

                    sceneStack.Pop();
                }

                //同じシーンが履歴にあったら削除する
                if (sceneStack.Any(i => i.SceneType == intent.SceneType))
                {
                    // Pops down to and including the nearest entry of the target type, so the
                    // target is not pushed twice. With Title, MyPage, C on the stack and a
                    // non-additive MyPage intent, C and MyPage are popped, and the stack is Title,
                    // MyPage after the push.
                    while (sceneStack.Count > 0)
                    {
                        var beforeIntent = sceneStack.Pop();
                        if (beforeIntent.SceneType == intent.SceneType)
                        {
                            break;
                        }
                    }
                }

                if (intent.ClearHistory)
                {
                    // After clearing, the stack is rebuilt as Title, then MyPage, then the target,
                    // skipping whichever of Title or MyPage the target already is.
                    sceneStack.Clear();
                    // ClearHistoryフラグが立っているとタイトルを履歴に積む
                    // タイトルが開始地点でない場合はさらに履歴に積む
                    if (intent.SceneType != typeof(TitleScene))
                    {
                        sceneStack.Push(TitleScene.CreateIntent());

                        if (intent.SceneType != typeof(MyPageScene))
                        {
                            sceneStack.Push(MyPageScene.CreateIntent());
                        }
                    }
                }
            }

            sceneStack.Push(intent);

            //Mask()はsceneをpushした後で行う（IPbShowInfoDialogFiller対策）
            if (sceneForMask)
            {
                // The previous scene's BGM is saved before the load, but the mask is applied only
                // after LoadScene has finished.
                sceneForMask.SaveSceneBGM();
            }

            yield return LoadScene(intent, unloadIntents);

            if (sceneForMask)
            {
                sceneForMask.Mask();
            }
        }

        /// <summary>
        /// 履歴から一つ前のシーンに戻る
        /// </summary>
        public void ChangePrevious()
        {
            if (requesting)
            {
                Debug.LogWarning("シーン遷移中です。");
                return;
            }

            if (sceneStack.Count <= 1)
            {
                Debug.LogWarning("これ以上戻れません。");
                return;
            }

            requesting = true;

            StartCoroutine(ChangePreviousInternal());
        }

        IEnumerator ChangePreviousInternal()
        {
            if (loading)
            {
                yield return new WaitWhile(() => loading);
            }

            var current = sceneStack.Pop();

            Intent loadIntent = null;
            // An additive scene sits over the one below it, so going back only unmasks that scene
            // and stops the closing scene from taking input. loadIntent stays null, and LoadScene
            // reactivates the revealed scene instead of loading one.
            if (current.IsAdditive)
            {
                //前のシーンのマスクを解除する
                sceneStack.Peek().Scene.GetComponent<SceneBase>().Unmask();

                //Raycastを無効にする
                var raycaster = current.Scene.GetComponent<GraphicRaycaster>();
                if (raycaster)
                {
                    raycaster.enabled = false;
                }

            }
            else
            {
                //前のシーンを読み込み直す
                loadIntent = sceneStack.Peek();
            }

            // The popped intent is the one unloaded. For a full scene the previous entry was only
            // peeked, so it stays on the stack as the new top.
            yield return LoadScene(loadIntent, new[] { current });
        }

        IEnumerator LoadScene(Intent loadIntent, IEnumerable<Intent> unloadIntents)
        {
            // ロードの計測を開始
            string sceneName = loadIntent == null ? string.Empty : loadIntent.SceneName;
            MeasurementManager.I.StartMeasurement(MeasurementName, sceneName);

            loading = true;

            DialogManager.Clear();

            using (var loadingScreenHandler = ModalScreenManager.I.GetLoadingHandler())
            {
                // When there is no scene to load, no loading screen is shown, so an additive back
                // step only swaps the active scene.
                if (loadIntent != null)
                {
                    loadingScreenHandler.Show(loadIntent.LoadingScreenType);

                    yield return loadingScreenHandler.WaitForShown();
                }

                // 履歴が前のシーンに戻る場合、ダイアログを表示する場合がある（トーストなど）
                // その場合にシーン遷移過程でダイアログが生成される可能性があるため、破棄しておく
                DialogManager.Clear();

                //遷移先のシーンをアクティブにする（背景やカメラはこれで切り替わる）
                if (loadIntent != null)
                {
                    yield return loadIntent.LoadScene();
                    UnityEngine.SceneManagement.SceneManager.SetActiveScene(loadIntent.Scene);
                }
                else
                {
                    // The scene under the popped additive one, now at the top of the stack,
                    // becomes active again.
                    UnityEngine.SceneManagement.SceneManager.SetActiveScene(sceneStack.Peek().Scene);
                }

                //破棄するシーンを解放する
                foreach (var unloadIntent in unloadIntents)
                {
                    unloadIntent.UnloadScene();
                }

                //メモリ掃除
                System.GC.Collect();
                Resources.UnloadUnusedAssets();

                // Cleared before InitializeScene and before the loading screen handler is
                // disposed, so the new scene can request the next transition, which then waits on
                // loading.
                requesting = false;

                // 遷移直後の初期化処理
                if (loadIntent != null)
                {
                    loadIntent.InitializeScene();
                }
            }


            loading = false;

            // ロードの計測を終了
             MeasurementManager.I.StopMeasurement(MeasurementName);
        }

        /// <summary>
        /// 全シーンのアクティベートが完了した後に実行する
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void SceneManagerInitialize()
        {
            //登録されつつあるシーン（初期シーン）をスタックに積む
            var intent = Intent.CreateCurrentSceneIntent();
            if (intent != null)
            {
                // The initial scene becomes the first stack entry, so a later ChangeScene can
                // unload it and ChangePrevious can return to it.
                SceneManager.I.sceneStack.Push(intent);

                //一フレーム遅らせて初期化、負荷を分散
                var currentIntent = intent;
                Observable.NextFrame().Subscribe(_ => currentIntent.InitializeScene());
            }
        }

        [RuntimeInitializeOnLoadMethod]
        static void TouchEffectInitialize()
        {
            // Skips the additive load when TouchEffect is already the active scene.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TouchEffect")
            {
                return;
            }

            UnityEngine.SceneManagement.SceneManager.LoadScene("TouchEffect", LoadSceneMode.Additive);
        }
    }
}
