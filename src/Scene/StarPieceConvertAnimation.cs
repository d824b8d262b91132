/*
 * Converts star pieces into a star on the server, then plays the conversion animation. Play either
 * calls the callback at once, shows an error and then calls it, or hands it to the spawned
 * animation on success.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using UnityEngine;

namespace Minerel.Scene
{
    // スターピースをスターに変換するアニメ
    public class StarPieceConvertAnimation : MonoBehaviour
    {
        [SerializeField]
        private GameObject starCompAnimationPrefab;

        [SerializeField]
        private StarMoveToHeaderAnimation starHeaderAnim;

        [SerializeField]
        private GameObject starLight;

        [SerializeField]
        private GameObject starCatch;

        // アニメ処理
        public void Play(Transform parent, Action callbackAction, Vector3 headerStar)
        {
            // スターかけらがスター変換レート未満の場合はスキップする
            if (Player.User.IsNull() || Player.User.Get.user.starPiece < SharedConstants.I.user.starPieceExchaneRate)
            {
                // Example: with an exchange rate of 10, a player holding 9 pieces, or no loaded
                // user, gets the callback at once and no request is sent.
                callbackAction.Invoke();
                return;
            }

            var task = new StarPiecesConvertTask();
            var taskInfo = new NetworkManager.TaskListInfo(task);

            taskInfo.OnError += (response) =>
            {
                // エラー表示
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("Error"), response.errorMessage, null, null, true
                );
                // The caller still continues after a failed request, once the error dialog has
                // been opened.
                callbackAction?.Invoke();
            };

            taskInfo.OnSuccess += () =>
            {
                // 変換アニメーションを開始する
                PlayAnimation(parent, () => { callbackAction?.Invoke(); }, headerStar);
            };

            PersistentSingleton<NetworkManager>.I.Connect(taskInfo);
        }

        private void PlayAnimation(Transform parent, Action callbackAction, Vector3 headerStar)
        {
            // オブジェクトを生成する
            var obj = GameObjectUtil.InstantiateWith<GiftGetStarAnimation>(starCompAnimationPrefab, parent);
            obj.Init(callbackAction, true);

            // As with the star-get animation, the prefab must carry this component, and only the
            // spawned copy's references are positioned.
            var star = obj.GetComponent<StarPieceConvertAnimation>();

            star.starHeaderAnim.moveTo = headerStar;
            star.starLight.transform.position = headerStar;
            star.starCatch.transform.position = headerStar;

            // アクティブにする
            obj.gameObject.SetActive(true);
        }
    }
}
