/*
 * Spawns a star animation from a prefab, then places its start point, light, catch effect and
 * header target before activating it.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Minerel.Scene
{
    // ギフト獲得時にスターを出現させて、ヘッダーに移動させるアニメ
    public class StarGetAnimation : MonoBehaviour
    {
        [SerializeField] private GameObject starGetAnimationPrefab;

        [SerializeField] private StarMoveToHeaderAnimation starHeaderAnim;

        [SerializeField] private GameObject starLight;

        [SerializeField] private GameObject starCatch;
        
        [SerializeField] private GameObject startPoint;

        // アニメ処理
        public void Play(Transform parent, Action callbackAction, Vector3 startPoint, Vector3 endPoint, bool bgFlag)
        {
            // オブジェクトを生成する
            var obj = GameObjectUtil.InstantiateWith<GiftGetStarAnimation>(starGetAnimationPrefab, parent);
            obj.Init(callbackAction, bgFlag);

            // The prefab must also carry a StarGetAnimation; the fields set below belong to the
            // new copy, not to the instance Play was called on.
            var star = obj.GetComponent<StarGetAnimation>();

            // moveTo is set before activation because the mover starts its tween in Start.
            star.starHeaderAnim.moveTo = endPoint;
            star.startPoint.transform.position = startPoint;
            star.starLight.transform.position = endPoint;
            star.starCatch.transform.position = endPoint;

            // アクティブにする
            obj.gameObject.SetActive(true);
        }
    }
}
