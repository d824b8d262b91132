/*
 * Edits an order set's title. Set loads the old name and the storage key, Start wires the input
 * field and the submit button, and Save writes the new title into the JSON stored under that key.
 * Set must be called before Save, because the key starts empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel;
using Minerel.Scene;
using UniRx.Triggers;
using UniRx;
using Minerel.Manager;
using Minerel.Dialog;

namespace Minerel.GUI
{
	public class OrderNameChange : MonoBehaviour
	{
		[SerializeField] Button submitButton;
		[SerializeField] InputField orderName;
		[SerializeField] OrderSetScene orderSetScene;
		string key = string.Empty;
		const int orderSetNameLengthLimit = 12;

		void Start()
		{
			submitButton.OnOneClick( Save );
			orderName.OnSelectAsObservable().Subscribe( _ => { PersistentSingleton<AudioManager>.I.PlaySe( 6 ); } );
			// Every edit is run through NgWords.RemoveNgWord and written back into the field; at
			// the end of editing this runs again only if Return or keypad Enter was pressed.
			orderName.onValueChanged.AddListener( inputName =>
			{
				var filterValue = NgWords.RemoveNgWord( inputName );
				orderName.text = filterValue;
			} );

			orderName.onEndEdit.AddListener( inputName =>
			{
				if ( Input.GetKeyDown( KeyCode.Return ) || Input.GetKeyDown( KeyCode.KeypadEnter ) )
				{
					var filterValue = NgWords.RemoveNgWord( inputName );
					orderName.text = filterValue;
				}
			} );
		}

		public void Set( string prevName, string setKey )
		{
			orderName.text = prevName;
			key = setKey;
		}

		public void Save()
		{
			// A name longer than 12 characters by string length only opens a limit dialog, and
			// nothing is saved.
			if ( orderName.text.Length > orderSetNameLengthLimit )
			{
				var okDialog = new OkCancelDialog.Argument
				{
					title = NonMonoSingleton<Localize>.I.Get( "OrderSetRenameLimitTitle" ),
					description = NonMonoSingleton<Localize>.I.Get( "OrderSetRenameLimitBody" ),
					okButton = OkCancelDialog.ButtonParameter.Ok(),
					cancelButton = null,
				};

				DialogBase<OkCancelDialog, OkCancelDialog.Argument>.Open( okDialog );
			}
			else
			{
				var playerPref = PrefUtil.GetString( key );
				OrderSetScene.OrderSetTemplate setContent = new OrderSetScene.OrderSetTemplate();
				// When nothing is stored under the key yet, a new template is used, so the saved
				// data holds only the title.
				if ( !string.IsNullOrEmpty( playerPref ) )
				{
					setContent = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<OrderSetScene.OrderSetTemplate>( playerPref );
				}
				setContent.orderSetTitle = orderName.text;

				OkCancelDialog.OpenAsObservable( new OkCancelDialog.Argument
				{
					title = NonMonoSingleton<Localize>.I.Get( "OrderSetRenameTitle" ),
					description = NonMonoSingleton<Localize>.I.Get( "OrderSetRenameBody" ),
					okButton = OkCancelDialog.ButtonParameter.Ok(),
					cancelButton = null,
				} ).Subscribe( result =>
				 {
					 // The write happens inside the subscription, once the dialog reports back,
					 // whatever the result; after it the rename view closes and dialogs are
					 // cleared.
					 PrefUtil.SetString( key, Pathfinding.Serialization.JsonFx.JsonWriter.Serialize( setContent ) );

					 orderSetScene.ChangeRenameView( false, string.Empty, string.Empty );
					 DialogManager.Clear();
				 } );
			}
		}
	}
}
