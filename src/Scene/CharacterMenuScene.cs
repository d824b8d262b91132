/*
 * A menu scene whose buttons each switch to another scene: the order composition scene, or the
 * character list scene opened in one of five view modes (levelup, awakening character select,
 * talent, sell or default). On start it also sends a network task for the levelup campaign and,
 * once that task succeeds, hands the player's campaign data to the magnification display.
 */
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace Minerel.Scene
{
	[SceneManifest("CharacterMenu", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
	[TipsTag("character")]
	public class CharacterMenuScene : SceneBase<CharacterMenuScene>
	{
		/**
		 * 「オーダー」ボタン
		 */
		[SerializeField] Button orderButton;
		/**
		 * 「育成」ボタン
		 */
		[SerializeField] Button levelupButton;
		/**
		 * 「覚醒」ボタン
		 */
		[SerializeField] Button awakeningButton;
		/**
		 * 「天賦の才」ボタン
		 */
		[SerializeField] Button talentButton;
		/**
		 * 「選手売却」ボタン
		 */
		[SerializeField] Button sellButton;
		/**
		 * 「選手一覧」ボタン
		 */
		[SerializeField] Button characterListButton;
		/**
		 * 「選手強化倍率」表示コンポーネント
		 */
		[SerializeField] LevelupMagnificationDisplay levelupMagnification;

		void Start()
		{
			// Each button only hands its view mode to CharacterListScene.ChangeScene; which footer
			// and list behaviour result is decided by that scene.
			orderButton.OnOneClick (() => {
				OrderCompositionScene.ChangeScene(null);
			});

			levelupButton.OnOneClick (() => {
				CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Levelup);
			});

			awakeningButton.OnOneClick (() => {
				CharacterListScene.ChangeScene(CharacterListScene.ViewMode.AwakeningCharacterSelect);
			});

			talentButton.OnOneClick (() => {
				CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Talent);
			});

			sellButton.OnOneClick (() => {
				CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Sell);
			});

			characterListButton.OnOneClick (() => {
				CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Default);
			});

			// キャラクターの育成キャンペーンの状態を取得する
			var levelupCampaignTask = new CharactersLevelupCampaignTask();
			var taskInfo = new Manager.NetworkManager.TaskListInfo(levelupCampaignTask);
			// The display is updated only from OnSuccess, so it reads Player.LevelupCampaign after
			// the task has completed; no other path in this scene updates it.
			taskInfo.OnSuccess += () => {
				levelupMagnification.SetLevelupCampaignMagnification(Manager.Player.LevelupCampaign.Get);
			};
			// The handler is attached before Connect is called, so it is in place by the time the
			// task reports success.
			PersistentSingleton<Manager.NetworkManager>.I.Connect(taskInfo);
		}
	}
}
