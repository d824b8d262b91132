/*
 * Plays the header's star reward animations toward fixed end points in the header. StarGet flies a
 * star from startPoint to the star end point. StarDustGet flies dust to its own end point and then
 * chains StarPieceConvert toward the star end point.
 */
namespace Minerel.Scene
{
    using System;
    using UnityEngine;

    public class HeaderStarAnimations : MonoBehaviour
    {
        [SerializeField]
        private GameObject starAnimeEndPoint;
        [SerializeField]
        private GameObject starDustAnimeEndPoint;
        [SerializeField]
        private StarPieceConvertAnimation starPieceConvert;
        [SerializeField]
        private StarGetAnimation starGet;
        [SerializeField]
        private StarGetAnimation starDustGet;

        public void StarPieceConvert(Transform transform, Action callback)
        {
            this.starPieceConvert.Play(transform, callback, this.starAnimeEndPoint.transform.position);
        }

        public void StarGet(Transform transform, Vector3 startPoint, Action callback, bool bgFlag = true)
        {
            this.starGet.Play(transform, callback, startPoint, this.starAnimeEndPoint.transform.position, bgFlag);
        }

        public void StarDustGet(Transform transform, Vector3 startPoint, Action callback)
        {
            // The caller's callback is handed on to the conversion, so it runs only after both
            // animations have finished.
            this.starDustGet.Play(transform, delegate {
                this.StarPieceConvert(transform, callback);
            }, startPoint, this.starDustAnimeEndPoint.transform.position, true);
        }
    }
}
