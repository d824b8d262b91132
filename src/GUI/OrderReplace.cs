/*
 * Sets up the order-replacement screen for one team character. It records the character's state
 * before the swap, pushes the saved status mode into the candidate list and both character panels,
 * and picks the position index the replacement will fill. It also wires the header switch button
 * so each click moves every view to the next display mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.GUI
{
  public class OrderReplace : MonoBehaviour
  {
		[SerializeField] private TargetCharacter	 		targetCharacter;
    [SerializeField] private ReplaceCharacterList 	replaceCharacterList;
    [SerializeField] private ReplaceTargetCharacter replaceTagetCharacter;
    [SerializeField] private CommonHeader 					commonHeader;
    private int flipModeIndex = 0;
    private CharacterStatusList.Mode statusMode;
    private List<CharacterStatusList.Mode> flipModes = new List<CharacterStatusList.Mode> {
      CharacterStatusList.Mode.Normal,
      CharacterStatusList.Mode.Status,
      CharacterStatusList.Mode.SkillGrade,
      CharacterStatusList.Mode.SuccessCard,
      CharacterStatusList.Mode.SuccessShopCard1,
      CharacterStatusList.Mode.SuccessShopCard2
    };
    
    public ReplaceCharacterList GetReplaceCharacterList
       {
       get {	return replaceCharacterList; }
    }
    
    public void SetTargetCharacter(TeamCharacter character)
    {
      // 変換前状態をUserのキャラクターリストを参照して記録
      if(character.id != 0)
      {
        // A character id of 0 marks an empty order slot, so nothing is recorded as the
        // before-state and the replacement panel is flagged as filling a blank member instead.
        TempDataManager.OrderReplaceData.orderReplaceBeforeData = character.Character;
      }
      else
      {
        replaceTagetCharacter.IsNullMember = true;
      }

      statusMode = TempDataManager.OrderData.statusListMode;
      // ステータスモードの設定
      replaceCharacterList.SetStatusMode(statusMode);

      // ターゲットとなるキャラクターデータを設定
      targetCharacter.IsPitcher = character.pitcherTurn > 0 || character.Position == Position.Index.Pitcher;
      targetCharacter.SetCharacter(character);
      
      // キャラクター並べ替えリストの作成
       replaceCharacterList.SetCharacterList(character);

      // 入れ替え対象キャラの設定
      replaceTagetCharacter.IsPitcher = character.pitcherTurn > 0 || character.Position == Position.Index.Pitcher;
      // Pitchers with a rotation turn map to their turn's slot, a pitcher without a turn goes to
      // Starting, and any other player keeps their own field position.
      if(character.pitcherTurn > 0)
      {
        replaceTagetCharacter.TargetPositionIndex = Position.GetIndexByPitcherTurn(character.PitcherTurn);
      }
      else if(character.Position == Position.Index.Pitcher)
      {
        replaceTagetCharacter.TargetPositionIndex = Position.Index.Starting;
      }
      else
      {
        replaceTagetCharacter.TargetPositionIndex = character.Position;
      }
      replaceTagetCharacter.DisplayMode(statusMode);
      targetCharacter.DisplayMode(statusMode);
      // The index starts at the mode's integer value. Each click adds one and wraps with modulo 6,
      // so from index 5 the next click gives (5+1)%6 = 0, which is Normal.
      flipModeIndex = (int)statusMode;

      // The handler updates both panels, the stored mode and the list items together, so every
      // view shows the same mode after each click.
      commonHeader.SwitchButton.OnOneClick(() =>
      {
        flipModeIndex = (flipModeIndex + 1) % flipModes.Count;
        var mode = flipModes[flipModeIndex];
        this.targetCharacter.DisplayMode(mode);
        this.replaceTagetCharacter.DisplayMode(mode);
        this.statusMode = mode;
        this.replaceCharacterList.SetStatusMode(mode);
      });
    }
  }
}
