/*
 * Toggles the skip-animation setting for one configured animation type. On start it reads the
 * stored setting and shows either the on or off visual. Each click flips the local flag, swaps the
 * two visuals, plays a sound effect and writes the new value back through MatchCommon.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Scene;

/// <summary>
/// 戦闘確認：スキップ選択ボタン
/// </summary>
public class MatchConfirmationSkipButton : MonoBehaviour
{
    [SerializeField]
    private Button skipButton;

    [SerializeField]
    private GameObject buttonOn;

    [SerializeField]
    private GameObject buttonOff;

    [SerializeField]
    private Minerel.Match.MatchCommon.MatchSkipAnimationType matchSkipAnimationType;

    private bool isSkip = false;

    #region MonoBehaviour 実装

    /// <summary>
    /// 初期化後.
    /// </summary>
    private void Start()
    {
        this.isSkip = Minerel.Match.MatchCommon.IsMatchSkipAnimation(this.matchSkipAnimationType);
        // The on visual is shown while skipping is off, so it marks the animation as playing.
        this.buttonOn.SetActive(!this.isSkip);
        this.buttonOff.SetActive(this.isSkip);

        this.skipButton.OnOneClick(
            () =>
            {
                this.isSkip = !this.isSkip;
                this.buttonOn.SetActive(!this.isSkip);
                this.buttonOff.SetActive(this.isSkip);
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
                Minerel.Match.MatchCommon.SetMatchSkipAnimationSettings(this.matchSkipAnimationType, this.isSkip);
            }
        );
    }

    #endregion
}
