/*
 * Wraps Google Play Games setup, sign-in and two saved-game slots: one holds an identifier string
 * and one holds a device-info string, each stored as UTF-16 bytes. A save stores the bytes in a
 * field, opens the slot with automatic conflict resolution, and commits those bytes from the open
 * callback. A per-slot busy flag drops any further save of that slot until the chain finishes. A
 * read is a coroutine that opens the slot, reads the binary data through callbacks, and polls the
 * shared byte field every frame until it is non-null, then decodes it. Prepare is meant to run
 * before sign-in, saves or reads, and save results are shown in one dialog at a time.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Text;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Minerel;
using Minerel.Dialog;
using Minerel.GUI;
using UniRx;

/// <summary>
/// GooglePlayGamesAPIを管理するクラス
/// </summary>
public class GPGSManager : MonoBehaviour
{
    /// <summary>
    /// Chooses which open callback the two Open methods attach: Save leads to a commit of the
    /// stored bytes, Read leads to a binary read.
    /// </summary>
    public enum GameState
    {
        Save,
        Read
    }

    // SavedGameで使用するファイル名
    private const string identifierSaveName = "hachinai";
    /// <summary>
    /// A separate slot name, so the device info never overwrites the identifier file.
    /// </summary>
    private const string deviceInfoSaveGame = "hachinai_device";

    // 保存するデータ
    private byte[] byteIdentifier = null;
    /// <summary>
    /// Each field serves both directions: it holds the bytes to write during a save and receives
    /// the bytes of a read. The Get coroutines treat null as "no result yet", so any non-null
    /// value, including one left by an earlier call, ends their wait.
    /// </summary>
    private byte[] byteDeviceInfo = null;

    // どちらかの保存中であればフラグを立てる
    bool identifierSaving = false;
    /// <summary>
    /// Each flag is cleared only in the last callback of its own save chain, either the open
    /// failure or the write result. A Set call made while the flag is up is dropped, not queued.
    /// </summary>
    bool deviceInfoSaving = false;

    // エラーと成功のダイアログを表示しているか
    bool dialogShowed = false;

    /// <summary>
    /// GPGSを利用できるよう準備。
    /// MonoBehaviourで利用する際はAwake()から呼び出してください。
    /// </summary>
    public void Prepare()
    {
        // Android向けにGoogleサービスを有効化
        var config = new PlayGamesClientConfiguration.Builder()
       .EnableSavedGames()
       .EnableHidePopups()
       .Build();
        // The configuration has to be installed before Activate so that the activated platform has
        // saved games enabled and popups hidden.
        PlayGamesPlatform.InitializeInstance(config);

        Debug.Log("[GPGA]initialize");
        PlayGamesPlatform.DebugLogEnabled = true;

        // Setup Google Play Game
        PlayGamesPlatform.Activate();

        Debug.Log("準備が完了しました");
    }

    // -- サインイン
    /// <summary>
    /// サインインを行います。
    /// </summary>
    public void SignIn(System.Action<bool> callback)
    {
        // Activate makes Play Games the active Social platform, so Social.localUser below
        // authenticates through it.
        PlayGamesPlatform.Activate();

        Debug.Log("サインインします");

        Social.localUser.Authenticate((bool success) =>
        {
            // The result is passed on before logging, and the callback must not be null.
            callback(success);

            if (success)
            {
                Debug.Log("サインイン成功");
            }
            else
            {
                Debug.Log("サインイン失敗");
            }
        });
    }

    /// <summary>
    /// Signs out of the Play Games instance; after this, IsLogined reads the authenticated state of
    /// Social.localUser.
    /// </summary>
    public void SingOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    /// <summary>
    /// サインインしているかを取得します。
    /// </summary>
    public bool IsLogined()
    {
        return Social.localUser.authenticated;
    }

    // -- セーブ・ロード
    /// <summary>
    /// Identifierを保存します
    /// </summary>
    public void SetIdentifier(string identifier)
    {
        // A second save of the same slot while one is in flight returns here without touching
        // byteIdentifier.
        if (identifierSaving) { return; }
        identifierSaving = true;

        Debug.Log(identifier + "を保存します");

        // stringをbyte[]に変換し保存する
        byteIdentifier = Encoding.GetEncoding("utf-16").GetBytes(identifier);
        // The open callback reads byteIdentifier later, so the bytes must be assigned before this
        // call.
        OpenSavedGame(identifierSaveName, GameState.Save);
    }

    // 非同期でIdentifierを取得する
    public IEnumerator GetIdentifier(Action<string> callback)
    {
        // Must be run as a coroutine; the result reaches the caller only through the callback.
        OpenSavedGame(identifierSaveName, GameState.Read);

        // 変数に値が入るまで待つ
        while (byteIdentifier == null)
        {
            // Waits one frame per pass, until OnSavedGameDataRead stores the data or a failure
            // path stores an empty array.
            yield return null;
        }

        Debug.Log("byteIdentifierがnullじゃなくなった");

        // identifierStringに変換して渡す
        var identifierString = Encoding.GetEncoding("utf-16").GetString(byteIdentifier);

        // A failed read leaves an empty array, which decodes to "" and is replaced here. Example:
        // new byte[0] → GetString gives "" → the callback receives "default".
        if (string.IsNullOrEmpty(identifierString))
        {
            identifierString = "default";
        }

        Debug.Log("byteIdentifierString : " + identifierString);
        callback.Invoke(identifierString);
    }

    /// <summary>
    /// セーブデータを参照し、障害がなければコールバックを呼び出す。
    /// </summary>
    private void OpenSavedGame(string filename, GameState state)
    {
        // Both branches use the same source and conflict rule and differ only in the callback,
        // which decides whether a write or a read follows.
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        switch (state)
        {
            case GameState.Save:
                savedGameClient.OpenWithAutomaticConflictResolution(
                filename, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                OnSavedGameOpenedForSave);
                break;

            case GameState.Read:
                savedGameClient.OpenWithAutomaticConflictResolution(
                filename, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                OnSavedGameOpenedForRead);
                break;
        }
    }

    // Identifierを保存する際に呼ばれるメソッド
    public void OnSavedGameOpenedForSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // The played time written is always zero.
            SaveGame(game, byteIdentifier, TimeSpan.Zero);
        }
        else
        {
            ShowErrorDialog();
            Debug.Log("ゲームデータが開けませんでした");
            // Clearing the flag here lets a later SetIdentifier try again after an open failure.
            identifierSaving = false;
        }
    }

    public void OnSavedGameOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            LoadGameData(game);
        }
        else
        {
            Debug.Log("ゲームデータが開けませんでした");
            // The empty array is set only when the field is null, so it ends a waiting
            // GetIdentifier loop without replacing bytes already held.
            if (byteIdentifier == null) { byteIdentifier = new byte[0]; }
        }
    }

    /// <summary>
    /// ゲームデータを保存
    /// </summary>
    private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
    {
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // The description carries the local time of the save, and the played time comes from the
        // caller.
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();

        // The write result goes to OnSavedGameWritten, which also ends the save chain.
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }

    // Identifierの保存結果
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // If a dialog is already open, no new one is shown, but the log and the flag reset
            // still run.
            ShowSuccessDialog();
            Debug.Log("identifierの保存に成功しました");
        }
        else
        {
            ShowErrorDialog();
            Debug.Log("エラーによりidentifierの保存に失敗しました");
        }

        // Reset on both outcomes, so either result allows the next save.
        identifierSaving = false;
    }

    /// <summary>
    /// ゲームデータ格納領域のロード
    /// </summary>
    private void LoadGameData(ISavedGameMetadata game)
    {
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // The bytes arrive in OnSavedGameDataRead.
        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }

    // Identifierの読み込み結果
    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Replacing the field is what releases the polling loop in GetIdentifier.
            byteIdentifier = data;
            Debug.Log("identifierの読み込みに成功しました");
        }
        else
        {
            Debug.Log("identifierの読み込みに失敗しました");
            // Same rule as the open failure: only a null field becomes an empty array.
            if (byteIdentifier == null) { byteIdentifier = new byte[0]; }
        }
    }

    /// <summary>
    /// デバイス情報を保存
    /// </summary>
    public void SetDeviceInfo(string deviceInfo)
    {
        // Mirrors SetIdentifier, but with its own flag, so an identifier save and a device-info
        // save can run at the same time.
        if (deviceInfoSaving) { return; }
        deviceInfoSaving = true;

        Debug.Log(deviceInfo + "をデバイス情報として保存します");

        // stringをbyte[]に変換し保存する
        byteDeviceInfo = Encoding.GetEncoding("utf-16").GetBytes(deviceInfo);
        // byteDeviceInfo must be set before the open callback reads it.
        OpenSavedDeviceInfo(deviceInfoSaveGame, GameState.Save);
    }

    // 非同期でデバイス情報を取得する
    public IEnumerator GetDeviceinfo(Action<string> callback)
    {
        // Same wait-and-decode flow as GetIdentifier, on the device-info slot and field.
        OpenSavedDeviceInfo(deviceInfoSaveGame, GameState.Read);

        // 変数に値が入るまで待つ
        while (byteDeviceInfo == null)
        {
            yield return null;
        }

        Debug.Log("byteDeviceInfoがnullじゃなくなった");

        // deviceInfoStringに変換して渡す
        var deviceInfoString = Encoding.GetEncoding("utf-16").GetString(byteDeviceInfo);

        // An empty or failed read also yields "default" here.
        if (string.IsNullOrEmpty(deviceInfoString))
        {
            deviceInfoString = "default";
        }

        Debug.Log("byteDeviceInfoString : " + deviceInfoString);
        callback.Invoke(deviceInfoString);
    }

    /// <summary>
    /// セーブデバイス情報を参照し、障害がなければコールバックを呼び出す。
    /// </summary>
    private void OpenSavedDeviceInfo(string filename, GameState state)
    {
        // Mirrors OpenSavedGame but routes to the device-info callbacks.
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        switch (state)
        {
            case GameState.Save:
                savedGameClient.OpenWithAutomaticConflictResolution(
                filename, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                OnSavedGameOpenedForSaveDeviceInfo);
                break;

            case GameState.Read:
                savedGameClient.OpenWithAutomaticConflictResolution(
                filename, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                OnSavedGameOpenedForReadDeviceInfo);
                break;
        }
    }

    // デバイス情報を保存する際に呼ばれるメソッド
    public void OnSavedGameOpenedForSaveDeviceInfo(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            SaveDeviceInfo(game, byteDeviceInfo, TimeSpan.Zero);
        }
        else
        {
            Debug.Log("ゲームデータが開けませんでした");
            // Unlike the identifier path, an open failure here shows no error dialog; only the
            // flag is cleared.
            deviceInfoSaving = false;
        }
    }

    public void OnSavedGameOpenedForReadDeviceInfo(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            LoadDeviceInfo(game);
        }
        else
        {
            Debug.Log("ゲームデータが開けませんでした");
            // Only a null field becomes an empty array, which ends the GetDeviceinfo wait.
            if (byteDeviceInfo == null) { byteDeviceInfo = new byte[0]; }
        }
    }

    /// <summary>
    /// ゲームデータを保存
    /// </summary>
    private void SaveDeviceInfo(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
    {
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();

        // The commit result goes to OnSavedDeviceInfoWritten.
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedDeviceInfoWritten);
    }

    // デバイス情報の保存結果
    public void OnSavedDeviceInfoWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ShowSuccessDialog();
            Debug.Log("deviceInfoの保存に成功しました");
        }
        else
        {
            ShowErrorDialog();
            Debug.Log("エラーによりdeviceInfoの保存に失敗しました");
        }

        // Reset on both outcomes.
        deviceInfoSaving = false;
    }

    /// <summary>
    /// ゲームデータ格納領域のロード
    /// </summary>
    private void LoadDeviceInfo(ISavedGameMetadata game)
    {
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // The bytes arrive in OnSavedDeviceInfoRead.
        savedGameClient.ReadBinaryData(game, OnSavedDeviceInfoRead);
    }

    // デバイス情報の読み込み結果
    public void OnSavedDeviceInfoRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Storing the data releases the GetDeviceinfo polling loop.
            byteDeviceInfo = data;
            Debug.Log("deviceInfoの読み込みに成功しました");
        }
        else
        {
            Debug.Log("deviceInfoの読み込みに失敗しました");
            // Keeps existing bytes and fills only a null field.
            if (byteDeviceInfo == null) { byteDeviceInfo = new byte[0]; }
        }
    }

    // エラーダイアログ
    private void ShowErrorDialog()
    {
        // 開いていなかったら開く
        if (dialogShowed) { return; }
        // The flag is set before the dialog opens, so a success or error arriving meanwhile is
        // dropped instead of stacking dialogs.
        dialogShowed = true;
        // Only the cancel button is given, and it uses the Ok parameter.
        var arg = new OkCancelDialog.Argument
        {
            title = Localize.I.Get("GooglePlayGamesTakeOverTitle"),
            description = Localize.I.Get("GooglePlayGamesTakeOverErrorConfirm"),
            okButton = null,
            cancelButton = OkCancelDialog.ButtonParameter.Ok(),
        };
        OkCancelDialog.OpenAsObservable(arg)
            .Subscribe(yes =>
            {
                // Any emitted value clears the flag, whatever its content.
                dialogShowed = false;
            });
    }

    // 成功ダイアログ
    private void ShowSuccessDialog()
    {
        // 開いていなかったら開く
        if (dialogShowed) { return; }
        // Shares dialogShowed with the error dialog, so only one of the two can be open.
        dialogShowed = true;
        var arg = new OkCancelDialog.Argument
        {
            title = Localize.I.Get("GooglePlayGamesTakeOverTitle"),
            description = Localize.I.Get("GooglePlayGamesTakeOverConfirm"),
            okButton = null,
            cancelButton = OkCancelDialog.ButtonParameter.Ok(),
        };
        OkCancelDialog.OpenAsObservable(arg)
            .Subscribe(yes =>
            {
                // Clears the shared flag when the dialog emits.
                dialogShowed = false;
            });
    }
}
