/*
 * Acts as the scene-wide hub that moves the game between the main menu and a loaded save. On Awake
 * it finds the menu controller, animal factory, day cycle and tutorial in the scene, switches the
 * last two off, and hooks this object into the in-game store's callbacks. Every static method goes
 * through the single instance stored in Awake, so none of them may run before Awake. LoadSaveGame
 * loads data and then calls StartPlaying, which clears the scene, applies the save and turns the
 * day cycle and tutorial on; StopPlaying unloads the save and turns them off again. Store
 * visibility and the news popup both hide and restore the same four UI pieces.
 */
using UnityEngine;
using Store;
using System.Collections;
using System.Diagnostics;

public class Game : MonoBehaviour
{
    public CrossPromoWrapper crossPromoWrapper;
    public IngameStoreButton ingameStoreButton;
    public Highlight highlightShelfContainer;
    public Professor professor;
    public NewsPopup newsPopup;
    public GameObject storeUI;

    private MenuController menuController;
    private AnimalFactory animalFactory;
    private DayCycle dayCycle;
    private PetworldTutorial tutorial;

    public SaveGameList saveGameListPrefab;

    /// <summary>
    /// Assigned in Awake; a later Awake on another Game would overwrite it, and every static
    /// accessor below dereferences it.
    /// </summary>
    private static Game instance;
    /// <summary>
    /// Written only by OnStoreVisible, so it mirrors whatever the store last reported.
    /// </summary>
    public static bool storeVisible { get; protected set; }
    public static bool adsDeactivated { get; protected set; }

    void Awake()
    {
        instance = this;

        menuController = FindObjectOfType<MenuController>();
        animalFactory = FindObjectOfType<AnimalFactory>();
        dayCycle = FindObjectOfType<DayCycle>();
        tutorial = FindObjectOfType<PetworldTutorial>();

        // set them off initially
        dayCycle.gameObject.SetActive(false);
        tutorial.gameObject.SetActive(false);

        // The store calls these when a purchase completes and when its UI opens or closes, and
        // uses LocaManager.GetString for its localized texts.
        IngameStore.PurchaseCallback = OnProductPurchased;
        IngameStore.StoreVisibilityCallback = OnStoreVisible;
        IngameStore.LocaCallback = LocaManager.GetString;
        IngameStore.StartSpecialOfferTimer();
        
        // The click sound is registered before Init so the wrapper has it from the start.
        crossPromoWrapper.onButtonClickCallback = PlayClickSound;
        crossPromoWrapper.Init();
    }

    // Use this for initialization
    void Start()
    {
        // Assumes an HUDFPS exists in the scene; the frame-rate display starts disabled.
        HUDFPS fps = FindObjectOfType<HUDFPS>();
        fps.enabled = false;

        Application.targetFrameRate = 60;

        // Stops the platform loading spinner once the scene has started.
        Handheld.StopActivityIndicator();
    }

	// Update is called once per frame
	public void Update () 
	{
	    // Refreshes the shared finger position once per frame for code that reads it through
	    // Utils.
	    Utils.UpdateFingerPos();	
	}

    public static SaveData GetSaveData()
    {
        return SaveGameHelper.GetSaveData();
    }

    public static void Save()
    {
        SaveGameHelper.Save();
    }

    public static void LoadSaveGame(string _fileName)
    {
        // The save must be in memory before StartPlaying, because StartPlaying reads it through
        // GetSaveData to apply state and restore the tutorial quest.
        SaveGameHelper.LoadSaveGame(_fileName);
        StartPlaying();
        
        // The news popup opens only after the in-game UI is up, because its hiding step would
        // otherwise be undone by ShowInGameUi.
        instance.ShowNews();
    }

    /// <summary>
    /// Shared teardown for both StartPlaying and StopPlaying, so neither path inherits a running
    /// minigame, camera target, animal boxes, shown decorations or enabled gifts.
    /// </summary>
    private static void ResetScene()
    {
        MinigameManager.StopGame();
        CameraControl.GetInstance().ResetMoveTarget();
        instance.animalFactory.ClearBoxes();
        DecorationManager.HideAll();
        Gift.SetGiftsEnabled(false);
    }

