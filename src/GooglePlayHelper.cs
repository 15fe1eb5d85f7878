/*
 * Runs as a single instance. The first GooglePlayHelper to wake sets up Play Games with saved
 * games enabled and activates it, and any later copy destroys its own game object. A save
 * serializes LevelPackData with BinaryFormatter into a byte array before any request starts, then
 * opens the named cloud save and commits the bytes. A load opens the save, reads it, deserializes
 * it and hands the result to DataManager.LevelPackDataLoaded. Every Play Games answer arrives
 * through a callback after these methods have returned, and failures only reach Log.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Signs the player in to Google Play Games and keeps level pack data in its cloud saves. While
/// debug is on, every message also goes to debugText.
/// </summary>
public class GooglePlayHelper : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake to run; later copies leave it unchanged and destroy themselves.
    /// </summary>
    public static GooglePlayHelper instance = null;

    public bool debug;
    public Text debugText;

    /// <summary>
    /// Asks the platform on each access instead of keeping a flag of its own.
    /// </summary>
    public bool connected { get { return PlayGamesPlatform.Instance.IsAuthenticated(); } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            // The configuration must be initialised before Activate, and saved games have to be
            // enabled here for the SavedGame calls below to be usable.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
        }
        else
        {
            Debug.Log("GooglePlayHelper instance already exists. Removing this one");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Always writes to the Unity console. The on-screen text only grows, one line per message, and
    /// only while debug is set and debugText is assigned.
    /// </summary>
    void Log(string message)
    {
        Debug.Log(message);
        if (debug && debugText != null)
        {
            debugText.text += message + "\n";
        }
    }

    /// <summary>
    /// Either callback may be null; this only signs in.
    /// </summary>
    public void LogIn(UnityAction success, UnityAction fail)
    {
        Log("Logging in to GooglePlay");
        // LogIn returns at once; this callback runs later, when the platform has an answer.
        PlayGamesPlatform.Instance.Authenticate((bool signedIn) =>
        {
            if (signedIn)
            {
                Log("GooglePlay login succeeded");
                if (success != null) success();
            }
            else
            {
                Log("GooglePlay login failed");
                if (fail != null) fail();
            }
        });
    }

    public void LogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        Log("Logged out of GooglePlay");
    }

    public void ShowSaveSelectUI()
    {
        // Lists at most 5 saves and offers neither creating nor deleting. The choice is only
        // logged, not loaded.
        PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI("Saved Games", 5, false, false, (SelectUIStatus status, ISavedGameMetadata game) =>
        {
            if (status == SelectUIStatus.SavedGameSelected)
            {
                Log("Selected saved game: " + game.Filename + ", last saved " + game.LastModifiedTimestamp);
            }
            else
            {
                Log("No saved game selected: " + status);
            }
        });
    }

    public void SaveGameSilently()
    {
        // With no level pack loaded there is nothing to serialize, so it stops before touching the
        // cloud.
        LevelPackData data = DataManager.GetCurrentLevelPackData();
        if (data == null)
        {
            Log("No level pack data loaded. Nothing to save.");
            return;
        }
        SaveLevelPackData(DataManager.googlePlayDataFile_levelPackCompletion, data);
    }

    public void SaveLevelPackData(string saveName, LevelPackData data)
    {
        // Written with the same binary format as DataManager's local files.
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // Serializing happens before the open request, so the saved bytes are fixed at call time
        // even if the data changes before the callback runs.
        MemoryStream stream = new MemoryStream();
        binaryFormatter.Serialize(stream, data);
        byte[] bytes = stream.ToArray();

        Log("Saving " + saveName + " to the cloud");
        // If the cloud holds conflicting versions, opening keeps the one with the longest
        // playtime.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(saveName, ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                Log("Could not open saved game " + saveName + ": " + status);
                return;
            }

            // Only the description changes in the metadata; the whole byte array replaces the
            // save's contents.
            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription("Level pack data").Build();
            // The commit status is only logged, and callers get no callback either way.
            PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, update, bytes, (SavedGameRequestStatus commitStatus, ISavedGameMetadata saved) =>
            {
                Log("Saved game " + saveName + " written: " + commitStatus);
            });
        });
    }

    public void LoadLevelPackData(string saveName)
    {
        Log("Loading " + saveName + " from the cloud");
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(saveName, ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                Log("Could not open saved game " + saveName + ": " + status);
                return;
            }

            PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, (SavedGameRequestStatus readStatus, byte[] bytes) =>
            {
                if (readStatus != SavedGameRequestStatus.Success)
                {
                    Log("Could not read saved game " + saveName + ": " + readStatus);
                    return;
                }

                LevelPackData data;
                // Any non-empty content is read as a BinaryFormatter-serialized LevelPackData, as
                // SaveLevelPackData writes it.
                if (bytes.Length > 0)
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    data = (LevelPackData)binaryFormatter.Deserialize(new MemoryStream(bytes));
                }
                else
                {
                    // A new cloud save holds nothing yet, so play starts from the standard data.
                    Log("Saved game " + saveName + " is empty. Using standard data.");
                    data = new LevelPackData();
                    data.FillWithStandard();
                }
                // Deserialized and standard data reach DataManager the same way. A failed open or
                // read returns earlier, so nothing is delivered then.
                DataManager.LevelPackDataLoaded(data);
            });
        });
    }
}
