/*
 * Entry point of the order-replacement scene, which takes the target TeamCharacter as its
 * argument. It clears the shared replacement data, passes the target to OrderReplace, and lets
 * IsSet switch between an active and an inactive decide button. Deciding sets doReplace and leaves
 * through the back-key path, which saves the current status mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Model;
using UniRx;
using System;

namespace Minerel.Scene
{
  [SceneManifest("OrderReplace", LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
  public class OrderReplaceScene : SceneBase<OrderReplaceScene, TeamCharacter>
  {
    [SerializeField] private OrderReplace orderReplace;
    [SerializeField] private Button decidebutton;
    [SerializeField] private Button disablebutton;
    [SerializeField] private ReplaceTargetCharacter replaceTargetCharacter;

    public override void SceneStart(TeamCharacter targetCharacter)
    {
      base.SceneStart();
      
      // The data is cleared before SetTargetCharacter, which writes the before-state into it.
      TempDataManager.OrderReplaceData.Clear();

      // 交換相手データを設定
      orderReplace.SetTargetCharacter(targetCharacter);
      
      // 交換相手が設定された時にボタンの表示を切り替える
      replaceTargetCharacter.IsSet.Subscribe(SetButtonActive);
      
      decidebutton.OnOneClick(() => {
        TempDataManager.OrderReplaceData.doReplace = true;
        SceneBackKeyDelegate();
      });
    }
    
    public override void SceneBackKeyDelegate()
    {
      // Deciding also goes through this path, so the chosen mode is saved whether the user
      // confirms or backs out.
      TempDataManager.OrderReplaceData.currentMode = orderReplace.GetReplaceCharacterList.GetStatusMode;
      
      base.SceneBackKeyDelegate();
    }
    
    private void SetButtonActive(bool isSetButton)
    {
      // Exactly one of the two buttons is visible at any time.
      decidebutton.gameObject.SetActive(isSetButton);
      disablebutton.gameObject.SetActive(!isSetButton);
    }

  }
}
