/*
 * Builds the list of characters that can replace a chosen order member and decides which ones are
 * blocked. SetCharacterList fills four mask id lists from TempDataManager.OrderData and the
 * player's characters, then filters, sorts and hands the result to the grid. As the grid fills
 * each cell, DisplayItem checks the mask lists in priority order and Set styles the cell and
 * installs the tap handlers. Tapping an unmasked character stores it as orderReplaceAfterData and
 * flips ReplaceTargetCharacter.IsSet, which the scene uses to enable its decide button. The
 * current statusMode is shared by every cell and the replacement panel.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Scene.CharacterList;
using Minerel.Manager;
using Minerel.Scene;
using UniRx;
using DG.Tweening;

namespace Minerel.GUI
{
  public class ReplaceCharacterList : MonoBehaviour
  {
    [SerializeField] private GameObject SetOffCharacterButton;
    [SerializeField] private Text characterAmoountText;
    // キャラクタリストグリッドビュー
    [SerializeField] private GridViewControllerForCharaList listGridView;
    [SerializeField] private CommonHeader commonHeader;
    [SerializeField] private ReplaceTargetCharacter replaceTargetCharacter;
    [SerializeField] private Sprite samePlayerImage;
    [SerializeField] private Sprite notPitcherImage;
    [SerializeField] private Sprite notFielderImage;

    // 現在のステータスモード
    private Minerel.GUI.CharacterStatusList.Mode statusMode;

    // 現在の条件
    private Conditions currentCondition;

    // 表示中のキャラクター一覧
    private List<Character> currentCharacterList = new List<Character>();

    // ベンチメンバーかどうか
    private bool isBenchMember;
    
    // 前に指定したキャラ
    private ulong prevTargetCharacterId = 0;

    // マスクタイプ
    public enum MaskType
    {
      None,
      Stamen,
      SamePlayer,
      NotPitcher,
      CannotSetStamen
    }

    // おきかえるキャラクターがスタメンにいる場合にマスクするためのリスト
    private List<ulong> maskCharacterListInStamen = new List<ulong>();

    // スターティングメンバーと同じ球団の選手をマスクするためのリスト
    private List<ulong> maskCharacterListSamePlayer = new List<ulong>();
    
    // 投手以外をマスクするためのリスト
    private List<ulong> maskCharacterListNotPitcher = new List<ulong>();
    
    // オーダーに入れられないキャラクターをマスクするリスト
    private List<ulong> maskCharacterListCantSetStamen = new List<ulong>();

    public GridViewControllerForCharaList GetListGridView()
    {
      return this.listGridView;
    }

    public CharacterStatusList.Mode GetStatusMode
    {
      get { return statusMode; }
    }

    /// <summary>
    /// 表示しているキャラクター一覧にステータスモードを適応させる。
    /// </summary>
    /// <param name="mode">現在のステータスモード</param>
    public void SetStatusMode(CharacterStatusList.Mode mode)
    {
      statusMode = mode;
      // Only cells that already exist under the grid are updated here, with animation on. Cells
      // built later pick up the same mode through the SetItemMode calls in the grid callbacks.
      var items = listGridView.transform.GetComponentsInChildren<CharacterListItemRectangular>();
      foreach(var item in items)
      {
        SetItemMode(item, true);
      }
    }
    
    /// <summary>
    /// 指定キャラクターに対して、OrderDataを元にキャラクターリストを作成する。
    /// </summary>
    /// <param name="targetCharacter">指定したいキャラクター。</param>
    public void SetCharacterList (TeamCharacter targetCharacter)
    {
      var characters = Player.Character.Characters;

      this.isBenchMember = targetCharacter.IsBenchMember;

      // おきかえるキャラクターがスタメンにいる場合にマスクするためのリストを作成する。
      TempDataManager.OrderData.orderList.ToObservable()
        .Where(a => a.id != 0)
        .Subscribe(a => {
          // Every filled order slot is added, including the target itself, so the target shows in
          // the list with the Stamen band.
          this.maskCharacterListInStamen.Add(a.Character.id);
        });

      // スターティングメンバーと同じ球団の選手をマスクするためのリストを作成する。
      characters.ToObservable()
        .Where(a => TempDataManager.OrderData.orderList
          .Where(orderList => orderList.id != 0)
          .Where(orderlist => orderlist.id != targetCharacter.id)
          .Select(orderNotId0List => orderNotId0List.Character.CharacterMaster.groupId)
          .ToList()
          .Contains(a.CharacterMaster.groupId))
        .Subscribe(a => {
          // A character is masked when its master groupId equals the groupId of any filled order
          // slot other than the target. For example, with the target at id 5 (group 10) and
          // another member at id 7 (group 20), every character in group 20 is masked and group 10
          // stays open. Members already in the order also land here, but DisplayItem checks the
          // Stamen mask first.
          this.maskCharacterListSamePlayer.Add(a.id);
        });

      // A pitcher slot blocks all non-pitchers, and a starting fielder slot blocks all pitchers. A
      // bench fielder gets no position-based mask at all.
      if(targetCharacter.Position == Position.Index.Pitcher || targetCharacter.pitcherTurn > 0)
      {
        // 投手の場合は、投手以外には置き換えられないように一覧をマスクする。
        characters.ToObservable()
          .Where(a => a.IsPitcher() == false)
          .Subscribe(a => {
            this.maskCharacterListNotPitcher.Add(a.id);
          });
      }
      else
      {
        // スタメンの時は投手をマスクする。
        if(targetCharacter.IsBenchMember == false)
        {
          characters.ToObservable()
            .Where(a => a.IsPitcher() == true)
            .Subscribe(a => {
              this.maskCharacterListCantSetStamen.Add(a.id);
            });
        }
      }

      // Filtering starts from the MYPAGE default conditions each time the list is built.
      currentCondition = new Conditions(Conditions.ConditionType.MYPAGE);

      DisplayCharacterList(SortCharacterByCondition(currentCondition));

      commonHeader.FilteringButton.Button.OnOneClick(() => {
        CharacterSortDialog.OpenAsObservable().Subscribe(result => {
          // A null result means the dialog closed without a choice, so the list is left as it is.
          if(result != null) DisplayCharacterList(SortCharacterByCondition(result));
        });
      });

      commonHeader.SortButton.OnOneClick(() => {
        // The sort button only reverses the direction and re-sorts with the same condition.
        SetDesc(!currentCondition.Desc);
        DisplayCharacterList(SortCharacterByCondition(currentCondition));
      });

      // Syncs the sort toggle's look with the starting condition's direction.
      SetDesc(currentCondition.Desc);
    }

    void DisplayCharacterList(List<Character> characters)
    {
      // 一覧描画に出力

      listGridView.Refresh();

      if(isBenchMember) {
        // For a bench member a null entry becomes the first cell, and DisplayItem treats it as
        // unmasked. The list passed in is changed in place.
        characters.Insert(0, null);
      }

      // Both the data callback and the node-init callback apply the current statusMode, so a cell
      // keeps the active mode however it gets filled.
      listGridView.SetCharacterInfo = (chara, charaItem) => {
        this.DisplayItem(chara, charaItem);
        SetItemMode(charaItem);
      };

      listGridView.OnInitActionInNodeSet = (charaItem) => {
        SetItemMode(charaItem);
      };

      listGridView.SetCharacterList(characters);
      listGridView.SetInitNodes();

      // Shows the number of listed entries over the user's capacity, for example "48/200".
      characterAmoountText.text = System.String.Format("{0}/{1}", currentCharacterList.Count, Player.User.Get.user.characterCapacity);
    }

    private List<Character> SortCharacterByCondition(Conditions condition)
    {
      this.currentCondition = condition;

      // Every position group from -1 to 3 is forced on, so whatever the dialog chose, position
      // never hides a character here.
      condition.PositionGroupDict[-1] = true;
      condition.PositionGroupDict[0] = true;
      condition.PositionGroupDict[1] = true;
      condition.PositionGroupDict[2] = true;
      condition.PositionGroupDict[3] = true;

      condition.PositionGroupFilter = CharacterListFilter.GetPositionGroupPredicate(condition.PositionGroupDict);

      List<Character> filteredCharacters;
      List<Character> filteredMaterials;
      // Material characters are removed before filtering, so only regular characters can be
      // listed.
      CharacterListFilter.Filter(Player.Character.Characters.Where(a => !a.CharacterMaster.IsMaterial()).ToList(), condition, out filteredCharacters, out filteredMaterials);
      // ソート

      this.currentCharacterList = CharacterListSorter.Sort(filteredCharacters, condition);

      // The header shows the localized sort key, and the filter toggle lights up when the
      // condition reports an active filter.
      commonHeader.FilteringButton.Text.text = Localize.I.Get(condition.SortCommon.ToString());
      commonHeader.FilteringButton.OmniButton.SwitchToggle(condition.isFilterOn());

      return this.currentCharacterList;
    }

    private void SetDesc(bool desc)
    {
      currentCondition.Desc = desc;
      commonHeader.SortButton.GetComponent<OmniButton>().SwitchToggle(currentCondition.Desc);
    }
    
    /// <summary>
    /// Every cell is reset first because grid cells are reused, so styling left from a previous
    /// character must not carry over.
    /// </summary>
    void Set (CharacterListElement character, MaskType maskType, CharacterListItemRectangular charaItem)
    {
			charaItem.SetOrderSelectedBand(false);
			charaItem.SetActiveMaskReasonImage(false);
			charaItem.SetActiveStamenMask(false);
			charaItem.SetStamenMaskAlphaZero(false);

      if(maskType != MaskType.None)
      {
				switch(maskType)
				{
					case MaskType.Stamen:
						charaItem.SetOrderSelectedBand(true);
						break;
						
					case MaskType.SamePlayer:
						charaItem.SetMaskReasonImgaeSprite(samePlayerImage);
						charaItem.SetActiveMaskReasonImage(true);
						break;
          
          case MaskType.NotPitcher:
            charaItem.SetMaskReasonImgaeSprite(notPitcherImage);
						charaItem.SetActiveMaskReasonImage(true);
            break;
            
          case MaskType.CannotSetStamen:
            charaItem.SetMaskReasonImgaeSprite(notFielderImage);
						charaItem.SetActiveMaskReasonImage(true);
            break;
				} 
				
				// Any mask dims the cell and sets IsHaveMaskType, which both tap handlers check so
				// that masked cells ignore input.
				charaItem.SetActiveStamenMask(true);
        character.IsHaveMaskType = true;
      }
      else
      {
        charaItem.SetOrderSelectedBand(false);
        charaItem.SetActiveMaskReasonImage(false);
        charaItem.SetActiveStamenMask(false);
        character.IsHaveMaskType = false;
      }

			// The bench set-off button confirms a replacement with a null after-character, which
			// leaves the slot empty, and then returns to the previous scene.
			charaItem.SetActionOrderBenchSetOffButton(
				()=>{
				TempDataManager.OrderReplaceData.doReplace = true;
				TempDataManager.OrderReplaceData.orderReplaceAfterData = null;
				SceneManager.I.ChangePrevious();
			});

			charaItem.SetActiveOrderBenchSetOffButton(character.IsBenchSetOffFlag);
			
			// This handler belongs to the whole grid and is reassigned on every Set call. Each
			// assignment installs the same closure, so the last one simply wins.
			this.listGridView.OnNodeButtonClicked = (a) => {
				
				CharacterListElement targetChara = a.GetCharacterListStatus;
				
				if(targetChara.IsHaveMaskType)
				{ 
					return;
				}
				
				this.replaceTargetCharacter.DisplayReplaceTarget(targetChara.Chara);
				this.replaceTargetCharacter.DisplayMode(this.statusMode);
				
				// 前に指定したキャラを未指定にする
				CharacterListElement prevTargetChara = this.listGridView.FindCharacterListStatus(prevTargetCharacterId);
				if(prevTargetChara != null)
				{
					prevTargetChara.IsOrderReplaceTarget = false;
				}
				
				// 指定したキャラを選択
				targetChara.IsOrderReplaceTarget = true;
				this.listGridView.ClearAllTargetObject();
				
				this.replaceTargetCharacter.IsSet.Value = true;
				// The chosen character and the current mode are stored here so the scene can act
				// on them after it returns.
				TempDataManager.OrderReplaceData.orderReplaceAfterData = targetChara.Chara;
        TempDataManager.OrderReplaceData.currentMode = this.statusMode;
				
				// 最後に指定したキャラ記録
				prevTargetCharacterId = targetChara.Chara.id;
			};
      
      // A long tap on an unmasked cell opens the character detail screen on top of this one,
      // starting on the Status tab.
      this.listGridView.OnNodeButtonLongTapped = (a) => {
        
        CharacterListElement targetChara = a.GetCharacterListStatus;

        if(targetChara.IsHaveMaskType)
        {
          return;
        }

        var args = new CharacterDetailScene.Argument {
          character = targetChara.Chara,
          displayMode = CharacterDetailScene.DisplayMode.Normal,
          startTabMode = CharacterDetailScene.TabMode.Status
        };

        CharacterDetailScene.ChangeScene(args, SceneOption.Additive);
      };

			charaItem.SetCharacter(character);
    }

    /// <summary>
    /// Animation is only requested from SetStatusMode. The level is shown only in Normal mode.
    /// </summary>
    private void SetItemMode(CharacterListItemRectangular charaItem, bool animation = false)
    {
      charaItem.SetMode( this.statusMode , animation );
      charaItem.SetStatusOnCharacterListScene( statusMode );
      charaItem.ShowLevel(this.statusMode == CharacterStatusList.Mode.Normal);
    }

    /// <summary>
    /// 指定したキャラクターの情報をCharaListItemRectangularに展開する。
    /// </summary>
    /// <param name="character">キャラクターの表示情報</param>
    /// <param name="charaItem">貼り付ける対象のキャラ一覧アイテム</param>
    public void DisplayItem(CharacterListElement character, CharacterListItemRectangular charaItem)
    {
      // キャラクターがnullの場合
      if(character.Chara == null)
      {
        Set(character, MaskType.None, charaItem);
        return;
      }
      
      // おきかえるキャラクターがスタメンにいる場合はマスクする
      if(maskCharacterListInStamen.Contains(character.Chara.id))
      {
        // The checks run in a fixed order of Stamen, SamePlayer, NotPitcher, then CannotSetStamen,
        // so a character on several lists shows only the first matching reason.
        Set(character, MaskType.Stamen, charaItem);
        return;
      }
      
      // スターティングメンバーと同じ球団の選手をマスクする
      if(maskCharacterListSamePlayer.Contains(character.Chara.id))
      {
        Set(character, MaskType.SamePlayer, charaItem);
        return;
      }
      
      // 投手以外をマスクする
      if(maskCharacterListNotPitcher.Contains(character.Chara.id))
      {
        Set(character, MaskType.NotPitcher, charaItem);
        return;
      }
      
      // そもそもできない置き換えをマスクする
      if(maskCharacterListCantSetStamen.Contains(character.Chara.id))
      {
        Set(character, MaskType.CannotSetStamen, charaItem);
        return;
      }

      Set(character, MaskType.None, charaItem);
    }
  }
}
