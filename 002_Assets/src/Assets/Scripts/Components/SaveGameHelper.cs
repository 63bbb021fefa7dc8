using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the one in-memory SaveData and its file name. The data is null between UnloadSaveGame and
/// the next load or create.
/// </summary>
public class SaveGameHelper : MonoBehaviour
{
    [SerializeField]
    private SaveData saveGame;

    private string currentSaveGameFile;

    // singleton
    private static SaveGameHelper instance;

    public SaveGameHelper()
    {
        instance = this;
    }

    public static SaveData GetSaveData()
    {
        // Returns null with a warning. Most callers dereference the result, so a game must be
        // loaded first.
        if (instance == null || instance.saveGame == null)
        {
            UnityEngine.Debug.LogWarning("accessing savedata which is not set yet, or already deleted");
            return null;
        }

        return instance.saveGame;
    }

    /// <summary>
    /// Creates the data in memory only. The file is written on the next Save made while in game.
    /// </summary>
    public static void CreateNewSaveGame(SaveGameSlot _slot)
    {
        instance.saveGame = new SaveData();
        instance.currentSaveGameFile = _slot.fileName;
        instance.saveGame.name = LocaManager.GetString(_slot.locaId);
    }

    /// <summary>
    /// Save is skipped outside the game, so a rename there changes only memory.
    /// </summary>
    public static void SetSaveGameName(string _name)
    {
        instance.saveGame.name = _name;
        Save();
    }

    public static void UnloadSaveGame()
    {
        // already unloaded!
        if (instance.saveGame == null)
        {
            return;
        }
        instance.saveGame = null;
    }

    public static void LoadSaveGame(string _fileName)
    {
        // done to allow loading an existing save game while another one is in memory!
        UnloadSaveGame();

        Debug.Log("loading savegame...");
        // A failed load leaves saveGame null, and GetSaveData then returns null.
        SaveData sd = (SaveData)SaveGameManager.LoadSaveGame(_fileName, typeof(SaveData));

        instance.saveGame = sd;
        instance.currentSaveGameFile = _fileName;

        Debug.Log("savegame loading complete... start playing!");
    }

    public static void Save()
    {
        // do not store the game when we are not in game	
        if (!Game.GetMenuController().isIngame)
        {
            Debug.Log("cannot save game because we are no longer in the game");
            return;
        }

        // singleton has savegame data
        if (instance.saveGame != null)
        {
            Debug.LogWarning("autosaving game");

            // save current state of stuff
            instance.saveGame.OnPreSave();

            // save savegame to file
            SaveGameManager.WriteSaveGame(instance.saveGame, instance.currentSaveGameFile);
        }
        // not saved, because savegame doesn't exist in the memory
        else
        {
            Debug.LogError("cannot save without savegame (probably in main menu?)");
        }
    }
}
