/*
 * Saves and loads two kinds of data with BinaryFormatter under Application.persistentDataPath: the
 * tools placed in the current level, and level-pack progress including purchased costumes. Pack
 * progress goes to Google Play saved data when GooglePlayHelper reports a connection, and
 * otherwise to a local file. LevelPackDataLoaded caches the loaded pack data in packData, and
 * every method that reads or changes progress needs it set first. Purchases recorded before that
 * point are queued with SavePurchaseableOnDataLoad and replayed once the data arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;



#region SerializableData

/// <summary>
/// Part of the serialized pack data. purchasedCostumeIDs must be created by FillWithStandard, or
/// come from deserialization, before Purchased or HasCostumeBeenPurchased is called.
/// </summary>
[System.Serializable]
public class CostumeData
{
    public List<string> purchasedCostumeIDs;

    public void FillWithStandard()
    {
        purchasedCostumeIDs = new List<string>();
    }

    public void Purchased(string purchaseableID)
    {
        // Duplicates are logged and skipped, so each ID appears at most once.
        if (!purchasedCostumeIDs.Contains(purchaseableID))
        {
            purchasedCostumeIDs.Add(purchaseableID);
        }
        else
        {
            Debug.LogError("Costume ID already in purchased list. CostumeData.Purchased(" + purchaseableID + ")");
        }
    }

    public bool HasCostumeBeenPurchased(string purchaseableID)
    {
        if (purchasedCostumeIDs.Contains(purchaseableID))
        {
            return true;
        }

        return false;
    }
}




#endregion


public static class DataManager
{
    /// <summary>
    /// Null until LevelPackDataLoaded runs.
    /// </summary>
    static LevelPackData packData;
    /// <summary>
    /// IDs waiting for packData; the list is created on the first SavePurchaseableOnDataLoad call.
    /// </summary>
    static List<string> purchaseablesToSave;

    /// <summary>
    /// These names start with a slash because they are appended straight to persistentDataPath.
    /// </summary>
    static string levelDataFile = "/levelInfo.dat";
    static string levelPackDataFile = "/levelPackInfo.dat";

    public static string googlePlayDataFile_levelPackCompletion = "levelPackCompletion";


    /// <summary>
    /// fileName is appended to persistentDataPath, so it must begin with a separator; a missing
    /// file is a no-op.
    /// </summary>
    public static void DeleteFile(string fileName)
    {
        Debug.Log("DeleteFile(" + fileName + ")");
        if (File.Exists(Application.persistentDataPath + fileName))
        {
            Debug.Log("File exists: " + Application.persistentDataPath + fileName);
            File.Delete(Application.persistentDataPath + fileName);
            bool exists = File.Exists(Application.persistentDataPath + fileName);
            Debug.Log("Deleted. Exists now? " + exists);
        }
    }
    public static void DeleteAllFiles()
    {
        // Clears every PlayerPrefs key, including cosmetic picks, and both local files; the cached
        // packData and any Google Play data are left as they are.
        PlayerPrefs.DeleteAll();

        DeleteFile(levelDataFile);
        DeleteFile(levelPackDataFile);
    }

    #region Level Data Manager
    //level stuff
    public static void SaveLevelData()
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // File.Create truncates any earlier save.
        FileStream file = File.Create(Application.persistentDataPath + levelDataFile);

        LevelData data = new LevelData();
        // LevelData takes its own snapshot of the scene; only the result is written.
        data.ReadDataFromLevel();

        binaryFormatter.Serialize(file, data);
        file.Close();
        Debug.Log("Level Saved");
    }


    public static void LoadLevelData()
    {

        // Without a saved file no tools are touched, but the settings panel is still closed below.
        if (File.Exists(Application.persistentDataPath + levelDataFile))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + levelDataFile, FileMode.Open);

            LevelData data;
            // finally closes the stream even when deserialization throws; the exception still
            // propagates and nothing below runs.
            try
            {
                data = (LevelData)binaryFormatter.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            //clear tools
            ToolManager.instance.DeleteAllTools();

            //add in tools
            ToolEntry[] toolsEntries = data.tools;
            Debug.Log("Loaded " + toolsEntries.Length + " tools");
            // Existing tools are cleared first, so the load replaces the layout. Each entry's
            // stored type picks the matching prefab, and entries of any other type are skipped.
            for (int i = 0; i < toolsEntries.Length; i++)
            {
                GameObject tool = null;

                if (toolsEntries[i].toolType == typeof(Flamethrower))
                {
                    tool = ToolManager.instance.flamethrowerPrefab;
                }
                if (toolsEntries[i].toolType == typeof(Chainsaw))
                {
                    tool = ToolManager.instance.chainsawPrefab;
                }
                if (toolsEntries[i].toolType == typeof(ScissorFist))
                {
                    tool = ToolManager.instance.scissorFistPrefab;
                }

                if (tool != null)
                {
                    GameObject newTool = (GameObject)MonoBehaviour.Instantiate(tool, toolsEntries[i].position.ToVector3(), toolsEntries[i].rotation.ToQuaternion());
                }
            }
        }
        Debug.Log("Level Loaded");


        CanvasHandler.instance.SettingsCloseButtonClicked();

    }
    #endregion

    #region Level Pack Managing
    public static void SaveLevelPackData(LevelPackData data)
    {
        // A null argument saves fresh default pack data without caching it in packData.
        if (data == null)
        {
            data = new LevelPackData();
            data.FillWithStandard();
        }


        // Google Play is used whenever it is connected; the local file is not updated in that
        // case.
        if (GooglePlayHelper.instance.connected)
        {
            Debug.Log("SaveLevelPackData() using GooglePlay");

            GooglePlayHelper.instance.SaveLevelPackData(googlePlayDataFile_levelPackCompletion, data);
        }
        else
        {
            Debug.Log("SaveLevelPackData() using Offline / PC data?");

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + levelPackDataFile);

            binaryFormatter.Serialize(file, data);
            file.Close();
        }


        Debug.Log("DataManager.SaveLevelPackData() : Level Pack Data Saved");

    }


    public static void LoadLevelPackData()
    {
        if (MainMenu.instance)
        {
            MainMenu.instance.UpdateLoadingText("Loading level pack data.");
        }

        // When connected, loading is handed to GooglePlayHelper, and this method does not call
        // LevelPackDataLoaded itself.
        if (GooglePlayHelper.instance.connected)
        {
            Debug.Log("LoadLevelPackData() using GooglePlay");

            GooglePlayHelper.instance.LoadLevelPackData(googlePlayDataFile_levelPackCompletion);
           
        }
        else
        {
            Debug.Log("LoadLevelPackData() using Offline / PC data? " + Application.persistentDataPath);


            if (File.Exists(Application.persistentDataPath + levelPackDataFile))
            {
                Debug.Log("Loading old file.");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + levelPackDataFile, FileMode.Open);


                LevelPackData data;
                try
                {
                    data = (LevelPackData)binaryFormatter.Deserialize(file);
                }
                finally
                {
                    file.Close();
                }


                LevelPackDataLoaded(data);
            }
            else
            {
                Debug.Log("Creating new file.");
                // On a first run offline, default data is written to disk at once so later
                // launches find the file, and is then adopted as current.
                LevelPackData newData = new LevelPackData();
                newData.FillWithStandard();

                SaveLevelPackData(newData);
                LevelPackDataLoaded(newData);
            }
        }
    }

    public static void LevelPackDataLoaded(LevelPackData data)
    {
        // Must be set before SaveQueuedPurchaseables, whose purchase calls return early while
        // packData is null.
        packData = data;

        if (MainMenu.instance)
        {
            MainMenu.instance.UpdateLoadingText("Updating purchased items.");
        }
        SaveQueuedPurchaseables();

        if (MainMenu.instance)
        {
            MainMenu.instance.UpdateLoadingText("Data loaded. Moving on.");
            MainMenu.instance.LevelPackDataLoaded(data);
        }
    }

    /// <summary>
    /// Each queued ID is looked up in Purchaser. Costumes go through PurchaseCostume, level packs
    /// with a number other than -1 go through PurchaseLevelPack, and unknown IDs are only logged.
    /// Each of those calls saves the pack data again.
    /// </summary>
    static void SaveQueuedPurchaseables()
    {
        if (purchaseablesToSave != null)
        {
            Debug.Log("Saving " + purchaseablesToSave.Count + " queued purchaseables.");
            for (int i = 0; i < purchaseablesToSave.Count; i++)
            {
                Purchaseable purchaseable = Purchaser.instance.GetPurchaseableByID(purchaseablesToSave[i]);

                if (purchaseable != null)
                {
                    if (purchaseable.purchaseableType == PurchaseableType.Costume)
                    {
                        Debug.Log("Queued costume saving: " + purchaseable.productID);
                        PurchaseCostume(purchaseable.productID);
                    }

                    if (purchaseable.purchaseableType == PurchaseableType.LevelPack)
                    {
                        if (purchaseable.levelPackNumber != -1)
                        {
                            Debug.Log("Queued level pack saving: " + purchaseable.productID + " pack number " + purchaseable.levelPackNumber);
                            PurchaseLevelPack(purchaseable.levelPackNumber);
                        }
                        else
                        {
                            Debug.Log("Couldn't purchase level pack with index " + purchaseable.levelPackNumber + " : " + purchaseable.productID);
                        }
                    }

                }
                else
                {
                    Debug.Log("Couldn't save purchaseable " + purchaseablesToSave[i] + ". Linked one not found.");

                }
            }
        }
        else
        {
            Debug.Log("No queued purchaseables to save. List is null.");
        }
    }



    public static void LevelComplete(int packNum, int levelNum)
    {
        Debug.Log("DataManager.LevelComplete(" + packNum + ", " + levelNum + ")");

        if (packData == null)
        {
            Debug.LogError("Pack Data has not been loaded. Can't save level completion.");
            return;
        }

        // packNum and levelNum are 1-based: pack 2, level 3 sets packEntries[1].levels[2]. Values
        // out of range throw.
        packData.packEntries[packNum - 1].levels[levelNum - 1].complete = true;

        SaveLevelPackData(packData);
    }

    public static void SaveLevelScore(int packNum, int levelNum, int newScore, int numStars)
    {
        Debug.Log("DataManager.SaveLevelScore(" + packNum + ", " + levelNum + ", " + newScore + ", " + numStars + ")");

        if (packData == null)
        {
            Debug.LogError("Pack Data has not been loaded. Can't save level score.");
            return;
        }

        int oldScore = packData.packEntries[packNum - 1].levels[levelNum - 1].highscore;
        int oldStars = packData.packEntries[packNum - 1].levels[levelNum - 1].numStars;

        // High score and stars are kept separately as maxima: an old 800 with 2 stars and a new
        // 600 with 3 stars store 800 and 3.
        int score = Mathf.Max(oldScore, newScore);
        int stars = Mathf.Max(oldStars, numStars);


        packData.packEntries[packNum - 1].levels[levelNum - 1].highscore = score;
        packData.packEntries[packNum - 1].levels[levelNum - 1].numStars = stars;

        SaveLevelPackData(packData);
    }

    public static void PurchaseLevelPack(int packNum)
    {
        Debug.Log("DataManager.PurchaseLevelPack(" + packNum + ")");


        if (packData == null)
        {
            Debug.LogError("Pack Data has not been loaded. Can't save level pack purchase.");
            return;
        }


        // An already unlocked pack is only logged; it is still written and saved.
        if (packData.packEntries[packNum - 1].locked == false)
        {
            Debug.LogError("Pack already unlocked.");
        }

        packData.packEntries[packNum - 1].locked = false;

        SaveLevelPackData(packData);
    }
    #endregion


    public static void PurchaseCostume(string purchaseableID)
    {
        Debug.Log("DataManager.PurchaseCostume(" + purchaseableID + ")");


        if (packData == null)
        {
            Debug.LogError("Pack Data has not been loaded. Can't save costume purchase.");
            return;
        }

        // costumeData must exist in the loaded pack data.
        packData.costumeData.Purchased(purchaseableID);

        SaveLevelPackData(packData);
    }

    public static bool HasCostumeBeenPurchased(string purchaseableID)
    {
        // Before pack data loads, every costume reads as not purchased, so CosmeticsMenu shows all
        // linked items locked.
        if(packData == null)
        {
            return false;
        }

        bool purchased = packData.costumeData.HasCostumeBeenPurchased(purchaseableID);

        return purchased;
    }


    public static void SavePurchaseableOnDataLoad(string purchaseableID)
    {
        if (purchaseablesToSave == null)
        {
            purchaseablesToSave = new List<string>();
        }

        // Each ID is queued once, even if it is reported several times.
        if (!purchaseablesToSave.Contains(purchaseableID))
        {
            Debug.Log("Purchaseable: " + purchaseableID + " ready to be saved.");
            purchaseablesToSave.Add(purchaseableID);
        }
    }


    public static LevelPackData GetCurrentLevelPackData()
    {
        // Null until pack data has loaded.
        return packData;
    }
}
