/*
 * Builds a situation card for a character through the situationCard script command. It places two
 * copies of the CharagekiSprite prefab under the first base object: one shows the character's
 * background sprite, and the other shows the character sprite with its material. Parse fills the
 * name and id fields, and Execute then reads them. Both objects are sized 1700 by 1000, start
 * inactive, and take their names from the name argument so that other commands can find them
 * later. The CharagekiManager lock is held for the whole build.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Manager;
using Minerel.Model.Master;

namespace Minerel.Charageki
{
	public class CommandSituationCard : MonoBehaviour
	{
		private const float fixedWidth = 1700.0f;
		private const float fixedHeight = 1000.0f;

		private const string backgroundSuffix = "_bg";
		/// <summary>
		/// Key-to-case table, built on the first parse and shared by all instances.
		/// </summary>
		private static Dictionary<string,int> auf = null;

		private string objectName = string.Empty;
		/// <summary>
		/// Stays -1 until an id key is given; Execute looks up the character with whatever value is
		/// here.
		/// </summary>
		private int id = -1;

		private void Start()
		{
			Register (ScriptVM.GetInstance());
		}

		public void Register(ScriptVM vm)
		{
			vm.AddCommand("situationCard" , delegate(string[] args, Program prog) 
				          {
				this.Parse(args);
				this.Execute();
			});
		}

		private void ResetParam()
		{
			this.objectName = string.Empty;

			this.id = -1;
		}

		/// <summary>
		/// 引数分割を行っています。
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void Parse(string[] args)
		{
			this.ResetParam();

			for(int i = 0 ; i < args.Length ; ++i)
			{
				var items = args[i].Split ('=');
				var key = items[0];

				if (auf == null) {
					auf = new Dictionary<string,int> {
						{ "name", 0 },
						{ "id", 1 },
					 };
				}

				int ix= -1;
				if(auf.TryGetValue(key, out ix)){
					switch(ix){
					case 0:
						this.objectName = TextFormater.FormatPath(items[1]);
						break;

					case 1:
						// int.Parse throws on a non-numeric id.
						this.id = int.Parse (items[1]);
						break;
					}
				}
			} // for i
		}

		/// <summary>
		/// CharagekiSpriteプレハブを複製してシチュエーションカードを作ります。
		/// </summary>
		private void Execute()
		{
			if(CharagekiManager.I != null)
			{
				CharagekiManager.I.SetLockState(true);
			}

			// Every early return below still releases the lock, because the release happens
			// in the finally block.
			try {
			// Every required piece is checked before anything is instantiated, so a missing one
			// logs an error and leaves the scene unchanged.
			GameObject targetObject = CommonDef.GameObjectFind (CommonDef.GetBaseObjectName(CommonDef.eBASEID.FIRST));
			if (targetObject == null) {
				Debug.LogError("base object not found.[CommandSituationCard.Execute]");
				return;
			}

			GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject> ("Prefabs/Charageki/System/CharagekiSprite");
			if(prefab == null) {
				Debug.LogError("sprite prefab loading failure.[CommandSituationCard.Execute]");
				return;
			}

			Character character = Minerel.Manager.Master.Character.Get (this.id);
			if (character == null) {
				Debug.LogError ("character not found.[id:" + this.id + "][CommandSituationCard.Execute]");
				return;
			}

			Sprite characterSprite = character.GetCharacterSprite ();
			if (characterSprite == null) {
				Debug.LogError ("character image found.[id:" + this.id + "][CommandSituationCard.Execute]");
				return;
			}

			Material characterMaterial = character.GetCharacterMaterial ();
			if (characterMaterial == null) {
				Debug.LogError ("character material found.[id:" + this.id + "][CommandSituationCard.Execute]");
				return;
			}

			Sprite backgroundSprite = character.GetBackgroundSprite ();
			if (backgroundSprite == null) {
				Debug.LogError ("background image found.[id:" + this.id + "][CommandSituationCard.Execute]");
				return;
			}

			// Create Sprite List
			GameObject bgobj = Instantiate (prefab, new Vector3 (0.0f, 0.0f, 0.0f),Quaternion.Euler (0.0f, 0.0f, 0.0f)) as GameObject;
			// サイズ
			RectTransform bgrect = bgobj.GetComponent<RectTransform>();
			bgrect.sizeDelta = new Vector2(fixedWidth, fixedHeight);
			// 親子関係
			bgobj.transform.SetParent(targetObject.transform, false);

			// スプライト名称
			bgobj.name = objectName + backgroundSuffix;
			// 画像設定
			Image bgImage = bgobj.GetComponent<Image>();
			// The background object keeps the prefab's material; only the character image gets a
			// custom one.
			bgImage.sprite = backgroundSprite;
			// 初期はオフ
			bgobj.SetActive(false);
			
			// Create Sprite List
			GameObject obj = Instantiate (prefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.Euler (0.0f, 0.0f, 0.0f)) as GameObject;
			// サイズ
			RectTransform rect = obj.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(fixedWidth, fixedHeight);
			// 親子関係
			obj.transform.SetParent(targetObject.transform, false);

			// スプライト名称
			obj.name = objectName;
			// 画像設定
			Image image = obj.GetComponent<Image>();
			// Because it is created after the background, this object is the later sibling under
			// the same parent, so UI rendering draws it on top of the background.
			image.sprite = characterSprite;
			image.material = characterMaterial;
			// 初期はオフ
			obj.SetActive(false);
			} finally {
			if(CharagekiManager.I != null)
			{
				CharagekiManager.I.SetLockState(false);
			}
			}
		}
	}
}
