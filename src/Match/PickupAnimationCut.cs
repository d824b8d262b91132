/*
 * Base for pickup cut-in clips. SetUp sets character images, wires every child
 * PickupAnimationEvent to OnCutinAnimation and OnFinishCallback, stops the animator and hides the
 * object. PlayAnimation stores the finish callback and shows the object, so SetUp must come first.
 * Subclasses call the base, add handlers to OnCutinAnimation in SetUp, and set animator parameters
 * after calling the base PlayAnimation.
 */
namespace Minerel.Match {
  using System;
  using System.Linq;
  using System.Collections.Generic;
  using UnityEngine;
  using Minerel.Model;

  public class PickupAnimationCut : MonoBehaviour {

    [SerializeField]
    protected Animator          animator;

    /// <summary>
    /// Subclasses add handlers with +=, and nothing here resets it, so each SetUp call on the same
    /// instance adds another handler.
    /// </summary>
    protected Action            OnCutinAnimation;

    protected Action            OnFinishCallback;

    [SerializeField]
    protected List<SDCharaMotion> charaList = new List<SDCharaMotion>();

    // セットアップ処理
    public virtual void SetUp (PickupAnimation.AnimationPattern pattern, Data.AtBat atBat) {
      charaList.Clear ();

      SetCharacterImage(atBat);

      var animEvents = this.gameObject.GetComponentsInChildren<PickupAnimationEvent>(true);
      foreach (var animEvent in animEvents) {
        // The lambdas read the fields when the event fires, so the callback stored later by
        // PlayAnimation is the one that runs.
        animEvent.ResultEventAction = () => {
          if(this.OnCutinAnimation != null) {
            this.OnCutinAnimation.Invoke();
          }
        };

        animEvent.FinishEventAction = () => {
          if (this.OnFinishCallback != null) {
            this.OnFinishCallback.Invoke();
          }
        };
      }

      if (animator != null) {
        animator.Stop ();
      } else {
        Debug.LogError ("animator is null.");
      }

      // Stays hidden until PlayAnimation activates it.
      this.gameObject.SetActive (false);
    }

    /// <summary>
    /// On the player's turn, the batter comes from the player team with variant 1, and the pitcher
    /// and fielders come from the rival team with variant 2; otherwise the sides are swapped.
    /// Members not found keep their current image.
    /// </summary>
    private void SetCharacterImage(Data.AtBat atBat) {

      bool isActiveTurn = atBat.beforeGameSituation.isPlayerTurn;

      // Passing true includes inactive children, since the object is hidden while it is being set
      // up.
      charaList = this.gameObject.GetComponentsInChildren<SDCharaMotion>(true).ToList();

      foreach(var chara in this.charaList) {

        if(chara == null) {
          continue;
        }

        switch(chara.type) {
          case SDCharaMotion.Type.Batter:
            if (isActiveTurn) {
              var memberData = Context.GameData.playerTeam.GetMember(atBat.batter.memberId);
              if (memberData != null) {
                chara.SetImage(memberData.character.characterProfileId, 1);
              }
            } else {
              var memberData = Context.GameData.rivalTeam.GetMember(atBat.batter.memberId);
              if (memberData != null) {
                chara.SetImage(memberData.character.characterProfileId, 2);
              }
            }
            break;
          case SDCharaMotion.Type.Pitcher:
            if (isActiveTurn) {
              var memberData = Context.GameData.rivalTeam.GetMember(atBat.pitcher.memberId);
              if (memberData != null) {
                chara.SetImage(memberData.character.characterProfileId, 2);
              }
            } else {
              var memberData = Context.GameData.playerTeam.GetMember(atBat.pitcher.memberId);
              if (memberData != null) {
                chara.SetImage(memberData.character.characterProfileId, 1);
              }
            }
            break;
          case SDCharaMotion.Type.Catcher:
          case SDCharaMotion.Type.Infielder:
          case SDCharaMotion.Type.FirstBaseman:
          case SDCharaMotion.Type.SecondBaseman:
          case SDCharaMotion.Type.ThirdbBseman:
          case SDCharaMotion.Type.ShortStop:
          case SDCharaMotion.Type.Outfielder:
          case SDCharaMotion.Type.LeftFielder:
          case SDCharaMotion.Type.CenterFielder:
          case SDCharaMotion.Type.RightFielder:
            if (isActiveTurn) {
              // Fielders are matched by the position index of the motion object rather than by
              // member ID.
              var memberData = Context.GameData.rivalTeam.GetMemberByPosition(chara.GetPositionIndex());
              if (memberData != null) {
                chara.SetImage(memberData.character.characterProfileId, 2);
              }
            } else {
              var memberData = Context.GameData.playerTeam.GetMemberByPosition(chara.GetPositionIndex());
              if (memberData != null) {
                chara.SetImage(memberData.character.characterProfileId, 1);
              }
            }
            break;
          default:
            continue;
        }
      }
    }

    //ランナーの絵をセットするバージョン
    protected void SetRunnerImage(Data.AtBat atBat) {

      //ランナーがいない場合はスルー
      var playerId = atBat.ReturnedPlayers.LastOrDefault ();

      // When there are no returned players, playerId is 0, so no member is found and no image
      // changes. Otherwise every motion object, whatever its type, gets the last runner's image.
      bool isActiveTurn = atBat.beforeGameSituation.isPlayerTurn;

      charaList = this.gameObject.GetComponentsInChildren<SDCharaMotion> (true).ToList ();

      foreach (var chara in this.charaList) {

        if (chara == null) {
          continue;
        }

        if (isActiveTurn) {
          var memberData = Context.GameData.playerTeam.GetMember (playerId);
          if (memberData != null) {
            chara.SetImage (memberData.character.characterProfileId, 1);
          }
        } else {
          var memberData = Context.GameData.rivalTeam.GetMember (playerId);
          if (memberData != null) {
            chara.SetImage (memberData.character.characterProfileId, 2);
          }
        }
      }
    }

    public virtual void PlayAnimation(System.Action callback=null) {
      Debug.Log ("[PickupAnimationCut] PlayAnimation");

      // The callback is stored before activation, so a finish event raised as soon as the object
      // is enabled still finds it.
      this.OnFinishCallback = callback;

      this.gameObject.SetActive (true);
    }
  }
}
