/*
 * Tweens its object to moveTo when Start runs, so moveTo must be set before then.
 */
using DG.Tweening;
using UnityEngine;

namespace Minerel.Scene
{
    // 指定された座標に移動するアニメ
    public class StarMoveToHeaderAnimation : MonoBehaviour
    {
        // 移動する座標
        public Vector3 moveTo { get; set; }

        // ディレイ秒数
        [SerializeField]
        private float delay;
        
        // ループ回数
        [SerializeField]
        private int loops;
        

        // 初期化
        public void Start()
        {
            // Half-second ease-out move with the inspector's delay and loop count; in DOTween, -1
            // loops repeats forever.
            transform.DOMove(moveTo, 0.5f)
                .SetDelay(delay)
                .SetEase(Ease.OutQuad)
                .SetLoops(loops)
                .Play();
        }
    }
}
