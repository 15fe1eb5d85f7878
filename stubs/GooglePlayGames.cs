// Stand-in for the sign-in and cloud-save plugin (namespace GooglePlayGames and below). Sign-in
// succeeds or fails as PlayGamesPlatform.signInSucceeds says; saved games are files in their own
// folder under the data folder, and the select UI takes the newest save as the player's choice.
// Written for this project from the game's calls; not the plugin's code.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        /// <summary>Stand-in setting: whether signing in succeeds on this machine.</summary>
        public static bool signInSucceeds;

        bool authenticated;
        readonly SavedGameFolder savedGames = new SavedGameFolder();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        /// <summary>
        /// The configuration is ignored in this stub, so saved games work whether or not
        /// EnableSavedGames was called; the real plugin keeps it and only allows saved games when
        /// they were enabled.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        /// <summary>
        /// Only returns the instance here, whereas the real Activate also makes it Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate() { return Instance; }

        public void Authenticate(Action<bool> callback)
        {
            Engine.Later(() =>
            {
                authenticated = signInSucceeds;
                callback(authenticated);
            });
        }

        public bool IsAuthenticated() { return authenticated; }

        public void SignOut() { authenticated = false; }

        public ISavedGameClient SavedGame { get { return savedGames; } }

        internal static void Reset()
        {
            instance = null;
            signInSucceeds = false;
        }

        sealed class SavedGameFile : ISavedGameMetadata
        {
            internal string path;
            public bool IsOpen { get; internal set; }
            public string Filename { get; internal set; }
            public string Description { get { string meta = path + ".desc"; return File.Exists(meta) ? File.ReadAllText(meta) : string.Empty; } }
            public DateTime LastModifiedTimestamp { get { return File.GetLastWriteTime(path); } }
        }

        sealed class SavedGameFolder : ISavedGameClient
        {
            static string Folder
            {
                get
                {
                    string folder = Path.Combine(Application.persistentDataPath, "savedgames");
                    Directory.CreateDirectory(folder);
                    return folder;
                }
            }

            static bool SignedIn { get { return Instance.authenticated; } }

            /// <summary>
            /// The resolution strategy is ignored in this stub, since one file per name never
            /// conflicts; the real plugin uses it to choose between conflicting versions.
            /// </summary>
            public void OpenWithAutomaticConflictResolution(string filename, ConflictResolutionStrategy resolutionStrategy,
                Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
            {
                Engine.Later(() =>
                {
                    if (!SignedIn) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
                    string path = Path.Combine(Folder, filename);
                    if (!File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
                    completedCallback(SavedGameRequestStatus.Success, new SavedGameFile { path = path, Filename = filename, IsOpen = true });
                });
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                Engine.Later(() =>
                {
                    SavedGameFile file = metadata as SavedGameFile;
                    if (!SignedIn) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                    else if (file == null || !file.IsOpen) completedCallback(SavedGameRequestStatus.BadInputError, null);
                    else completedCallback(SavedGameRequestStatus.Success, File.ReadAllBytes(file.path));
                });
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                Engine.Later(() =>
                {
                    SavedGameFile file = metadata as SavedGameFile;
                    if (!SignedIn) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
                    if (file == null || !file.IsOpen) { callback(SavedGameRequestStatus.BadInputError, null); return; }
                    File.WriteAllBytes(file.path, updatedBinaryData);
                    if (updateForMetadata.description != null) File.WriteAllText(file.path + ".desc", updateForMetadata.description);
                    file.IsOpen = false;
                    callback(SavedGameRequestStatus.Success, file);
                });
            }

            /// <summary>
            /// The title, display limit and create and delete flags are ignored and no UI appears;
            /// the real call shows the player a list to pick from.
            /// </summary>
            public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
                Action<SelectUIStatus, ISavedGameMetadata> callback)
            {
                Engine.Later(() =>
                {
                    if (!SignedIn) { callback(SelectUIStatus.AuthenticationError, null); return; }
                    SavedGameFile newest = null;
                    foreach (string path in Directory.GetFiles(Folder))
                    {
                        if (path.EndsWith(".desc", StringComparison.Ordinal)) continue;
                        if (newest == null || File.GetLastWriteTime(path) > newest.LastModifiedTimestamp)
                            newest = new SavedGameFile { path = path, Filename = Path.GetFileName(path) };
                    }
                    if (newest == null) callback(SelectUIStatus.UserClosedUI, null);
                    else callback(SelectUIStatus.SavedGameSelected, newest);
                });
            }

            public void Delete(ISavedGameMetadata metadata)
            {
                SavedGameFile file = metadata as SavedGameFile;
                if (file == null) return;
                File.Delete(file.path);
                File.Delete(file.path + ".desc");
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { Success = 1, SuccessWithStale = 2, LicenseCheckFailed = -1, InternalError = -2, NotAuthorized = -3, VersionUpdateRequired = -4, Timeout = -5 }

    public class PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = savedGames }; }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, InternalError = -1, TimeoutError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        internal string description;

        public struct Builder
        {
            string description;
            public Builder WithUpdatedDescription(string newDescription) { description = newDescription; return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { description = description }; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
        string Id { get; }
        string Name { get; }
        ulong CurrentCount { get; }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace GooglePlayGames.Android
{
    /// <summary>No Android here: nothing to call.</summary>
    public class AndroidClient { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
        public int StatusCode { get; private set; }
        public Status(int statusCode) { StatusCode = statusCode; }
    }
}
