// Stand-in for the CRI ADX2 audio runtime (CriAtom, CriAtomSource, CriAtomExPlayer, CriFsPlugin): an audio
// device that keeps cue sheets, volumes and play state and plays nothing. A cue has no sound data here, so
// a cue that does not loop has ended by the frame after it was started; a looping one plays until stopped.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CriFsPlugin
{
    public const int defaultInstallBufferSize = 4 * 1024 * 1024;

    public static int numberOfLoaders { get; private set; }
    public static int numberOfBinders { get; private set; }
    public static int numberOfInstallers { get; private set; }
    public static int installBufferSize { get; private set; }
    public static int maxPath { get; private set; }
    public static bool minimizeFileDescriptorUsage { get; private set; }

    public static void SetConfigParameters(int num_loaders, int num_binders, int num_installers,
        int install_buffer_size, int max_path, bool minimize_file_descriptor_usage)
    {
        numberOfLoaders = num_loaders;
        numberOfBinders = num_binders;
        numberOfInstallers = num_installers;
        installBufferSize = install_buffer_size;
        maxPath = max_path;
        minimizeFileDescriptorUsage = minimize_file_descriptor_usage;
    }
}

public static class CriAtomEx
{
    public struct CueInfo
    {
        public int id;
        public string name;
    }
}

/// <summary>A loaded ACB: the cues of a sheet. No sound data is read, so it lists no cues.</summary>
public class CriAtomExAcb
{
    readonly CriAtomEx.CueInfo[] cues = new CriAtomEx.CueInfo[0];

    public string path { get; private set; }

    internal CriAtomExAcb(string path) { this.path = path; }

    public CriAtomEx.CueInfo[] GetCueInfoList()
    {
        return (CriAtomEx.CueInfo[])cues.Clone();
    }
}

public class CriAtomCueSheet
{
    public string name;
    public string acbFile;
    public string awbFile;
    public CriAtomExAcb acb;
}

/// <summary>The audio runtime's component; it keeps the registered cue sheets.</summary>
public class CriAtom : MonoBehaviour
{
    static readonly Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();

    public bool dontDestroyOnLoad = false;

    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
    {
        var sheet = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile, acb = new CriAtomExAcb(acbFile) };
        cueSheets[name ?? string.Empty] = sheet;
        return sheet;
    }

    public static CriAtomCueSheet GetCueSheet(string name)
    {
        CriAtomCueSheet sheet;
        return name != null && cueSheets.TryGetValue(name, out sheet) ? sheet : null;
    }

    public static void RemoveCueSheet(string name)
    {
        if (name != null)
            cueSheets.Remove(name);
    }

    public static CriAtomExAcb GetAcb(string cueSheetName)
    {
        var sheet = GetCueSheet(cueSheetName);
        return sheet == null ? null : sheet.acb;
    }
}

/// <summary>The player behind a source: volume, priority, loop and fader settings.</summary>
public class CriAtomExPlayer
{
    public float volume = 1f;
    public int voicePriority;
    public bool loop;
    public bool hasFader;
    public int fadeInTime;
    public int fadeOutTime;

    public void SetVolume(float volume) { this.volume = volume; }
    public void SetVoicePriority(int priority) { voicePriority = priority; }
    public void Loop(bool sw) { loop = sw; }
    public void AttachFader() { hasFader = true; }
    public void DetachFader() { hasFader = false; ResetFaderParameters(); }
    public void SetFadeInTime(int ms) { fadeInTime = ms; }
    public void SetFadeOutTime(int ms) { fadeOutTime = ms; }
    public void ResetFaderParameters() { fadeInTime = 0; fadeOutTime = 0; }
}

/// <summary>A sound source: plays cues by name and tells its state.</summary>
public class CriAtomSource : MonoBehaviour
{
    public enum Status
    {
        Stop,
        Prep,
        Playing,
        PlayEnd,
        Error,
    }

    static int frame;

    static CriAtomSource()
    {
        EngineLoop.FrameEnded += () => frame++;
    }

    readonly CriAtomExPlayer exPlayer = new CriAtomExPlayer();
    Status playStatus = Status.Stop;
    int startFrame;
    bool paused;

    public string cueName;
    public string cueSheet;
    public float volume = 1f;
    public bool loop;
    public bool use3dPositioning = true;

    public CriAtomExPlayer player { get { return exPlayer; } }

    public bool IsPaused() { return paused; }

    public Status status
    {
        get
        {
            if (playStatus == Status.Playing && !paused && !loop && !exPlayer.loop && frame > startFrame)
                playStatus = Status.PlayEnd;
            return playStatus;
        }
    }

    public void Play()
    {
        Play(cueName);
    }

    public void Play(string cueName)
    {
        this.cueName = cueName;
        playStatus = Status.Playing;
        startFrame = frame;
        paused = false;
    }

    public void Stop()
    {
        playStatus = Status.Stop;
        paused = false;
    }

    public void Pause(bool sw)
    {
        paused = sw;
    }
}