    public static void StartPlaying()
    {
        IngameStoreUI.ShowStartButton(false);

        // The reset runs before ApplySaveData so saved state lands on a cleared scene; the gifts
        // disabled here are re-evaluated by Gift.UpdateGifts at the end.
        ResetScene();
        instance.menuController.ShowInGameUi();
        DecorationManager.OnGameStarted();
        SaveData sd = GetSaveData();
        sd.ApplySaveData();

        // The day cycle object is activated before StartCounting is called on it.
        GetDayCycle().gameObject.SetActive(true);
        GetDayCycle().StartCounting();

        Utils.SetActiveRecursively(GetDayCycle().endDayTrigger.gameObject, true);

        AtmoSoundPlayer.SetEnabled(true);

        instance.tutorial.gameObject.SetActive(true);
        instance.tutorial.enabled = true;
        // Restores the tutorial to the quest id and state stored in the save.
        instance.tutorial.SetQuestActive(GetSaveData().tutorialQuestId, GetSaveData().tutorialQuestState);

        // Runs after the tutorial quest is set, because UpdateInventoryItems asks the tutorial for
        // its item prefab.
        UpdateInventoryItems();
        // The store button stays hidden while the tutorial is active.
        instance.ingameStoreButton.UpdateVisibility(Game.GetTutorial().IsActive());
        Gift.UpdateGifts();

        IngameStore.NotifyIAPs(false);
    }

    public static void UpdateInventoryItems()
    {
        UnityEngine.Debug.LogWarning("updating items!");
        // set to enabled but not loaded
        Inventory.GetInstance().EnableItems(null);

        // enable tutorial first, so items conform
        Inventory.GetInstance().EnableItems(GetTutorial().GetItemPrefab());

        // load from savegame
        Inventory.SetItemSlots(GetSaveData().itemSlots);
    }

    public static void StopPlaying()
    {
        AtmoSoundPlayer.SetEnabled(false);
        // The save is unloaded here, so callers that want progress kept must call Save first, as
        // GoHome does.
        SaveGameHelper.UnloadSaveGame();
        instance.menuController.ShowMainMenu();
        ResetScene();
        instance.tutorial.gameObject.SetActive(false);
        DayCycle dayCycle = GetDayCycle();
        dayCycle.gameObject.SetActive(false);

        // Mirrors StartPlaying by deactivating the end-day trigger together with its children.
        Utils.SetActiveRecursively(dayCycle.endDayTrigger.gameObject, false);

        dayCycle.RemoveNpc();
        // Leaves the inventory in its enabled-but-unloaded state with no tutorial item.
        Inventory.GetInstance().EnableItems(null);
        IngameStoreUI.ShowStartButton(true);
    }

