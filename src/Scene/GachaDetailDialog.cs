/*
 * Shows a gacha's detail web page and, when the gacha has a linked episode, a button that plays
 * that scenario. Show takes the ids from the temp dialog data, fills the URL template and lets the
 * web view base display it, then sets up the button.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Manager;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Network;
using Minerel.Model;
using Minerel.Charageki.Data;
using Minerel.Model.Master;

namespace Minerel.Scene
{
    /// <summary>
    /// ガチャ詳細ダイアログ
    /// </summary>
    public class GachaDetailDialog : Minerel.GUI.WebViewDialogBase<GachaDetailDialog>
    {
        public class GachaDetailDialogData
        {
            public int gachaId;
            public int? episodeId;
        }

        /// <summary>
        /// シナリオ再生ボタン
        /// </summary>
        [SerializeField]
        private Button playScenarioButton;


        private GachaDetailDialogData data;

        [SerializeField]
        private string pageUrl = "/gachas/{0}/detail";
        private Episode episode;


        public override void Show()
        {
            data = Minerel.Manager.TempDataManager.DialogData.data as GachaDetailDialogData;
            if (data == null)
                return;

            URL = string.Format(pageUrl,data.gachaId.ToString());
            base.Show();

            // hasEpisode must run before any click, because it stores the episode that the click
            // handler reads.
            playScenarioButton.gameObject.SetActive(hasEpisode());
            playScenarioButton.OnOneClick(() =>
            {
                // シナリオを開く
                CharagekiParameter param = new CharagekiParameter();

                param.File = episode.scriptName;
                param.Label = episode.startLabel;
                // Loaded additively, on top of the current scene.
                SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(param, SceneOption.Additive);
            });
        }

        private bool hasEpisode()
        {
            // A null episodeId looks up id 0. The button shows only if the master returns an
            // episode for the id.
            episode = Minerel.Manager.Master.Episode.Get(data.episodeId.GetValueOrDefault());
            return episode != null;
        }
    }
}
