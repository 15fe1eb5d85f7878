/*
 * Backs a debug screen whose buttons forward actions to the GooglePlayHelper singleton. Start adds
 * a helper to this object when no instance is registered, then switches the helper into debug mode
 * and gives it the on-screen text to write to. BackToMenu turns debug mode off before loading the
 * intro scene.
 */
using UnityEngine;
using UnityEngine.UI;

using GooglePlayGames.BasicApi;

public class GooglePlayDebug : MonoBehaviour
{
    public Text debugText;
    public LevelLibrary levelLibrary;

    // Use this for initialization
    void Start()
    {
        if (GooglePlayHelper.instance == null)
        {
            Debug.Log("No google play instance. Creating.");
            gameObject.AddComponent<GooglePlayHelper>();
        }
        else
        {
            Debug.Log("Instance already exists: " + GooglePlayHelper.instance);
        }

        GooglePlayHelper.instance.debug = true;
        GooglePlayHelper.instance.debugText = debugText;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LogIn()
    {
        GooglePlayHelper.instance.LogIn(null, null);
    }

    public void LogOut()
    {
        GooglePlayHelper.instance.LogOut();
    }

    public void ShowSaveSelectUI()
    {
        GooglePlayHelper.instance.ShowSaveSelectUI();
    }

    public void SaveGameSilently()
    {
        GooglePlayHelper.instance.SaveGameSilently();
    }

    public void BackToMenu()
    {
        GooglePlayHelper.instance.debug = false;
        SceneManagerSingleton.AttemptToLoadScene(levelLibrary.introScene);
    }

    public void DeleteAllData()
    {
        PlayerPrefs.DeleteAll();
        DataManager.DeleteAllFiles();
        // Local preferences and files are wiped first. When signed in, the cloud save is then
        // overwritten with the default data, where only pack 1 is unlocked and no level is
        // complete.
        if (GooglePlayHelper.instance.connected)
        {
            var standardData = new LevelPackData();
            standardData.FillWithStandard();
            GooglePlayHelper.instance.SaveLevelPackData(DataManager.googlePlayDataFile_levelPackCompletion, standardData);
        }
    }
}
