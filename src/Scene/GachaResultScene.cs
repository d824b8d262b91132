/*
 * Hosts the gacha result screen. SceneStart either runs the tutorial intro before the draw
 * animation or plays the animation at once. When the animation completes it is hidden and the
 * argument goes to GachaResultView. The header stays hidden from Awake until the view raises
 * OnResultShown. The back key is ignored while the animation object is active.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minerel.Scene {
    [GUI.SceneManifest("GachaResult", IgnoreHistory = true, LoadingScreenType = GUI.LoadingScreen.ScreenType.Opaque)]
    public class GachaResultScene : GUI.SceneBase<GachaResultScene, GachaResultScene.Argument> {

        [SerializeField]
        private GachaResultView view;

        [SerializeField]
        private GUI.CommonHeader commonHeader;

		[SerializeField]
		private GachaAnimation gachaAnimation;

		[SerializeField]
		private TutorialGachaView tutorialView;

        public void Awake(){
            commonHeader.gameObject.SetActive(false);
            MainCamera.backgroundColor = Color.white;
            view.OnResultShown += () => {
                commonHeader.gameObject.SetActive(true);
            };
        }

        /// <summary>
        /// Back navigation is blocked while the draw animation is still in the hierarchy.
        /// </summary>
        public override void SceneBackKeyDelegate() {
            if(!gachaAnimation.gameObject.activeInHierarchy){
                base.SceneBackKeyDelegate();
            }
        }

        /// <summary>
        /// Background music starts only after the base unmask has run.
        /// </summary>
        public override void Unmask(){
            base.Unmask();
            PersistentSingleton<Minerel.Manager.AudioManager>.I.PlayBgm(23, true, false);

        }

        /// <summary>
        /// Data passed into the scene; isTutorial picks the path in SceneStart and in
        /// GachaResultView.Show.
        /// </summary>
        public class Argument {
            public List<Model.Character> characters;
			public Model.Gacha gacha;
			public Model.GachaVariation gachaVariation;
			public bool isTutorial;
        }

		public override void SceneStart(Argument arg) {
			if(arg.isTutorial) {
				Tutorial(arg);
			}else {
				PlayAnimation(arg);
			}
		}

		void PlayAnimation(Argument arg) {
			GachaAnimation.Argument gachaAnimationArg = new GachaAnimation.Argument();

			gachaAnimationArg.characters = new List<Model.Character>();
			// The animation gets its own copy of the list, and the view still receives the
			// original arg.characters.
			gachaAnimationArg.characters.AddRange(arg.characters);
			gachaAnimationArg.onComplete = () => {
				gachaAnimation.gameObject.SetActive(false);
				view.Show(arg);
			};

			gachaAnimation.SceneStart(gachaAnimationArg);
		}

		/// <summary>
		/// The draw animation starts only from the tutorial view's completion callback.
		/// </summary>
		void Tutorial(Argument arg) {
			tutorialView.gameObject.SetActive(true);
			tutorialView.Show(() => {
				PlayAnimation(arg);
			});
		}
    }
}
