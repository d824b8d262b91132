/*
 * Shows a scenario round counter. In bench mode it hides the scenario image and moves the round
 * text and image to fixed heights. It then writes "/" plus the maximum and loads a numbered yellow
 * digit sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameData = Minerel.Match.Data.Game;
using Data = Minerel.Model;
using static Minerel.PersistentSingleton<Minerel.Manager.ResourceManager>;
using ResourceManager = Minerel.Manager.ResourceManager;

public class ScenarioStatus : MonoBehaviour {
    [SerializeField]
    private Image senarioImg;
    [SerializeField]
    private Text maxRoundText;
    [SerializeField]
    private Image roundNumImg;
    public void SetStatus(bool isBench, Data.Character character)
    {
        Vector3 position;
        // The non-bench layout keeps whatever positions the prefab already has.
        if (isBench) {
            senarioImg.gameObject.SetActive(false);
            // Vector3 is a struct, so each position is copied, changed and assigned back. Only y
            // changes, to -15.9 for the text and 0 for the image.
            position = maxRoundText.transform.localPosition;
            position.y = -15.9f;
            maxRoundText.transform.localPosition = position;

            position = roundNumImg.transform.localPosition;
            position.y = 0f;
            roundNumImg.transform.localPosition = position;
        }
        int amount = 0;
        int unlockedCount = 0;
        
        maxRoundText.text = "/" + amount;

        Debug.LogWarning("unlockedCount=" + unlockedCount + "=まだroundResourceNumberImageない");
        // The sprite path is built from the count, for example 3 gives
        // "Match/MatchNumberYellow/sce_gam_img_3y".
        roundNumImg.sprite = I.LoadObject<Sprite>(String.Format("Match/MatchNumberYellow/sce_gam_img_{0}y", unlockedCount));

    }

    private void OnEnable()
    {
        // Recenters on its anchor on every enable.
        transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
}
