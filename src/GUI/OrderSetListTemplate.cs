/*
 * Draws a saved order set as a list row and lets the player overwrite, load or rename it.
 * DisplayCharacters keeps the set in setInfo, clones one character view per member into the
 * starting or bench area, and wires the buttons. A confirmed overwrite calls SetOrderSet, which
 * merges the working order from TempDataManager.OrderSetData into setInfo and stores the result as
 * JSON under the key. OrderSetKey must be set before DisplayCharacters, because the fallback title
 * reads it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Minerel.Dialog;
using Minerel.Manager;
using Minerel.Scene;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class OrderSetListTemplate : MonoBehaviour
	{
		[SerializeField] OrderSetScene orderSetScene;
		[SerializeField] GameObject orderSetCharacterTemplate;
		[SerializeField] GameObject orderSetBenchCharacterTemplate;
		[SerializeField] GameObject orderSetCharacterStamenArea;
		[SerializeField] GameObject orderSetCharacterBenchArea;
		[SerializeField] Text orderSetTitle;
		[SerializeField] Button overWriteButton;
		[SerializeField] OmniButton overReadButton;
		[SerializeField] Button titleRenameButton;

		string orderSetKey;
		public string OrderSetKey { get { return orderSetKey; } set { orderSetKey = value; } }

		/// <summary>
		/// The set last passed to DisplayCharacters. Loading hands it to the working order, and
		/// SetOrderSet writes it back.
		/// </summary>
		OrderSetScene.OrderSetTemplate setInfo;

		public void DisplayCharacters( OrderSetScene.OrderSetTemplate info )
		{
			setInfo = info;

			foreach ( var character in info.characters )
			{
				GameObject instance;

				if ( character.IsBenchMember )
				{
					instance = GameObjectUtil.Instantiate( orderSetBenchCharacterTemplate, orderSetCharacterBenchArea.transform, null );
				}
				else
				{
					instance = GameObjectUtil.Instantiate( orderSetCharacterTemplate, orderSetCharacterStamenArea.transform, null );
				}

				// Members the player no longer has get id 0 in the set itself, so they show as
				// empty slots and cannot match a nonzero captain id below.
				if ( !Manager.Player.Character.Get.characters.Select( a => a.id ).Contains( character.id ) )
				{
					character.id = 0;
				}

				var template = instance.GetComponent<OrderSetCharacterTemplate>();
				template.DisplayCharacter( character );

				if ( info.captainId == character.id )
				{
					template.DisplayCaptainIcon();
				}

				instance.SetActive( true );
			}
			orderSetTitle.text = !string.IsNullOrEmpty( info.orderSetTitle ) ? info.orderSetTitle : "オーダー" + Regex.Match( OrderSetKey, @"\d+" );

			overWriteButton.OnOneClick( () =>
			{
				OkCancelDialog.OpenAsObservable( new OkCancelDialog.Argument
				{
					title = NonMonoSingleton<Localize>.I.Get( "OrderSetOverWriteTitle" ),
					description = NonMonoSingleton<Localize>.I.Get( "OrderSetOverWriteConfirmBody" ),
					okButton = new OkCancelDialog.ButtonParameter
					{
						color = OkCancelDialog.ButtonColor.Yellow,
						text = NonMonoSingleton<Localize>.I.Get( "OverWrite" ),
					},
					cancelButton = OkCancelDialog.ButtonParameter.Cancel()
				} ).Subscribe( result =>
					 {
						 if ( result )
						 {
							 SetOrderSet();
						 }
					 } );
			} );

			overReadButton.OnClickUp( () =>
			{
				TempDataManager.OrderSetData.overrideOrderData = setInfo;
				TempDataManager.OrderSetData.set = true;
				PersistentSingleton<BackActionManager>.I.BackAction();
			} );

			// Loading stays off unless at least one member of the set is in the player's character
			// list, so a set holding only empty slots cannot be loaded.
			overReadButton.SwitchToggle( info.characters.Any( c => Minerel.Manager.Player.Character.Characters.Select( pc => pc.id ).Contains( c.id ) ) );
			overReadButton.enabled = info.characters.Any( c => Minerel.Manager.Player.Character.Characters.Select( pc => pc.id ).Contains( c.id ) );


			titleRenameButton.OnOneClick( () =>
			{
				orderSetScene.ChangeRenameView( true, orderSetTitle.text, orderSetKey );
			} );
		}

		public void SetOrderSet()
		{
			// Only the members and the captain come from the working order; the title and the
			// other fields of setInfo are kept.
			var overriteOrderSet = setInfo;

			overriteOrderSet.characters = TempDataManager.OrderSetData.overrideOrderData.characters;
			overriteOrderSet.captainId = TempDataManager.OrderSetData.overrideOrderData.captainId;
			PrefUtil.SetString( orderSetKey, Pathfinding.Serialization.JsonFx.JsonWriter.Serialize( overriteOrderSet ) );
			var orderSetTitleText = !string.IsNullOrEmpty( orderSetTitle.text ) ? orderSetTitle.text : "オーダー" + Regex.Match( OrderSetKey, @"\d+" );

			OkCancelDialog.OpenAsObservable( new OkCancelDialog.Argument
			{
				title = NonMonoSingleton<Localize>.I.Get( "OrderSetOverWriteTitle" ),
				description = string.Format( NonMonoSingleton<Localize>.I.Get( "OrderSetOverWriteBody" ), orderSetTitleText ),
				okButton = OkCancelDialog.ButtonParameter.Ok(),
				cancelButton = null
			} ).Subscribe( result =>
			 {
				 if ( result )
				 {
					 // The list is redrawn only when the dialog returns true, but open dialogs are
					 // cleared either way.
					 orderSetScene.RedrawOrderSetList();
				 }
				 DialogManager.Clear();
			 } );
		}
	}
}
