/*
 * Shows, stacks and hides dialog prefabs loaded from the Dialog resource folder, reusing hidden
 * instances per type when a dialog allows caching. Shown dialogs sit in a list whose last entry is
 * the front one. After every show or close, one shared mask object is moved under the front dialog
 * as its first child, or destroyed when no dialog is left. Arguments and results travel through
 * the IArgumentedDialog and IObservableDialog interfaces on top of the plain ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Tutorial;
using UniRx;

namespace Minerel.Manager
{
    public static class DialogManager
    {
        private const string MaskObjectPrefabPath = "UI/DialogMask";

        /// <summary>
        /// Dialogs in show order; the last entry is the front dialog, and an entry stays here until
        /// CloseDialog or CloseAll removes it.
        /// </summary>
        private static List<DialogBase> _activeDialogs = new List<DialogBase>();
        /// <summary>
        /// For each dialog type, every instance created with CacheAllow set, shown or hidden;
        /// GetFreeDialog picks one that is not in _activeDialogs.
        /// </summary>
        private static Dictionary<Type, List<DialogBase>> _dialogCache = new Dictionary<Type, List<DialogBase>>();

        private static UnityEngine.GameObject _maskObject;

        /// <summary>
        /// ダイアログ背後を覆うマスクオブジェクトを取得します。
        /// </summary>
        public static UnityEngine.GameObject MaskObject
        {
            get {
                // Unity's null check also treats a destroyed mask as missing, so a fresh one is
                // instantiated after ResetDialogMask has destroyed the old one.
                if (_maskObject == null) {
                    var prefab = ResourceManager.I.LoadObject<UnityEngine.GameObject>(MaskObjectPrefabPath);
                    _maskObject = GameObjectUtil.Instantiate(prefab);
                }

                return _maskObject;
            }
        }
        
        /// <summary>
        /// 最前面に表示されているダイアログを取得します。(１周期前のフレームの情報であることに注意)
        /// </summary>
        public static DialogBase FrontDialog
        {
            get {
                return _activeDialogs.Count() <= 0 ? null : _activeDialogs[_activeDialogs.Count() - 1];
            }
        }
        
        /// <summary>
        /// 指定した型のダイアログを表示します。
        /// </summary>
        /// <param name="dialogType"></param>
        /// <param name="isSystemDialog"></param>
        /// <returns></returns>
        public static DialogBase ShowDialog(Type dialogType, bool isSystemDialog = false)
        {
            //チュートリアル中はメニューリボン表示を止める
            if (!TutorialData.GetTutorialFinished() && dialogType == typeof(Scene.GlobalMenuDialog)) {
                // A blocked tutorial menu returns null just like a missing prefab, so callers must
                // handle null in both cases.
                return null;     
            }
            
            //非表示で待機しているダイアログがあれば取得、無ければ生成
            var dialog = GetFreeDialog(dialogType);
            if (dialog == null) {
                return null;
            }

            //ダイアログを起動
            dialog.Init(isSystemDialog);
            // The dialog is added before ResetDialogMask so that the mask is parented under this
            // new front dialog.
            _activeDialogs.Add(dialog);
            ResetDialogMask();
            dialog.Show();
            TempDataManager.DialogData.Clear();

            return dialog;
        }

        /// <summary>
        /// 引数付き型のダイアログを表示します。
        /// </summary>
        /// <param name="dialogType"></param>
        /// <param name="argument"></param>
        /// <param name="isSystemDialog"></param>
        /// <typeparam name="TArgument"></typeparam>
        /// <returns></returns>
        public static DialogBase ShowDialog<TArgument>(Type dialogType, TArgument argument, bool isSystemDialog = false)
        {
            var dialog = ShowDialog(dialogType, isSystemDialog);
            if (dialog == null) {
                return null;
            }

            var argumentedDialog = dialog as IArgumentedDialog<TArgument>;
            if (argumentedDialog != null) {
                // Show(argument) runs after the plain Show inside ShowDialog, when the dialog is
                // already registered as the front dialog.
                argumentedDialog.Show(argument);
            }

            return dialog;
        }

        public static IObservable<TReturn> ShowDialogAsObservable<TArgument, TReturn>
            (Type dialogType, TArgument argument, bool isSystemDialog = false)
        {
            // The dialog opens on each subscription, not when this method is called. If it cannot
            // be shown or does not implement IObservableDialog, the observer receives neither
            // values nor completion from here.
            return Observable.Create<TReturn>(observer => {
                DialogBase dialog = DialogManager.ShowDialog(dialogType, argument, isSystemDialog);
                if (dialog == null) {
                    return Disposable.Empty;
                }

                var responseDialog = dialog as IObservableDialog<TReturn>;
                if (responseDialog != null) {
                    return responseDialog.OnReturnObservable().Subscribe(observer);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// 表示中のダイアログを非表示にします。
        /// </summary>
        /// <param name="dialog">Dialog.</param>
        public static void CloseDialog(DialogBase dialog)
        {
            //非表示にする
            dialog.Hide();
            // Deactivating after Hide leaves a cacheable instance in _dialogCache, where
            // GetFreeDialog can reuse it.
            dialog.gameObject.SetActive(false);

            //表示中ダイアログ情報から削除する
            _activeDialogs.Remove(dialog);
            ResetDialogMask();

            //キャッシュ許可されていない場合は削除する
            if (dialog.CacheAllow == false) {
                // Non-cacheable dialogs were never added to _dialogCache, so destroying them here
                // leaves no entry behind.
                UnityEngine.Object.Destroy(dialog.gameObject);
            }
        }

        /// <summary>
        /// 表示中のすべてのダイアログを非表示にします。
        /// </summary>
        public static void CloseAll()
        {
            foreach (var dialog in _activeDialogs) {
                if (dialog != null) {
                    dialog.Hide();
                    dialog.gameObject.SetActive(false);
                }
            }

            // No CacheAllow check is made here, so instances are only hidden and deactivated.
            // ResetDialogMask then finds no front dialog and destroys the mask.
            _activeDialogs.Clear();
            ResetDialogMask();
        }

        /// <summary>
        /// 表示しているダイアログと、保持しているダイアログキャッシュをすべて破棄します。
        /// </summary>
        public static void Clear()
        {
            foreach (var dialogList in _dialogCache.Values) {
                if (dialogList == null) {
                    continue;
                }

                foreach (var dialog in dialogList) {
                    if (dialog == null) {
                        continue;
                    }

                    // Unload pairs with the Load that GetFreeDialog ran when it created the
                    // instance.
                    dialog.Unload();
                    UnityEngine.Object.Destroy(dialog.gameObject);
                }

                dialogList.Clear();
            }

            _dialogCache.Clear();
        }

        /// <summary>
        /// 非表示で待機しているダイアログがあれば取得し、無ければ新規で作成する。
        /// </summary>
        /// <returns>The free dialog.</returns>
        /// <param name="prefabType">Prefab type.</param>
        private static DialogBase GetFreeDialog(Type prefabType)
        {
            DialogBase dialog = null;

            //有効なキャッシュを検索し、キャッシュがあれば取得。
            List<DialogBase> caches;
            // Destroyed instances compare equal to null in Unity, so the RemoveAll below drops
            // them before a hidden instance is searched for.
            if (_dialogCache.TryGetValue(prefabType, out caches)) {
                //null dialogを削除
                caches.RemoveAll(cached => cached == null);

                //現在表示されていないダイアログを検索する
                dialog = caches.Find(cached => _activeDialogs.Contains(cached) == false);

                //表示していないダイアログがあれば、すぐにreturn
                if (dialog != null) {
                    return dialog;
                }
            }

            //キャッシュが無い場合は生成する。
            dialog = CreateDialog(prefabType);
            if (dialog == null) {
                return null;
            }

            //重複有無
            if (dialog.CacheAllow) {
                // Showing a second dialog of the same type while the first is still up creates
                // another instance, so that type's cache list grows to 2.
                if (caches != null) {
                    //キャッシュの追加をする。
                    caches.Add(dialog);
                }
                else {
                    //初めてダイアログを生成した場合は新規にキャッシュを登録する。
                    _dialogCache.Add(prefabType, new List<DialogBase>() { dialog });
                }
            }

            // Load runs only for a newly created instance; reused instances return earlier without
            // it.
            dialog.Load();

            return dialog;
        }

        /// <summary>
        /// ダイアログを作成する
        /// </summary>
        /// <returns>The dialog.</returns>
        /// <param name="prefabType">Prefab type.</param>
        private static DialogBase CreateDialog(Type prefabType)
        {
            // The prefab name must match the class name; for example GlobalMenuDialog loads from
            // Dialog/GlobalMenuDialog.
            string path = "Dialog/" + prefabType.Name;
            var prefab = ResourceManager.I.LoadObject<UnityEngine.GameObject>(path);
            if (prefab == null) {
                UnityEngine.Debug.Log("Dialog prefab not found. prefabPath = " + path);
                return null;
            }
            var dialog = GameObjectUtil.InstantiateWith<DialogBase>(prefab);
            if (dialog == null) {
                UnityEngine.Debug.Log("Dialog component not found.");
                return null;
            }

            return dialog;
        }

        /// <summary>
        /// ダイアログマスクの親と表示順をリセットする
        /// </summary>
        private static void ResetDialogMask()
        {
            var dialog = DialogManager.FrontDialog;
            // Sibling index 0 makes the mask the first child, so it renders behind the dialog's
            // own content. Passing false to SetParent keeps the mask's local transform values.
            if (dialog) {
                DialogManager.MaskObject.SetActive(true);
                DialogManager.MaskObject.transform.SetParent(dialog.transform, false);
                DialogManager.MaskObject.transform.SetSiblingIndex(0);
                return;
            }

            // With no dialog left, the mask is destroyed and the field cleared, so the next show
            // builds it again through MaskObject.
            if (_maskObject) {
                GameObjectUtil.Destroy(_maskObject);
                _maskObject = null;
            }
        }

        /// <summary>
        /// ダイアログマスクを非表示にする
        /// </summary>
        internal static void HideDialogMask()
        {
            // Only deactivates; the next ResetDialogMask call activates the mask again if a dialog
            // is in front.
            if (_maskObject != null) {
                _maskObject.SetActive(false);
            }
        }
    }
}
