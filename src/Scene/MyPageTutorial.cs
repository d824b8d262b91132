/*
 * Drives the home-screen part of the tutorial. PartB records the checkpoint, shows the tutorial
 * gacha character as the backdrop and sets the tutorial order. After 1.5 seconds it shows three
 * commentary pages, then a guide finger on the game button, and finally moves to the tutorial game
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using UniRx;

namespace Minerel.Scene {
	public class MyPageTutorial : MonoBehaviour {
		[SerializeField] MypageCharacterBackImage backImage = null;
		[SerializeField] Button gameButton = null;
		[SerializeField] GameObject gameButtonAnimation;

		public void PartB() {
			TutorialManager.SeedUser();
			PersistentSingleton<TutorialManager>.I.PassageCheckPoint(Tutorial.TutorialProgress.MyPage);
			Model.Character gachaResult = PersistentSingleton<TutorialManager>.I.GachaResult;

			backImage.Set(gachaResult.CharacterMaster);

			TutorialScene.SetOrderPartB();

			Observable.Timer(TimeSpan.FromSeconds(1.5)).Subscribe(_ => {
				var commentaryData = new System.Collections.Generic.List<CommentaryData>();
				commentaryData.Add(new CommentaryData("myPage1", CommentaryPattern.String, false, false, CommentaryPosition.Bottom, false));
				commentaryData.Add(new CommentaryData("myPage2", CommentaryPattern.String, false, false, CommentaryPosition.Bottom, false));
				commentaryData.Add(new CommentaryData("myPage3", CommentaryPattern.String, false, false, CommentaryPosition.Bottom, false));
				// Nesting each step in the previous one's subscription keeps the order:
				// commentary, then finger, then scene change.
				DialogBase<TutorialCommentaryDialog, System.Collections.Generic.List<CommentaryData>, bool>.OpenAsObservable(commentaryData, false).Subscribe(b => {

					// Hidden before the finger dialog opens on the game button.
					gameButtonAnimation.SetActive(false);

					var guideData = new GuideFingerData();
					guideData.target = gameButton.gameObject;
					guideData.direction = GuideFingerData.Direction.Down;
					guideData.fingerScale = new Vector3(0.7f, 0.7f, 1f);

					DialogBase<TutorialGuideFingerDialog, GuideFingerData, Unit>.OpenAsObservable(guideData, false).Subscribe(e => {
						TutorialScene.PartBGameScene();
					});
				});
			});
		}
	}
}
