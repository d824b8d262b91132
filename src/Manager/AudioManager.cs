/*
 * Plays game sound through CRI ADX on a persistent singleton. The singleton owns four
 * CriAtomSource components: one-shot SE, looping and fading SE, BGM, and voice. It also owns a
 * ducking controller and loads cue sheets when they are needed. Awake configures the file system
 * plugin, then Initialize creates the sources, loads the preinstalled sheets, builds the
 * cue-to-sheet lookup tables and applies the saved volumes. Each play method resolves a sheet
 * name, loads it through AddCueSheet (which records it in addedCueList), plays the cue and tells
 * the cache controller which sheet was used. CreateAssetDictionary rebuilds the lookup tables from
 * downloaded .acb files, RemoveAllCueSheetForAssetBundleUpdate stops sources and unloads
 * downloaded sheets, and OnDestroy tears everything down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Minerel.Asset;
using UnityEngine;

namespace Minerel.Manager
{
    /// <summary>
    /// サウンドの再生を管理するクラス
    /// </summary>
    public class AudioManager : PersistentSingleton<AudioManager>
    {
        #region public enum

        /// <summary>
        /// PlayVoiceSystem casts these values to int and uses them as the second three-digit part
        /// of a cue name. Title is 0 and each later entry counts up by one, so inserting or
        /// reordering entries changes every cue name that follows.
        /// </summary>
        public enum SystemVoiceId
        {
            Title = 0,
            Company,
            DownloadNormal,
            DownloadEmotional,
            DownloadAngry,
            January,
            February,
            March,
            April,
            May,
            June,
            July,
            August,
            September,
            October,
            November,
            December
        }

        /// <summary>
        /// サクセスのカードゲームで鳴らすSEのキュー名
        /// </summary>
        public static class SuccessCardSeId
        {
            public const string act_join = "act_join";
            public const string shutaisakujo = "shutaisakujo";
        }

        #endregion public enum

        #region private static variables
        /// <summary>
        /// Appended to AssetBundleRuntimeSettings.AssetSavePath when CreateAssetDictionary scans
        /// for downloaded .acb files.
        /// </summary>
        public const string SoundFolder = @"/sound";
        private const string CueSheetPrefix = "cue_sheet_";
        /// <summary>
        /// Static, so it is shared by every instance and checked first in Initialize; once it is
        /// true, later Initialize calls return at once.
        /// </summary>
        private static bool isReady = false;
        /// <summary>
        /// Names without extension. Initialize loads these sheets at startup, and AddCueSheet
        /// resolves them to Application.streamingAssetsPath instead of the download folder. The
        /// update unload skips them, and IsDictionaryData uses them to accept files.
        /// </summary>
        private List<string> preInstallAcb = new List<string>
        {
            "bgm_005", "bgm_024", "se_preinstall", "system_voice_preinstall"
        };
        #endregion static private variables

        #region private members

        /// <summary>
        /// One-shot SE source: no loop and no fader, lowest voice priority.
        /// </summary>
        private CriAtomSource se;
        /// <summary>
        /// Looping SE source with a fader, so the fade times set in PlaySeWithLoopAndFade take
        /// effect.
        /// </summary>
        private CriAtomSource seWithLoopAndFade;
        /// <summary>
        /// BGM source: loops by default and has a fader for fade-in and fade-out.
        /// </summary>
        private CriAtomSource bgm;
        /// <summary>
        /// Voice source, given the highest voice priority of the four.
        /// </summary>
        private CriAtomSource voice;
        /// <summary>
        /// Receives the voice source, the BGM source and bgmMasterVolume when a voice plays with
        /// ducking. ApplyBgmVolume reads its state.
        /// </summary>
        private DuckingController duckingController;
        /// <summary>
        /// Told the sheet name after each successful play. It is initialized with the preinstalled
        /// list and reset after an update unload.
        /// </summary>
        private CueSheetCacheController cueSheetCacheController;
        private CriAtom criAtomInstance;

        /// <summary>
        /// Sheet name to its cue names. Entries are only ever appended, so filling it twice without
        /// CleanDictionary repeats every cue in the list.
        /// </summary>
        private Dictionary<string, List<string>> acbToCueTableForAsset;
        /// <summary>
        /// Cue name to sheet name. The first sheet registered for a cue wins, and later duplicates
        /// are ignored.
        /// </summary>
        private Dictionary<string, string> cueToAcbTableForAsset;
        /// <summary>
        /// User BGM volume before ducking. The volume actually set on bgm is derived from it in
        /// ApplyBgmVolume.
        /// </summary>
        private float bgmMasterVolume = 0.5f;

        //任意で追加したCueSheetの名前のリスト
        private List<string> addedCueList;
        #endregion private members

        #region private - 定数

        /// <summary> Tutorial Acbファイル名 </summary>
        private const string TutorialVoiceAcbFile = "tutorial_voice.acb";

        /// <summary> Tutorial CueName プレフィックス </summary>
        private const string TutorialVoiceCuePrefix = "tutorial_voice_";

        /// <summary> SystemVoice Acbファイル名 </summary>
        private const string SystemVoiceAcbFile = "system_voice_preinstall.acb";

        /// <summary> System CueName プレフィックス </summary>
        private const string SystemVoiceCuePrefix = "system_voice_";

        /// <summary> Sound Charageki Acbファイル プレフィックス </summary>
        private const string CharagekiVoiceAcbPrefix = "charageki_";

        /// <summary> Charageki CueName プレフィックス </summary>
        private const string CharagekiVoiceCuePrefix = "";

        /// <summary> Profile CueName プレースホルダー </summary>
        private const string ProfileVoiceCuePlaceholder = "profile_{0:d3}_{1}";

        /// <summary> 選手・スキルカード CueName プレースホルダー </summary>
        private const string CardVoiceCuePlaceholder = "character_{0:d6}_{1}";

        /// <summary> BGMフェードイン / フェードアウト時間 </summary>
        private const int BgmFadeTime = 2000;

        /// <summary> SEフェードイン / フェードアウト時間 </summary>
        private const int SeFadeTime = 1000;

        /// <summary> ボイス 発声優先度 </summary>
        private const int VoicePriorityVoice = 200;

        /// <summary> BGM 発声優先度 </summary>
        private const int VoicePriorityBgm = 160;

        /// <summary> 楽曲SE 発声優先度 </summary>
        private const int VoicePrioritySeEffected = 120;

        /// <summary> SE 発声優先度 </summary>
        private const int VoicePrioritySe = 80;

        #endregion private - 定数

        #region public properties

        /// <summary>
        /// Set by PlayBgm to the cue name, which is also the sheet name, and cleared to empty by
        /// StopBgm.
        /// </summary>
        public string CurrentBgmName
        {
            private set;
            get;
        }

        /// <summary>
        /// True only for status PlayEnd. A BGM that was stopped instead of played to its end
        /// reports a different status, so this returns false. A missing source counts as finished.
        /// </summary>
        public bool IsFinishedBgm
        {
            get
            {
                if (bgm == null)
                {
                    Debug.LogError("[AudioManager.IsFinishedBgm] bgm is null.");
                    return true;
                }

                return bgm.status == CriAtomSource.Status.PlayEnd;
            }
        }

        /// <summary>
        /// Prep counts as playing, so a cue that is still preparing is not restarted by PlayBgm.
        /// </summary>
        public bool IsPlayingBgm
        {
            get
            {
                if (bgm == null)
                {
                    Debug.LogError("[AudioManager.IsPlayingBgm] bgm is null.");
                    return false;
                }

                return bgm.status == CriAtomSource.Status.Playing ||
                       bgm.status == CriAtomSource.Status.Prep;
            }
        }

        /// <summary>
        /// The setter stores the master value and reapplies it through ApplyBgmVolume, so any
        /// ducking ratio currently in effect is kept.
        /// </summary>
        public float BgmVolume
        {
            get { return bgmMasterVolume; }
            set
            {
                bgmMasterVolume = value;
                ApplyBgmVolume();
            }
        }

        /// <summary>
        /// The getter reads only se. The setter writes se and seWithLoopAndFade together, and if
        /// either source is missing it changes neither.
        /// </summary>
        public float SeVolume
        {
            get
            {
                if (se == null)
                {
                    Debug.LogError("[AudioManager.SeVolume] se is null.");
                    return 0.0f;
                }

                return se.volume;
            }
            set
            {
                if (se == null)
                {
                    Debug.LogError("[AudioManager.SeVolume] se is null.");
                    return;
                }

                if (seWithLoopAndFade == null)
                {
                    Debug.LogError("[AudioManager.SeVolume] seWithLoopAndFade is null.");
                    return;
                }

                se.volume = value;
                seWithLoopAndFade.volume = value;
            }
        }

        public float VoiceVolume
        {
            get
            {
                if (voice == null)
                {
                    Debug.LogError("[AudioManager.VoiceVolume] voice is null.");
                    return 0.0f;
                }

                return voice.volume;
            }
            set
            {
                if (voice == null)
                {
                    Debug.LogError("[AudioManager.VoiceVolume] voice is null.");
                    return;
                }

                voice.volume = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so holders see CleanDictionary and CreateAssetDictionary
        /// changes as they happen.
        /// </summary>
        public Dictionary<string, List<string>> AcbToCueTableForAsset { get { return acbToCueTableForAsset; } }

        #endregion public properties

        #region private methods

        #region wakeup / sleep process

        /// <summary>
        /// Order matters: the singleton base runs first, then the file system plugin is configured
        /// before Initialize adds the CriAtom component.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            InitializeCriFsPlugin();
            Initialize();
        }

        private void OnDestroy()
        {
            FinalizeAll();
        }

        #endregion wakeup / sleep process

        #region instance creation/deletion methodss

        /// <summary>
        /// Each call adds another CriAtomSource to this GameObject. FinalizeAll later finds all of
        /// them through GetComponents.
        /// </summary>
        private CriAtomSource CreateCriAtomSource(string name)
        {
            return this.gameObject.AddComponent<CriAtomSource>();
        }

        /// <summary>
        /// Null sources are skipped. Otherwise the source is stopped and its fader detached before
        /// the component is destroyed.
        /// </summary>
        private void DeleteCriAtomSource(CriAtomSource source)
        {
            if (source != null)
            {
                source.Stop();
                source.player.DetachFader();
                Destroy(source);
            }
        }

        private DuckingController CreateDuckingConrtoller(string name)
        {
            return this.gameObject.AddComponent<DuckingController>();
        }

        /// <summary>
        /// Pausing the app pauses all four main sources, and resuming unpauses them. Instance
        /// players created for profile voices are not included.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            OnApplicationCommon(pause);
        }

        private void OnApplicationCommon(bool value)
        {
            if (bgm != null)
            {
                bgm.Pause(value);
            }

            if (voice != null)
            {
                voice.Pause(value);
            }

            if (se != null)
            {
                se.Pause(value);
            }

            if (seWithLoopAndFade != null)
            {
                seWithLoopAndFade.Pause(value);
            }
        }

        #endregion instance creation/deletion methods

        /// <summary>
        /// Passes fixed configuration values to CriFsPlugin. The install buffer size comes from the
        /// plugin's own default.
        /// </summary>
        private void InitializeCriFsPlugin()
        {
            var _pass = 16;
            var _nber = 32;
            var _tcar = 2;
            var _inst = (int) CriFsPlugin.defaultInstallBufferSize;
            var _loader = 256;
            var _etm = false;
            CriFsPlugin.SetConfigParameters(_pass, _nber, _tcar, _inst, _loader, _etm);
        }

        /// <summary>
        /// Steps run in a fixed order. First the CriAtom component, then the sources and the
        /// ducking controller, then preinstalled sheets before any cue lookup, then the
        /// dictionaries, then the volumes, which need the ducking controller. The cache controller
        /// is set up last.
        /// </summary>
        private void Initialize()
        {
            if (isReady)
            {
                return;
            }

            // FindObjectOfType searches the whole scene. If a CriAtom exists on another object,
            // none is added here, GetComponent below returns null, and criAtomInstance stays null.
            if (FindObjectOfType<CriAtom>() == null)
            {
                this.gameObject.AddComponent<CriAtom>();
            }

            var criAtom = this.gameObject.GetComponent<CriAtom>();
            if (criAtom != null)
            {
                this.criAtomInstance = criAtom;
                this.criAtomInstance.dontDestroyOnLoad = true;
            }

            //SE/BGM/Voice/EffectedLoopSeのAtomSourceの作成
            if (se == null)
            {
                se = CreateCriAtomSource("se");
                se.use3dPositioning = false;
                // Priorities rank voice 200 above BGM 160, looping SE 120 and one-shot SE 80.
                se.player.SetVoicePriority(VoicePrioritySe);
                se.player.SetVolume(0.48f); // SE小さい
            }

            if (seWithLoopAndFade == null)
            {
                seWithLoopAndFade = CreateCriAtomSource("seWithLoopAndFade");
                // Loop is the default for this source. Fader attachment lets fade times apply.
                seWithLoopAndFade.loop = true;
                seWithLoopAndFade.use3dPositioning = false;
                seWithLoopAndFade.player.AttachFader();
                seWithLoopAndFade.player.SetVoicePriority(VoicePrioritySeEffected);
                seWithLoopAndFade.player.SetVolume(0.48f);// SE小さい
            }

            if (bgm == null)
            {
                bgm = CreateCriAtomSource("bgm");
                bgm.loop = true;
                bgm.use3dPositioning = false;
                // The fader is required because PlayBgm sets fade-in and fade-out times on this
                // player.
                bgm.player.AttachFader();
                bgm.player.SetVoicePriority(VoicePriorityBgm);
                bgm.player.SetVolume(0.5f);
            }

            if (voice == null)
            {
                voice = CreateCriAtomSource("voice");
                voice.use3dPositioning = false;
                voice.player.SetVoicePriority(VoicePriorityVoice);
                voice.player.SetVolume(1.0f);
            }

            if (duckingController == null)
            {
                // Created only once. ApplyBgmVolume dereferences it without a null check, so it
                // must exist before BgmVolume is set below.
                duckingController = CreateDuckingConrtoller("duckingController");
            }

            //プリインストール dictionaryの初期化
            addedCueList = new List<string>();

            // Each preinstalled sheet is loaded here before the dictionaries are built, because
            // AcbCueList can only read sheets that CriAtom already has.
            foreach (string acb in preInstallAcb)
            {
                AddInternalAcb(acb);
            }

            // Fresh dictionaries are filled from the sheets just loaded.
            acbToCueTableForAsset = new Dictionary<string, List<string>>();
            cueToAcbTableForAsset = new Dictionary<string, string>();
            AddPreInstallDictionary();
       


            // Settingから読み出し
            this.SeVolume = SettingManager.SeValue;
            // The BgmVolume setter calls ApplyBgmVolume, which reads duckingController. That is
            // why the controller is created above before this point.
            this.BgmVolume = SettingManager.BgmValue;
            this.VoiceVolume = SettingManager.VoiceValue;
            // Seeded with the preinstalled names, which stay loaded for the app's lifetime.
            if (cueSheetCacheController == null)
            {
                cueSheetCacheController = new CueSheetCacheController();
                cueSheetCacheController.Initialize(preInstallAcb);
            }

            // Set only after every step succeeds, so a failure partway leaves later calls free to
            // retry.
            isReady = true;
        }

        /// <summary>
        /// Teardown order: cache reference dropped, ducking component destroyed, every source
        /// stopped and destroyed, recorded sheets unloaded, and the CriAtom component destroyed
        /// last.
        /// </summary>
        private void FinalizeAll()
        {
            cueSheetCacheController = null;
            Destroy(duckingController);

            // Includes any profile instance players that are still playing, not just the four main
            // sources.
            var sources = GetComponents<CriAtomSource>();
            if (sources != null)
            {
                foreach (var source in sources)
                {
                    DeleteCriAtomSource(source);
                }
            }

            // Only sheets recorded by AddCueSheet, plus the preinstalled names after an update
            // unload, are removed here.
            foreach (var cueSheet in addedCueList)
            {
                RemoveCueSheet(cueSheet);
            }

            Destroy(criAtomInstance);
        }

        /// <summary>
        /// For each preinstalled sheet, appends its cues to the sheet-to-cues table and registers
        /// each cue's sheet if it is not registered yet. A sheet that is not loaded yields an empty
        /// list and is skipped. Callers must clear first, or the cue lists are duplicated.
        /// </summary>
        public void AddPreInstallDictionary()
        {
            //プリインストール登録
            foreach (var acb in preInstallAcb)
            {
                var cueList = AcbCueList(acb).ToList();

                if (cueList == null || cueList.Count == 0)
                {
                    continue;
                }

                if (!acbToCueTableForAsset.ContainsKey(acb))
                {
                    acbToCueTableForAsset.Add(acb, new List<string>());
                }

                foreach (var cue in cueList)
                {
                    acbToCueTableForAsset[acb].Add(cue);

                    //cueに紐づくacbの辞書をセット
                    if (!cueToAcbTableForAsset.ContainsKey(cue))
                    {
                        cueToAcbTableForAsset.Add(cue, acb);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both tables. It clears them, re-adds the preinstalled cues, then walks every
        /// .acb under the download sound folder. Each accepted file is loaded, its cues are
        /// recorded and it is unloaded again unless it is preinstalled. If the folder is missing,
        /// only preinstalled entries remain.
        /// </summary>
        public void CreateAssetDictionary()
        {
            //dictionaryをクリーン
            CleanDictionary();
            AddPreInstallDictionary();

            List<string> files;
            try
            {
                //filesから拡張子acbのものを取り出す
                var targetPath = AssetBundleRuntimeSettings.AssetSavePath + SoundFolder;
                // Subfolders are searched too, so nested sheets are found.
                files = Directory.GetFiles(targetPath, "*.acb", SearchOption.AllDirectories).ToList();
            }
            catch (DirectoryNotFoundException e)
            {
                UnityEngine.Debug.LogError("sound directory not found " + e.StackTrace);
                return;
            }

            if (files == null)
            {
                return;
            }

            //DLしたものの辞書を作成
            foreach (var file in files)
            {
                // Only files whose path contains a preinstalled name or se_download are indexed.
                // For example, voice_profile_003.acb is skipped.
                if (!IsDictionaryData(file))
                {
                    continue;
                }

                //キューシートの追加
                var acb = file.Split('/').Last().Replace(".acb", string.Empty);
                // The sheet name is the last '/' segment without its extension:
                // ".../sound/se_download.acb" gives "se_download". The return value is not
                // checked. If loading fails, AcbCueList below logs an error and returns an empty
                // list.
                AddCueSheet(acb, SoundFolder);

                //addKeyを行うためのAcb
                var cueList = AcbCueList(file).ToList();

                if (cueList != null)
                {
                    if (!acbToCueTableForAsset.ContainsKey(acb))
                    {
                        acbToCueTableForAsset.Add(acb, new List<string>());
                    }

                    foreach (var cue in cueList)
                    {
                        acbToCueTableForAsset[acb].Add(cue);

                        //cueに紐づくacbの辞書をセット
                        if (!cueToAcbTableForAsset.ContainsKey(cue))
                        {
                            cueToAcbTableForAsset.Add(cue, acb);
                        }
                    }
                }

                //展開後はアンロードしておく
                if (!preInstallAcb.Contains(acb))
                {
                    // Only the cue names are needed here. PlaySe reloads the sheet through
                    // AddCueSheet when one of its cues is played.
                    RemoveCueSheet(acb);
                }
            }

            // DUMP.
            Debug.Log(DebugDumpExtension.DebugDump(acbToCueTableForAsset));
            // Writes both tables to the log after each rebuild.
            Debug.Log(DebugDumpExtension.DebugDump(cueToAcbTableForAsset));
        }

        /// <summary>
        /// Loads a sheet by relative file name. A name containing "bgm_" also gets a matching .awb:
        /// "bgm_005" loads bgm_005.acb and bgm_005.awb, while "se_preinstall" loads only
        /// se_preinstall.acb. It then logs the sheet's cue list.
        /// </summary>
        private void AddInternalAcb(string name)
        {
            var acbPath = name + ".acb";

            if (this.IsBgmFile(acbPath))
            {
                var awbPath = name + ".awb";
                CriAtom.AddCueSheet(name, acbPath, awbPath);
            }
            else
            {
                CriAtom.AddCueSheet(name, name + ".acb", null);
            }

            var cueListForAcb = this.AcbCueList(name).ToList();

            Debug.Log("[AudioManager.AddInternalAcb] " + name + " => " + DebugDumpExtension.DebugDump(cueListForAcb));
        }

        /// <summary>
        /// Cue Sheetを追加する
        /// </summary>
        /// <param name="name">プリインストールでないものはファイル名なしで拡張子ありのファイル名でおくる</param>
        /// <param name="folderPath">assetbudleのロードパスの指定</param>
        public bool AddCueSheet(string name, string folderPath = SoundFolder)
        {
            // Strips the extension so "x.acb" and "x" refer to the same sheet.
            var cueName = name.Replace(".acb", string.Empty);
            string path;
            // Preinstalled names load from streaming assets, and all others from the download
            // folder. For example, "voice_profile_003" resolves to AssetSavePath +
            // "/sound/voice_profile_003.acb".
            if (preInstallAcb.Exists(element => element == cueName))
            {
                path = Application.streamingAssetsPath + @"/" + cueName + ".acb";
            }
            else
            {
                path = AssetBundleRuntimeSettings.AssetSavePath + @"/sound/" + cueName + ".acb";
            }

            // An already registered sheet returns true before the list below is touched. Sheets
            // loaded by Initialize therefore never enter addedCueList through this method.
            if (CriAtom.GetCueSheet(cueName) != null)
            {
                return true;
            }

            // Recorded once, so FinalizeAll and the update unload know what to remove.
            if (!addedCueList.Contains(cueName))
            {
                addedCueList.Add(cueName);
            }

            // An .awb path is passed only when the companion file exists next to the .acb.
            // Otherwise it stays an empty string.
            var awbPath = string.Empty;
            if (ExistsAwb(path))
            {
                awbPath = path.Replace(".acb", ".awb");
            }

            var sheet = CriAtom.AddCueSheet(cueName, path, awbPath);

            if (sheet == null)
            {
                return false;
            }

            //ここにあるファイルがバグって、ACBファイルが読めていない可能性があるので、
            //その時は再取得を試みる
            if (sheet.acb == null)
            {
                // Unregistering the broken sheet means the next call fails the GetCueSheet check
                // and loads the file again, instead of returning true for a sheet with no ACB.
                RemoveCueSheet(cueName);
                return false;
            }
       
            return true;
        }

        /// <summary>
        /// キューシートのアンロード
        /// </summary>
        public void RemoveCueSheet(string name)
        {
            CriAtom.RemoveCueSheet(name);
        }

        /// <summary>
        /// DLしたデータまで消えるので、アップデートを実行する時にしか使わない
        /// </summary>
        public void RemoveAllCueSheetForAssetBundleUpdate()
        {
            // preinstallしたものを除き、CRIにすでにAcbが登録されているものがあると新しくロードしなくなる
            // そのため、明示的にアンロードしているが、その対象となっているものをAcbを停止させている可能性がある。その対策
            //BGM関係はDLしたらアンロードするだけではなく、同時にストップしなければならない
            if (se != null)
            {
                se.Stop();
            }

            if (voice != null)
            {
                voice.Stop();
            }

            if (seWithLoopAndFade != null)
            {
                seWithLoopAndFade.Stop();
            }

            if (IsPlayingBgm)
            {
                // Only a BGM whose sheet is about to be unloaded and is not itself a
                // preinstalled sheet name gets stopped; preinstalled BGM keeps playing through the
                // update.
                if (!string.IsNullOrEmpty(CurrentBgmName) &&
                    addedCueList.Contains(CurrentBgmName) &&
                    !preInstallAcb.Contains(CurrentBgmName))
                {
                    if (bgm != null)
                    {
                        bgm.Stop();
                    }
                }
            }

            // Unloads every recorded sheet except the preinstalled ones. Sources were stopped
            // first because their cues may come from these sheets.
            foreach (var item in addedCueList)
            {
                if (preInstallAcb.Contains(item))
                {
                    //プリインストールのものは全部消さなくて良い
                    continue;
                }

                RemoveCueSheet(item);
                Debug.Log("[AudioManager] アップデートのためにDL対象ファイルのキューシートをアンロード : " + item);
            }

            // After this, the list holds exactly the preinstalled names, so a later FinalizeAll
            // unloads those too.
            addedCueList.Clear();
            addedCueList.AddRange(preInstallAcb);
            // Clears the cache controller's record, since the sheets it tracked are now unloaded.
            cueSheetCacheController.Reset();
        }

        #region PlayMethods

        /// <summary>
        /// SEを再生する
        /// SoundHandlerで管理しているディクショナリから取得する
        /// </summary>
        public void PlaySe(string name)
        {
            if (se == null)
            {
                Debug.LogError("[AudioManager.PlaySe] se is null.");
                return;
            }
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            //acb追加
            var acb = "se_download";//se_downloadが配信対象
            // Cues missing from the table fall back to the se_download sheet.
            if (cueToAcbTableForAsset != null && cueToAcbTableForAsset.ContainsKey(name))
            {
                acb = cueToAcbTableForAsset[name];
            }

            // Loads the sheet on demand. If it is already registered, this returns true at once.
            var isAdd = this.AddCueSheet(acb, SoundFolder);
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlaySe : CueSheetを追加できませんでした[cue] : " + name);
                return;
            }

            // The cache controller is told only after a successful load and play call. Failures
            // return before this point.
            se.Play(name);
            cueSheetCacheController.Add(acb);
        }

        /// <summary>
        /// SEを再生する
        /// SoundHandlerで管理しているディクショナリから取得する
        /// ループしたいSEも、これを使って、別のaudiosouceから流す
        /// </summary>
        public void PlaySeWithLoopAndFade(string name, bool fade = false)
        {
            if (seWithLoopAndFade == null)
            {
                Debug.LogError("[AudioManager.PlaySeWithLoopAndFade] seWithLoopAndFade is null.");
                return;
            }
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            //acb追加
            var acb = "se_download";//se_downloadが配信対象
            if (cueToAcbTableForAsset != null && cueToAcbTableForAsset.ContainsKey(name))
            {
                acb = cueToAcbTableForAsset[name];
            }

            var isAdd = this.AddCueSheet(acb, SoundFolder);
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlaySeWithLoopAndFade : CueSheetを追加できませんでした[cue] : " + name);
                return;
            }
            // Clears fade times left by an earlier call, so a call without fade does not inherit
            // them.
            seWithLoopAndFade.player.ResetFaderParameters();
            if (fade)
            {
                seWithLoopAndFade.player.SetFadeInTime(SeFadeTime);
                seWithLoopAndFade.player.SetFadeOutTime(SeFadeTime);
            }
            seWithLoopAndFade.Play(name);

            cueSheetCacheController.Add(acb);
        }

        /// <summary>
        /// SEを再生する
        /// 直でcueIdを渡して再生
        /// 固定のSEのみ
        /// </summary>
        public void PlaySe(int seId)
        {
            if (se == null)
            {
                Debug.LogError("[AudioManager.PlaySe] se is null.");
                return;
            }

            // Builds the cue name with three-digit minimum padding: 7 gives "se_007" and 1234
            // gives "se_1234". No sheet is loaded, so the cue must be in a sheet that is already
            // registered.
            se.Play(string.Format("{0}{1:D3}", "se_", seId));
        }

        /// <summary>
        /// SEを再生する
        /// 直でcueIdを渡して再生
        /// 固定のSEのみ
        /// ループしたいSEも、これを使って、別のaudiosouceから流す
        /// </summary>
        public void PlaySeWithLoopAndFade(int seId, bool fade = false)
        {
            // Unlike PlaySe(int), this goes through the string overload, so the sheet is looked up
            // and loaded.
            PlaySeWithLoopAndFade(string.Format("{0}{1:D3}", "se_", seId), fade);
        }

        /// <summary>
        /// すべてのSEをストップ
        /// </summary>
        public void StopSe()
        {
            if (se == null)
            {
                Debug.LogError("[AudioManager.StopSe] se is null.");
                return;
            }
            if (seWithLoopAndFade == null)
            {
                Debug.LogError("[AudioManager.StopSe] seWithLoopAndFade is null.");
                return;
            }
            se.Stop();
            seWithLoopAndFade.Stop();
        }

        /// <summary>
        /// ループさせているSEをストップ
        /// </summary>
        public void StopLoopAndFadeSe()
        {
            if (seWithLoopAndFade == null)
            {
                Debug.LogError("[AudioManager.StopLoopAndFadeSe] seWithLoopAndFade is null.");
                return;
            }
            seWithLoopAndFade.Stop();
        }

        /// <summary>
        /// BGMを再生する
        /// SoundHandlerで管理しているディクショナリから取得する
        /// </summary>
        public void PlayBgm(string name, bool isLoop = true, bool fade = false)
        {
            if (bgm == null)
            {
                Debug.LogError("[AudioManager.PlayBgm] bgm is null.");
                return;
            }

            // Calling again with the BGM that is already playing or preparing does nothing, so the
            // track is not restarted.
            if (CurrentBgmName == name && IsPlayingBgm)
            {
                return;
            }

            //acb追加
            var isAdd = this.AddCueSheet(name, SoundFolder);
            // BGM cue names double as sheet names, so the cue name is loaded as a sheet.
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlayBgm : CueSheetを追加できませんでした[cue] : " + name);
                return;
            }

            bgm.player.ResetFaderParameters();
            // With fade, the new cue starts on the faded player. Without fade, StopBgm stops the
            // current track and clears CurrentBgmName first.
            if (fade)
            {
                bgm.player.SetFadeInTime(BgmFadeTime);
                bgm.player.SetFadeOutTime(BgmFadeTime);
            }
            else
            {
                StopBgm();
            }
            // Applied on every call, overriding the loop default set in Initialize.
            bgm.player.Loop(isLoop);
            bgm.Play(name);
            CurrentBgmName = name;

            cueSheetCacheController.Add(name);
        }

        /// <summary>
        /// BGMを再生する
        /// cueIdを渡して再生するように変更
        /// 固定のBGMのみ
        /// </summary>
        public void PlayBgm(int bgmId, bool isLoop = true, bool fade = false)
        {
            // For example, 24 gives "bgm_024" and 5 gives "bgm_005".
            PlayBgm(string.Format("{0}{1:D3}", "bgm_", bgmId), isLoop, fade);
        }

        /// <summary>
        /// BGMを一時停止
        /// </summary>
        public void PauseBgm()
        {
            if (bgm == null)
            {
                Debug.LogError("[AudioManager.PauseBgm] bgm is null.");
                return;
            }
            bgm.Pause(true);
        }

        /// <summary>
        /// BGMを再開
        /// </summary>
        public void ResumeBgm()
        {
            if (bgm == null)
            {
                Debug.LogError("[AudioManager.ResumeBgm] bgm is null.");
                return;
            }
            bgm.Pause(false);
        }

        /// <summary>
        /// BGMを停止
        /// </summary>
        public void StopBgm()
        {
            if (bgm == null)
            {
                Debug.LogError("[AudioManager.StopBgm] bgm is null.");
                return;
            }
            // Clearing the name before stopping lets IsPlayingBgm and the name check in PlayBgm
            // agree that nothing is playing.
            CurrentBgmName = string.Empty;
            bgm.Stop();
        }
    
        /// <summary>
        /// ボイスを再生する
        /// SoundHandlerで管理しているディクショナリから取得する
        /// </summary>
        public void PlayVoice(string name, bool withDucking = false)
        {
        }

        /// <summary>
        /// ボイスを再生する（チュートリアル用）
        /// </summary>
        public void PlayVoiceTutorial(string name, bool withDucking = false)
        {
            if (voice == null)
            {
                Debug.LogError("[AudioManager.PlayVoiceTutorial] voice is null.");
                return;
            }

            //acb追加
            var isAdd = this.AddCueSheet(TutorialVoiceAcbFile.Replace(".acb", string.Empty), SoundFolder);
            // The tutorial sheet is not preinstalled, so it is loaded from the download folder on
            // first use.
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlayVoiceTutorial : CueSheetを追加できませんでした[cueName]: " + name);
                return;
            }

            voice.Play(name);
            if (withDucking)
            {
                // Ducking is started after Play, so the controller sees a voice that has already
                // started.
                duckingController.Execute(voice, bgm, bgmMasterVolume);
            }

            cueSheetCacheController.Add(TutorialVoiceAcbFile.Replace(".acb", string.Empty));
        }

        /// <summary>
        /// ボイスを再生する（チュートリアル用）
        /// cueIdを渡して再生するように変更
        /// 固定のボイスのみ
        /// </summary>
        public void PlayVoiceTutorial(int voiceId, bool withDucking = false)
        {
            // For example, 12 gives "tutorial_voice_012".
            PlayVoiceTutorial(string.Format("{0}{1:D3}", TutorialVoiceCuePrefix, voiceId), withDucking);
        }

        /// <summary>
        /// ボイスを再生する（システム用）
        /// </summary>
        public void PlayVoiceSystem(int characterId, SystemVoiceId systemVoiceId, bool withDucking = false)
        {
            if (voice == null)
            {
                Debug.LogError("[AudioManager.PlayVoiceSystem] voice is null.");
                return;
            }

            // For example, character 5 with Company (1) gives "system_voice_005_001".
            var cueName = string.Format("{0}{1:000}_{2:000}", SystemVoiceCuePrefix, characterId, (int) systemVoiceId);

            //acb追加
            var isAdd = this.AddCueSheet(SystemVoiceAcbFile.Replace(".acb", string.Empty), SoundFolder);
            // The system voice sheet is preinstalled, so AddCueSheet normally finds it already
            // registered.
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlayVoiceSystem : CueSheetを追加できませんでした[cueName]: " + cueName);
                return;
            }

            voice.Play(cueName);
            if (withDucking)
            {
                duckingController.Execute(voice, bgm, bgmMasterVolume);
            }

            cueSheetCacheController.Add(SystemVoiceAcbFile.Replace(".acb", string.Empty));
        }

        /// <summary>
        /// ボイスを再生する（プロフィール用）
        /// </summary>
        public void PlayVoiceProfile(int profileId, string name, bool withDucking = false)
        {
            if (voice == null)
            {
                Debug.LogError("[AudioManager.PlayVoiceProfile] voice is null.");
                return;
            }

            //ファイル名
            var acbFile = string.Format("{0}{1:000}.acb", "voice_profile_", profileId);

            //プロフィール音声再生直前に音声ファイルを追加する
            var isAdd = this.AddCueSheet(acbFile.Replace(".acb", string.Empty), SoundFolder);
            // The sheet is named from profileId padded to three digits: 3 gives
            // "voice_profile_003".
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlayVoiceProfile : CueSheetを追加できませんでした: " + acbFile);
                return;
            }

            //Cue Nameは"name"に入ってくる
            var cuename = string.Format(ProfileVoiceCuePlaceholder, profileId, name);

            // For example, profileId 3 and name "greet" play cue "profile_003_greet" from sheet
            // voice_profile_003.
            voice.Play(cuename);
            if (withDucking)
            {
                duckingController.Execute(voice, bgm, bgmMasterVolume);
            }

            cueSheetCacheController.Add(acbFile.Replace(".acb", string.Empty));
        }
        
        /// <summary>
        /// ボイスを再生する（選手用・スキル用）
        /// </summary>
        public void PlayVoiceCard(int soundId, string name, bool withDucking = false)
        {
            if (voice == null)
            {
                Debug.LogError("[AudioManager.PlayVoiceCard] voice is null.");
                return;
            }

            //ファイル名
            var acbFile = string.Format("{0}{1:000000}.acb", "voice_character_", soundId);

            //音声再生直前に音声ファイルを追加する
            var isAdd = this.AddCueSheet(acbFile.Replace(".acb", string.Empty), SoundFolder);
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlayVoiceCard : CueSheetを追加できませんでした: " + acbFile);
                return;
            }

            //Cue Nameは"name"に入ってくる
            var cuename = string.Format(CardVoiceCuePlaceholder, soundId, name);

            // For example, soundId 1234 and name "atk" play cue "character_001234_atk" from sheet
            // voice_character_001234.
            voice.Play(cuename);
            if (withDucking)
            {
                duckingController.Execute(voice, bgm, bgmMasterVolume);
            }

            cueSheetCacheController.Add(acbFile.Replace(".acb", string.Empty));
        }

        /// <summary>
        /// ボイスを再生する（超絶プロフィール用）
        /// </summary>
        public void PlayVoiceCharageki(int packingId, string name, bool withDucking = false)
        {
        }

        /// <summary>
        /// ボイスを停止
        /// </summary>
        public void StopVoice()
        {
            if (voice == null)
            {
                Debug.LogError("[AudioManager.StopVoice] voice is null.");
                return;
            }
            voice.Stop();
        }

        #endregion PlayMethods

        /// <summary>
        /// ACBのCueName一覧を取得する
        /// </summary>
        public List<string> AcbCueList(string acbFileName)
        {
            // Accepts a full path or a bare name. Directories and the extension are stripped, so
            // ".../sound/se_download.acb" and "se_download" read the same sheet.
            var acbFile = Path.GetFileName(acbFileName);
            var acbName = acbFile.Replace(".acb", string.Empty);

            var acb = CriAtom.GetAcb(acbName);
            // Only sheets CriAtom has loaded can be read. Otherwise an error is logged and an
            // empty, non-null list is returned.
            if (acb == null)
            {
                Debug.LogError(string.Format("cannnot find acbfile [{0}]", acbFile));
                return new List<string>();
            }

            var cueInfoArray = acb.GetCueInfoList();
            return
                new List<string>(Array.ConvertAll(cueInfoArray,
                    delegate(CriAtomEx.CueInfo cueInfo) { return cueInfo.name; }));
        }

        /// <summary>
        /// Returns the input unchanged, because BGM cue names are their sheet names, as in PlayBgm.
        /// </summary>
        public string GetBgmAcbFileByCueName(string cueName)
        {
            return cueName;
        }

        /// <summary>
        /// Same lookup and se_download fallback that PlaySe uses.
        /// </summary>
        public string GetSeAcbFileByCueName(string cueName)
        {
            if (cueToAcbTableForAsset != null && cueToAcbTableForAsset.ContainsKey(cueName))
            {
                return cueToAcbTableForAsset[cueName];
            }
            else
            {
                return "se_download";
            }
        }

        public string GetSystemVoiceAcbFile()
        {
            return SystemVoiceAcbFile.Replace(".acb", string.Empty);
        }

        /// <summary>
        /// Matches the sheet naming in PlayVoiceProfile: 3 gives "voice_profile_003".
        /// </summary>
        public string GetProfileVoiceAcbFile(int characterId)
        {
            return string.Format("{0}{1:d3}", "voice_profile_", characterId);
        }

        /// <summary>
        /// Matches PlayVoiceCard: 1234 gives "voice_character_001234".
        /// </summary>
        public string GetCardVoiceAcbFile(int soundId)
        {
            return string.Format("{0}{1:d6}", "voice_character_", soundId);
        }

        /// <summary>
        /// Clears in place, so holders of AcbToCueTableForAsset see the empty tables. Before
        /// Initialize both fields are null, and this throws.
        /// </summary>
        public void CleanDictionary()
        {
            acbToCueTableForAsset.Clear();
            cueToAcbTableForAsset.Clear();
        }

        #endregion private methods

        #region private methods

        /// <summary>
        /// Three cases. If voice polling is complete and no ducking fade runs, bgm gets master
        /// times the ducking ratio (master 0.5 with ratio 0.4 gives 0.2). If polling is complete
        /// but a fade runs, nothing is set. If polling is not complete, bgm gets the master volume.
        /// </summary>
        private void ApplyBgmVolume()
        {
            if (bgm == null)
            {
                Debug.LogError("[AudioManager.ApplyBgmVolume] bgm is null.");
                return;
            }
            if (duckingController.IsPollingVoiceCompleted)
            {
                if (!duckingController.IsFadingForDucking)
                {
                    bgm.volume = bgmMasterVolume * duckingController.BgmVolumeRatioAtDucking;
                }
            }
            else
            {
                bgm.volume = bgmMasterVolume;
            }
        }

        /// <summary> acbファイルのパスに対応するawbファイルが存在するかどうか
        /// </summary>
        private bool ExistsAwb(string acbPath)
        {
            // acbを同じ拡張子がawb
            var awbPath = acbPath.Replace(".acb", ".awb");

            // awbの存在確認
            var exists = System.IO.File.Exists(awbPath);

            // Checks only for the .awb beside the given .acb path, with the same base name.
            if (!exists) return false;
            return true;
        }

        /// <summary>
        /// Bgmかどうか
        /// </summary>
        private bool IsBgmFile(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }

            // A substring match anywhere: "bgm_005.acb" is BGM, and "se_preinstall.acb" is not.
            if (file.IndexOf("bgm_") < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ディクショナリ対象データかどうか
        /// </summary>
        private bool IsDictionaryData(string target)
        {
            // A match counts only at an index above zero, which holds for full paths from
            // Directory.GetFiles. For example, ".../sound/bgm_024.acb" is accepted.
            foreach (var item in preInstallAcb)
            {
                if (target.IndexOf(item) > 0)
                {
                    return true;
                }
            }

            if (target.IndexOf("se_download") > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only the main voice source. Profile instance players are not considered.
        /// </summary>
        public bool IsAnyVoicePlaying()
        {
            if (voice != null)
            {
                if (voice.status == CriAtomSource.Status.Playing || voice.status == CriAtomSource.Status.Prep)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match against the preinstalled names, so "bgm_005.acb" with its
        /// extension returns false.
        /// </summary>
        public bool IsPreinstallAcb(string acb)
        {
            foreach (var preAcb in this.preInstallAcb)
            {
                if (preAcb.Equals(acb))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion private static methods

        /// <summary>
        /// Each call creates its own source so profile voices can overlap the main voice. Its
        /// volume is read from SettingManager once at creation, so later VoiceVolume changes do not
        /// reach it.
        /// </summary>
        public void PlayVoiceProfileOnInstancePlayer(int profileId, string name)
        {
            CriAtomSource instancePlayer = CreateCriAtomSource("voice");
            instancePlayer.use3dPositioning = false;
            instancePlayer.player.SetVoicePriority(VoicePriorityVoice);
            instancePlayer.player.SetVolume(1.0f);
            instancePlayer.volume = SettingManager.VoiceValue;

            //ファイル名
            var acbFile = string.Format("{0}{1:000}.acb", "voice_profile_", profileId);

            //プロフィール音声再生直前に音声ファイルを追加する
            var isAdd = this.AddCueSheet(acbFile.Replace(".acb", string.Empty), SoundFolder);
            if (!isAdd)
            {
                Debug.LogError("[AudioManager] PlayVoiceProfile : CueSheetを追加できませんでした: " + acbFile);
                return;
            }

            //Cue Nameは"name"に入ってくる
            var cueName = string.Format(ProfileVoiceCuePlaceholder, profileId, name);

            StartCoroutine(PlayInstancePlayer(instancePlayer, cueName));
        }

        /// <summary>
        /// Plays the cue, then checks every frame while it is preparing or playing. Once it is
        /// finished, the extra source component is destroyed.
        /// </summary>
        private IEnumerator PlayInstancePlayer(CriAtomSource player, string cueName)
        {
            player.Play(cueName);
            cueSheetCacheController.Add(cueName);
            yield return new WaitWhile(() =>
            {
                return player.status == CriAtomSource.Status.Playing || player.status == CriAtomSource.Status.Prep;
            });
            Destroy(player);
        }
    }
}