    public static void SetShelfsEnabled(bool _enabled)
    {
        // Looks up the shelves by object name; if no "ShelfContainer" exists, nothing changes, and
        // only BoxColliders under it are toggled.
        GameObject shelfs = GameObject.Find("ShelfContainer");
        if (shelfs != null)
        {
            Collider[] cs = shelfs.GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < cs.Length; i++)
            {
                cs[i].enabled = _enabled;
            }
        }
    }

    public static AnimalFactory GetAnimalFactory()
    {
        return instance.animalFactory;
    }

    public static DayCycle GetDayCycle()
    {
        return instance.dayCycle;
    }

    public static MenuController GetMenuController()
    {
        return instance.menuController;
    }

    public static PetworldTutorial GetTutorial()
    {
        return instance.tutorial;
    }

    /// <summary>
    /// Returns the highest star total across all save slots listed on the save list prefab, reading
    /// each slot file from disk. For example, slots worth 3, 12 and 0 stars give 12; slots that
    /// fail to load count as 0.
    /// </summary>
    private static int GetGameProgress()
    {
        Stopwatch s = new Stopwatch();
        s.Start();
        
        // Decoration bit flags are initialised before GetTotalStarsIncludingSpent tests them
        // against each slot's bitmask.
        DecorationManager.InitBitmasks();
 
        SaveGameSlot[] slots = instance.saveGameListPrefab.slots;

        int progress = 0;

        // determine for which save slot we completed most -> this is our progress
        for (int i = 0; i < slots.Length; i++)
        {
            // Each slot is read on its own, apart from the save currently held in memory.
            SaveData slotSaveData = (SaveData)SaveGameManager.LoadSaveGame(slots[i].fileName, typeof(SaveData));

            int stars = GetTotalStarsIncludingSpent(slotSaveData);
            UnityEngine.Debug.Log("stars for save slot " + i + ": " + stars);

            if(stars > progress)
                progress = stars;
        }

        UnityEngine.Debug.Log("time for calculating game progress: " + s.ElapsedMilliseconds + "ms");
        s.Stop();
        s = null;

        return progress;
    }

    /// <summary>
    /// Adds back the price of every decoration owned in the save to its unspent stars. For example,
    /// 5 stars with owned decorations priced 10 and 4 gives 19; a null save gives 0.
    /// </summary>
    private static int GetTotalStarsIncludingSpent(SaveData _sd)
    {
        if (_sd == null)
        {
            return 0;
        }

        int starsAvailable = _sd.stars;

        // also take into account spent money
        int decorations = DecorationManager.GetItemCount();
        for (int j = 0; j < decorations; j++)
        {
            PurchasableItem deco = DecorationManager.GetItem(j);
            // A decoration counts as owned when any of its flag bits is set in the save's
            // decoration bitmask.
            bool buyed = ((_sd.decoBitmask & deco.bitFlag) > 0);
            if (buyed)
                starsAvailable += deco.price;
        }

        return starsAvailable;
    }


    #region InApp Handling

    /// <summary>
    /// Only logs the restored product id; no event is logged and no animal is created.
    /// </summary>
    public void OnProductRestored(string _productId)
    {
        UnityEngine.Debug.Log("inapp was restored: " + _productId + " (no tracking is done for this)");
    }

    /// <summary>
    /// Logs the purchase, then logs the player's best-slot star total for the product, then creates
    /// a random animal of the type named by the product id. Computing the progress loads every save
    /// slot from disk on each purchase.
    /// </summary>
    public void OnProductPurchased(string _productId)
    {
        FlurryHandler.LogEvent("InApps_Bought", "IAP", _productId);

        // determine game progress as stars on best savegame
        int stars = GetGameProgress();
        FlurryHandler.LogEvent("InApp_Stars", _productId + "_Bought", stars.ToString());

        // create new animal artificially
        // animal remains in box / shelf
        Animal _newAnimal = instance.animalFactory.CreateRandomAnimalByType(_productId, true, null);
    }

    #endregion

    #region Newspaper

    void ShowNews()
    {
        // The UI is hidden only when the popup reports that it was shown; UnhideUI is handed over
        // as the callback that restores it.
        if (newsPopup.Show(UnhideUI))
        {
            FocusManager.SetLocked(true);
            instance.menuController.Hide(true);
            instance.animalFactory.HideAnimalNames(true);
            instance.professor.HideName(true);
            instance.HideShelfContainerName(true);
        }
    }

    /// <summary>
    /// Exact inverse of the hiding done in ShowNews.
    /// </summary>
    public void UnhideUI()
    {
        FocusManager.SetLocked(false);
        instance.menuController.Hide(false);
        instance.animalFactory.HideAnimalNames(false);
        instance.professor.HideName(false);
        instance.HideShelfContainerName(false);
    }
    #endregion

    #region Store methods + animal locking


    void OnStoreVisible(bool _visible)
    {
        storeVisible = _visible;

        // cross promo needs to be disabled while browsing the store
        CrossPromoWrapper.Show(!_visible && !GetMenuController().isIngame);
        FocusManager.SetLocked(_visible);
        // Focus locks or unlocks at once, but the UI follows one second later in game and without
        // delay in the menu; closing the store in game brings the menu and names back after one
        // second.
        StartCoroutine(DelayedUnhideUI(GetMenuController().isIngame ? 1.0f : 0.0f, _visible));

        if (!_visible && !GetMenuController().isIngame)
        {
            IngameStoreUI.ShowStartButton(true);
        }
    }

    /// <summary>
    /// Applies the same four hide toggles as ShowNews after the given delay; true hides them and
    /// false shows them.
    /// </summary>
    IEnumerator DelayedUnhideUI(float _delay, bool _visible)
    {
        yield return new WaitForSeconds(_delay);

        instance.menuController.Hide(_visible);
        instance.animalFactory.HideAnimalNames(_visible);
        instance.professor.HideName(_visible);
        instance.HideShelfContainerName(_visible);
    }

    /// <summary>
    /// Returns true at once for types the factory allows. Otherwise it looks up the type's store
    /// product; with no product id it logs an error and returns false, and with one it returns
    /// whether that product is bought, opening the store on it when it is not and the tutorial is
    /// inactive.
    /// </summary>
    public static bool CheckAnimalType(AnimalType _type)
    {
        if (instance.animalFactory.IsTypeAllowed(_type))
        {
            return true;
        }

        string iap = instance.animalFactory.GetAnimalIAP(_type);
        if (string.IsNullOrEmpty(iap))
        {
            UnityEngine.Debug.LogError("animal iap id not found: " + _type.ToString());
            return false;
        }

        bool purchased = IngameStore.IsPurchased(iap);
        if (!purchased && !GetTutorial().IsActive())
        {
            IngameStoreUI.Show(iap);
        }

        return purchased;
    }
    #endregion

    #region Ingame Store Button State Management
    /// <summary>
    /// Convenience overload that reads the tutorial's current state.
    /// </summary>
    public static void SetIngameStoreButton()
    {
        SetIngameStoreButton(GetTutorial().IsActive());
    }

    public static void SetIngameStoreButton(bool _tutorialActive)
    {
        instance.ingameStoreButton.UpdateVisibility(_tutorialActive);
    }
    #endregion

    public void PlayClickSound()
    {
        SoundPlayer.Instance.Play(ESound.ButtonClick);
    }

    public void HideShelfContainerName(bool _hide)
    {
        // The shelf highlight and its text may be unassigned; then nothing happens.
        if (highlightShelfContainer != null && highlightShelfContainer.uitext != null)
        {
            highlightShelfContainer.uitext.gameObject.SetActive(!_hide);
        }
    }
}
