/*
 * A plain settings holder for one script run with no logic of its own; every property has a public
 * setter and can be changed after construction.
 */
using System;
using Minerel.Success.Data;
using Minerel.GUI;

namespace Minerel.Charageki.Data
{
    public class CharagekiParameter
    {
        /// <summary>
        /// Defaults are an empty file name, the label "start", downloading enabled, local loading
        /// and white start off, and every reference property null, so callers must supply any log,
        /// fast-forward state or callback they need.
        /// </summary>
        public CharagekiParameter()
        {
            File = string.Empty;
            Label = "start";
            NextSceneIntent = null;
            Reward = null;
            FinishCallback = null;
            Log = null;
            FastForward = null;
            DownloadEnabled = true;
            LoadScriptFromLocalStrage = false;
            WhiteAtStart = false;
        }

        public string File { get; set; }
        public string Label { get; set; }
        public Intent NextSceneIntent { get; set; }
        public SuccessRewardData Reward { get; set; }
        public Action FinishCallback { get; set; }
        public EpisodeLog Log { get; set; }
        public FastForwardStatus FastForward { get; set; }
        public bool DownloadEnabled { get; set; }
        public bool LoadScriptFromLocalStrage { get; set; }
        public bool WhiteAtStart { get; set; }
    }
}
