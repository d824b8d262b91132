/*
 * Plays a timed animation for one character after making sure its standing-image asset bundle has
 * been downloaded. PlayAnimationWith stores the argument and starts a coroutine. The coroutine
 * instantiates the prefab under this transform, waits delayTime and passes the character id to the
 * standing-image controller. It then waits timeToDestroy, destroys the instance and calls
 * onFinishEvent. The stored argument is read again after each wait, so replacing it during a run
 * changes that run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.GUI
{
    public class WorryingAmimationCreator : MonoBehaviour
    {
        public class Argument
        {
            public int characterId;
            public float delayTime;
            public float timeToDestroy;
            public Action onFinishEvent;
        }

        /// <summary>
        /// The character id is formatted as two digits: id 5 gives
        /// "Episode/CharaPrefab/chara10500".
        /// </summary>
        private const string StandingImagePath = "Episode/CharaPrefab/chara1{0:D2}00";
        private Argument argument;

        [SerializeField] private GameObject animationPrefab;

        public void PlayAnimationWith(Argument arg)
        {
            argument = arg;
            StartCoroutine(PlayAnimationWithDelay());
        }

        IEnumerator WaitAndDestroy(float waitTime, GameObject animObject)
        {
            yield return new WaitForSeconds(waitTime);
            UnityEngine.Object.Destroy(animObject);
        }

        private IEnumerator PlayAnimationWithDelay()
        {
            yield return DownloadStandingImageAsset();

            var animObject = GameObjectUtil.Instantiate(this.animationPrefab, this.transform, null);
            animObject.SetActive(true);

            yield return new WaitForSeconds(argument.delayTime);

            var standImageController = animObject.GetComponent<WorryingStandingImageController>();
            if (standImageController != null)
            {
                standImageController.Set(argument.characterId);
            }

            // Yielding the nested enumerator runs it to the end first, so onFinishEvent fires only
            // after the instance has been destroyed.
            yield return WaitAndDestroy(argument.timeToDestroy, animObject);

            if (argument.onFinishEvent != null)
            {
                argument.onFinishEvent();
            }
        }

        IEnumerator DownloadStandingImageAsset()
        {
            string imagePath = string.Format(StandingImagePath, argument.characterId);
            bool downloading = true;

            // The success and error callbacks both just clear the flag, so a failed download still
            // lets the animation go on.
            AssetBundleManager.DownloadAssetBundlesByResourcePaths(new List<string> { imagePath },
                () => { downloading = false; },
                (Exception error) => { downloading = false; },
                LoadingScreen.ScreenType.Transparent);

            yield return new WaitWhile(() => downloading);
        }
    }
}
