/*
 * Tells the player that received gifts went over a limit and offers ways to make room. Show reads
 * the error type from the temp dialog data and shows the text for either the single or the bulk
 * character-capacity case. Awake wires four buttons: extend capacity, open the character list for
 * level-up or for selling, or just close.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
  public class GiftReceivedDialog : DialogBase<GiftReceivedDialog>
  {
    public class GiftReceivedDialogData
    {
      public GiftReceivedDialogData.ErrorType errorType;

      public enum ErrorType
      {
        NonError,
        CharacterOver,
        BulkCharacterOver,
        ItemOver,
        BulkItemOver
      }
    }

    [SerializeField] private Button middleLeftButton;
    [SerializeField] private Button middleCenterButton;
    [SerializeField] private Button middleRightButton;
    [SerializeField] private Button okButton;
    [SerializeField] private Text bulkCharaCapacityOverText;
    [SerializeField] private Text characterCapacityOverText;

    private void Awake()
    {
      this.middleLeftButton.OnOneClick(() =>
      {
        // If the player's capacity already equals the shared maximum, an OK dialog says so and
        // this dialog stays open. Otherwise this dialog closes and the capacity extension
        // confirmation opens.
        if (Minerel.Manager.SharedConstants.I.user.characterCapacity.max == Minerel.Manager.Player.User.Get.user.characterCapacity)
          DialogUtil.showOkDialog(NonMonoSingleton<Localize>.I.Get("CapacityExtensionLimitHeader"), NonMonoSingleton<Localize>.I.Get("CapacityExtensionLimitBody"));
        else
        {
          this.Close();
          DialogBase<CapacityExtensionConfirmDialog>.Open();
        }
      });

      this.middleCenterButton.OnOneClick(() =>
      {
        // The dialog closes before the scene changes to the character list.
        this.Close();
        CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Levelup);
      });

      this.middleRightButton.OnOneClick(() =>
      {
        this.Close();
        CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Sell);
      });

      this.okButton.OnOneClick(() => this.Close());
    }

    public override void Show()
    {
      GiftReceivedDialogData dialogData = Minerel.Manager.TempDataManager.DialogData.data as GiftReceivedDialogData;
      if (dialogData == null)
        return;
      // Only the two character-capacity types change the texts. Any other type, including the item
      // ones, only logs and leaves the text states as they were.
      if (dialogData.errorType == GiftReceivedDialogData.ErrorType.BulkCharacterOver)
      {
        this.bulkCharaCapacityOverText.enabled = true;
        this.characterCapacityOverText.enabled = false;
      }
      else if (dialogData.errorType == GiftReceivedDialogData.ErrorType.CharacterOver)
      {
        this.bulkCharaCapacityOverText.enabled = false;
        this.characterCapacityOverText.enabled = true;
      }
      else
        Debug.Log("Please Set Enable Error Type!");
    }
  }
}
