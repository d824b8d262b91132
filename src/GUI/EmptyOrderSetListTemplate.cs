/*
 * Builds one list row for an order set slot and wires its record, rename, overwrite and load
 * buttons. SetEmpty stores the slot key, sets the title and bench icons, and registers the button
 * handlers. Recording and a confirmed overwrite both end in SetOrderSet, which writes the working
 * order held in TempDataManager.OrderSetData as JSON under the key and then asks the scene to
 * redraw the list. Loading goes the other way: it copies this slot's data into that shared working
 * order and steps back out of the screen.
 */
using System;
using System.Collections.Generic;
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
	public class EmptyOrderSetListTemplate : MonoBehaviour
	{
		[SerializeField] OrderSetScene orderSetScene;
		[SerializeField] Button RecordButton;
		[SerializeField] Button titleRenameButton;
		[SerializeField] Text orderSetTitle;
		[SerializeField] GameObject submitOnlyOption;
		[SerializeField] GameObject submitAndCallOption;
		[SerializeField] Button overWriteButton;
		[SerializeField] Button overReadButton;
		[SerializeField] List<CharacterListItem> benchMember;

		string orderSetKey;
		/// <summary>
		/// Storage key for this slot. SetOrderSet writes under it, and the fallback title takes its
		/// digits.
		/// </summary>
		public string OrderSetKey { get { return orderSetKey; } set { orderSetKey = value; } }

		public void SetEmpty( OrderSetScene.OrderSetTemplate setInfo, string key )
		{
			orderSetKey = key;

			// With no saved title, the label is the fixed prefix plus the first run of digits in
			// the key, so key "OrderSet3" gives the prefix followed by 3, and a key with no digits
			// gives the bare prefix.
			if ( string.IsNullOrEmpty( setInfo.orderSetTitle ) )
			{
				orderSetTitle.text = "オーダー" + Regex.Match( key, @"\d+" );
			}
			else
			{
				orderSetTitle.text = setInfo.orderSetTitle;
			}

			if ( setInfo.characters != null )
			{
				var benchMemberList = setInfo.characters.Where( a => a.IsBenchMember );
				// The index is taken before empty slots (id 0) are filtered out, so each member
				// keeps its position among all bench entries; with entries 0 and 2 filled and
				// entry 1 empty, slots 0 and 2 are shown and slot 1 stays hidden.
				benchMemberList.Select( (character, i) =>
				{
					return new { characters = character, benchIndex = i };
				} ).Where( a => a.characters.id != 0 ).ToObservable().Subscribe( a =>
				{
					benchMember[a.benchIndex].SetCharacter( a.characters.Character );
					benchMember[a.benchIndex].gameObject.SetActive( true );
				} );

				// The option shown depends on whether any bench entries exist at all, empty ones
				// included.
				if ( benchMemberList.Any() )
				{
					submitAndCallOption.SetActive( true );
				}
				else
				{
					submitOnlyOption.SetActive( true );
				}
			}

			RecordButton.OnOneClick( () =>
			{
				// Recording needs at least one member in the working order; otherwise a sound and
				// an error dialog are shown and nothing is written.
				if ( TempDataManager.OrderSetData.hasAnyMember() )
				{
					SetOrderSet();
				}
				else
				{
					PersistentSingleton<AudioManager>.I.PlaySe( "se_005" );
					DialogUtil.showOkDialog(
						NonMonoSingleton<Localize>.I.Get( "OrderSetRecordErrorTitle" ),
						NonMonoSingleton<Localize>.I.Get( "OrderSetRecordErrorBody" )
						);
				}
			} );

			titleRenameButton.OnOneClick( () =>
			{
				orderSetScene.ChangeRenameView( true, orderSetTitle.text, orderSetKey );
			} );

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
					cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
				} ).Subscribe( result =>
				{
					if ( result )
					{
						SetOrderSet();
					}
				} );
			} );

			overReadButton.OnOneClick( () =>
			{
				TempDataManager.OrderSetData.overrideOrderData = setInfo;
				TempDataManager.OrderSetData.set = true;
				PersistentSingleton<BackActionManager>.I.BackAction();
			} );
		}

		public void SetOrderSet()
		{
			// Stores the whole working order, not this slot's earlier data, replacing whatever the
			// key held.
			PrefUtil.SetString( orderSetKey, Pathfinding.Serialization.JsonFx.JsonWriter.Serialize( TempDataManager.OrderSetData.overrideOrderData ) );

			var createdOrderSetTitle = !string.IsNullOrEmpty( orderSetTitle.text ) ? orderSetTitle.text : "オーダー" + Regex.Match( OrderSetKey, @"\d+" );

			OkCancelDialog.OpenAsObservable( new OkCancelDialog.Argument
			{
				title = NonMonoSingleton<Localize>.I.Get( "OrderSetRecordTitle" ),
				description = string.Format( NonMonoSingleton<Localize>.I.Get( "OrderSetRecordBody" ), createdOrderSetTitle ),
				okButton = OkCancelDialog.ButtonParameter.Ok(),
				cancelButton = null
			} ).Subscribe( result =>
			 {
				 // The redraw runs whatever the dialog returns, since the dialog offers only an OK
				 // button.
				 orderSetScene.RedrawOrderSetList();
			 } );
		}
	}
}
