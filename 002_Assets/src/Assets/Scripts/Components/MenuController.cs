/*
 * Switches between main-menu and in-game UI and owns the single open popup. Menu buttons arrive in
 * OnUpdateMenu and are told apart by the clicked object's name. ShowPopup closes the current popup
 * before instantiating a prefab loaded from Resources under "popups/Popup" plus the type name;
 * opening applies the popup's pause flag and stops world text rendering, and ClosePopup reverses
 * both. isIngame, set by ShowInGameUi and ShowMainMenu, decides which UI root Hide restores and
 * whether the store start button and cross promotion are touched. OnClosePopup plays the hide
 * animations first and closes once the longest one has had time to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Store;


public class MenuController : MonoBehaviour
{
    public FixedCamera menuCamera;

    public GameObject uiMenu;
    public GameObject uiIngame;
    public GameObject uiPopups;

    public GameObject inventory;

    // popup_quit, popup_help, etc
    private Popup popup;

	/// <summary>
	/// Used by the static ClosePopup to reach the controller's popup and UI roots.
	/// </summary>
	private static MenuController instance;

    /// <summary>
    /// True between ShowInGameUi and ShowMainMenu; SaveGameHelper.Save refuses to write while it is
    /// false.
    /// </summary>
    public bool isIngame;

    private MusicTheme musicTheme;

    ////////////////////

	public MenuController() 
    {
		instance = this;
	}

	// Use this for initialization
	protected void Start () 
    {
        // Fetched before ShowMainMenu, which fades the music in through it.
        musicTheme = GetComponent<MusicTheme>();

        ShowMainMenu();
		// The first camera activation skips the fade, after ShowMainMenu has requested a faded
		// one.
		menuCamera.Activate(FixedCameraTransition.NoFade);
        

        // Back-key handling is attached at runtime to this object.
        gameObject.AddComponent<AndroidBackButton>();
	}

    public void OnUpdateMenu(EventInfo _info)
    {
        // Buttons are identified by their GameObject name, so a renamed button falls through to
        // the warning at the end.
        GameObject caller = _info.caller.gameObject;

        string name = caller.name;
		if (name == "PlayButton")
        {
            ShowPopup(PopupType.LoadAndSave);
            // Locks the store start button while the save list is open; opening the MainMenu popup
            // unlocks it again.
            IngameStoreUI.LockStartButton(true);
        }
        else if (name == "ShopButton")
        {
            FlurryHandler.LogEvent("ShopButton");
            IngameStoreUI.Show();
        }
        else if (name == "HomeButton")
        {
            GoHome();
        }
        else if (name == "BrushButton")
        {
            StrokeButtons.StartMinigame(true);
        }
        else if (name == "StrokeButton")
        {
            StrokeButtons.StartMinigame(false);
        }
        else if (name == "NpcPortrait")
        {
            NpcManager.StartMatching();
        }
        else if (name == "AchievementButton")
        {
            FlurryHandler.LogEvent("AchievementButton");
            ShowPopup(PopupType.Achievements);
        }
        else if (name == "DecoShopButton")
        {
            FlurryHandler.LogEvent("DecoShopButton");
            ShowPopup(PopupType.Decoration);
        }
        else
        {
            Debug.LogWarning("unknown menu button clicked");
        }
    }

    public void GoHome()
    {
        // auto save
        Game.Save();

        Game.StopPlaying();
        // StopPlaying already shows the MainMenu popup through ShowMainMenu, so this request is
        // skipped by the default behaviour.
        ShowPopup(PopupType.MainMenu);
    }

    public void ShowInGameUi()
    {
        isIngame = true;
        
        CrossPromoWrapper.Show(false);
        CameraControl.GetInstance().SkipFade();
        menuCamera.Deactivate(FixedCameraTransition.Fade);

        Utils.SetActiveRecursively(uiMenu, false);
        Utils.SetActiveRecursively(uiIngame, true);
        // Inventory animations start again from their reset state each time the game UI is
        // entered.
        ResetAnimation(inventory);

        gameObject.SetActive(true);

        musicTheme.FadeOut();
    }
    
    public void ShowMainMenu()
    {
        isIngame = false;
        CameraControl.GetInstance().SkipFade();
        menuCamera.Activate(FixedCameraTransition.Fade);

        Utils.SetActiveRecursively(uiMenu, true);
        Utils.SetActiveRecursively(uiIngame, false);

        ShowPopup(PopupType.MainMenu);

        musicTheme.FadeIn();
        
        CrossPromoWrapper.Show(true);
    }

    /// <summary>
    /// Hiding switches off both UI roots and deactivates the popup without destroying it; unhiding
    /// restores only the root that matches isIngame and reactivates the popup. The store button
    /// visibility is recalculated either way.
    /// </summary>
    public void Hide(bool _hide)
    {
        if (_hide)
        {
            Utils.SetActiveRecursively(uiMenu, false);
            Utils.SetActiveRecursively(uiIngame, false);

            if (popup != null)
            {
                popup.gameObject.SetActive(false);
            }
        }
        else
        {
            Utils.SetActiveRecursively(uiMenu, !isIngame);
            Utils.SetActiveRecursively(uiIngame, isIngame);

            if (popup != null)
            {
                popup.gameObject.SetActive(true);
            }
        }

        Game.SetIngameStoreButton();
    }

    public Popup GetPopup()
    {
        return popup;
    }

    public static void SetWorldTextsRenderingEnabled(bool _enabled)
    {
        // Needs an object named "world_dynamic"; every UITextField beneath it stops rendering
        // while a popup is open.
        GameObject world = GameObject.Find("world_dynamic");
        UITextField[] txts = world.GetComponentsInChildren<UITextField>();

        for (int i = 0; i < txts.Length; i++)
        {
            txts[i].render = _enabled;
        }
    }

    // default behavior: skip if already present
    private void ShowPopup(PopupType _type)
    {
        ShowPopup(_type, PopupBehavior.SkipIfAlreadyPresent);
    }

    /// <summary>
    /// A different type replaces the current popup. If the same type is already open, Skip leaves
    /// it, Reopen closes and recreates it, and Close removes it and leaves no popup open:
    /// requesting Achievements with Close while Achievements is open closes it, while the same
    /// request with Decoration open replaces Decoration.
    /// </summary>
    public void ShowPopup(PopupType _type, PopupBehavior _behavior)
    {
        bool alreadyPresent = (popup != null && popup.type == _type);
        if (!alreadyPresent)
        {
            // currently not in the center, we can open it
            ClosePopup();
            OpenPopup(_type);
        }
		// current popup is exactly this one: apply behavior!
		else
		{
			// stay with current popup!
			switch (_behavior)
			{
			case PopupBehavior.SkipIfAlreadyPresent:
				print("skipping popup request, popup is already active");
				break;
			case PopupBehavior.ReopenIfAlreadyPresent:
				print("reopening the popup, even though it was already present");
				ClosePopup();
				OpenPopup(_type);
				break;
			case PopupBehavior.CloseIfAlreadyPresent:
				print("popup already there, closing it");
				ClosePopup();
				break;
			default:
				break;
			}
		}
    }

    private void OpenPopup(PopupType _type)
    {
        Popup popupPrefab = GetPopupPrefab(_type);
        // ClosePopup has already run in ShowPopup, so a missing prefab leaves no popup open at
        // all.
        if (popupPrefab == null)
        {
            Debug.LogError("popup not found: " + _type);
            return;
        }

        // In the menu, the store start button and cross promotion are visible only together with
        // the MainMenu popup.
        if (!isIngame)
        {
            if (_type == PopupType.MainMenu)
            {
                CrossPromoWrapper.Show(true);            
                IngameStoreUI.LockStartButton(false);
                IngameStoreUI.ShowStartButton(true);
            }  
            else
            {
                IngameStoreUI.ShowStartButton(false);
                CrossPromoWrapper.Show(false);
            }
        }

        // Any inventory drag in progress is ended before the popup appears.
        Inventory.StopDrag();

        GameObject newPopupObj = (GameObject)Instantiate(popupPrefab.gameObject);
		popup = newPopupObj.GetComponent<Popup>();

        // Placed under the popup root so it belongs to the popup layer of the UI.
        popup.gameObject.transform.parent = uiPopups.transform;

        PlayAnimation(popup.gameObject, true);

        // play open sound
        if (_type != PopupType.QuestDialog)
            SoundPlayer.Instance.Play(ESound.ButtonPopup);
        else
            SoundPlayer.Instance.Play(ESound.ButtonMelmenixDialogOpen);

        // hide menu 
        if (popup.hideIngameMenuWhenOpen)
        {
            Utils.SetActiveRecursively(uiIngame, false);
        }

        // pause game
        Game.GetDayCycle().SetPause(popup.pauseOnOpen);
        SetWorldTextsRenderingEnabled(false);

        // disable swipe look while popup is open (else the player may look away, making it complicated with input coordinates)
        if (CameraMove.GetInstance() != null)
        {
            CameraMove.GetInstance().ResetDelta();
            CameraMove.GetInstance().EndDrag();
        }
    }

    private Popup GetPopupPrefab(PopupType _type)
    {
        string popupName = "popups/Popup" + _type.ToString();
        GameObject go = (GameObject)Resources.Load(popupName);
        if (go != null)
        {
            Popup p = go.GetComponent<Popup>();
            return p;
        }
        else
        {
            Debug.LogError("popup prefab file not found: " + _type);
        }
        return null;
    }

    /// <summary>
    /// With no popup open it still re-enables world text rendering and refreshes the store button.
    /// </summary>
    public static void ClosePopup()
    {
        // cleanup popup
        if (instance.popup != null)
        {
            print("close popup: " + instance.popup.gameObject.name);
            // unpause the game (if it is paused)
            Game.GetDayCycle().SetPause(instance.popup.pauseOnClose);
            // Unhide menu (currently hidden)
            if(instance.popup.hideIngameMenuWhenOpen && instance.isIngame)
            {
                Utils.SetActiveRecursively(instance.uiIngame, true);
                // Forces an immediate Update on the reactivated in-game UI rather than waiting for
                // the next frame.
                instance.uiIngame.BroadcastMessage("Update");
            }

            // although the popup is destroyed next frame, we must ensure it doesn't block any buttons
            // in the meanwhile
            instance.popup.DisableBlockingRects();

            try
            {
                Destroy(instance.popup.gameObject);
            }
            catch
            {
                Debug.LogError("error destroying popup!!!");
            }

            // Cleared at once so the next ShowPopup call sees no popup, even though the object
            // lingers until the end of the frame.
            instance.popup = null;
        }

        SetWorldTextsRenderingEnabled(true);
        Game.SetIngameStoreButton();
    }

    /// <summary>
    /// Reuses an open Notify popup and only replaces its text; the popup is expected to contain a
    /// UITextField.
    /// </summary>
    public void Notify(string _text)
    {
        ShowPopup(PopupType.Notify);
        UITextField txt = popup.gameObject.GetComponentInChildren<UITextField>();
        txt.SetText(_text);
    }

    private void ResetAnimation(GameObject _obj)
    {
        Component[] animComponents = _obj.GetComponentsInChildren(typeof(UIAnimation));
        for (int i = 0; i < animComponents.Length; i++)
        {
            UIAnimation anim = animComponents[i] as UIAnimation;
            anim.Reset();
        }
    }
    
    private void PlayAnimation(GameObject _obj, bool _show)
    {
        Component[] animComponents = _obj.GetComponentsInChildren(typeof(UIAnimation));
        for (int i = 0; i < animComponents.Length; i++)
        {
            UIAnimation anim = animComponents[i] as UIAnimation;
            if (_show)
            {
                anim.Show();
            }
            else
            {
                anim.Hide();
            }
        }
    }

    /// <summary>
    /// Returns the largest moveTimeSeconds among the object's animations, or 0 when it has none;
    /// animations of 0.3 and 0.5 seconds give 0.5.
    /// </summary>
    private float GetLongestAnimationTime(GameObject _obj)
    {
        float time = 0.0f;
        Component[] animComponents = _obj.GetComponentsInChildren(typeof(UIAnimation));
        for (int i = 0; i < animComponents.Length; i++)
        {
            UIAnimation anim = animComponents[i] as UIAnimation;
            float t = anim.moveTimeSeconds;
            time = Mathf.Max(time, t);
        }
        return time;
    }

    // triggered by e.g. hitting the popup close button, has the ability to play 
    // a fade out animation before hiding the popup (and show previous one)
    public void OnClosePopup(EventInfo _info)
    {
        if (instance.popup == null)
            return;
        // The close pause state applies at once; ClosePopup applies it again when the delay ends.
        Game.GetDayCycle().SetPause(instance.popup.pauseOnClose);
        StartCoroutine(OnClosePopupDelayed(_info));
    }

    private IEnumerator OnClosePopupDelayed(EventInfo _info)
    {
        // don't erase the popup right away, so we may play animations
        // get longest animation runtime and then close popup
        Popup closing = popup;
        // Read before the hide animations start, so the wait covers the slowest one.
        float fadeTime = GetLongestAnimationTime(popup.gameObject);
        PlayAnimation(popup.gameObject, false);
        yield return new WaitForSeconds(fadeTime);

        // closed meanwhile (e.g. the close button tapped twice): leave the next popup open
        if (popup != closing)
            yield break;

        ClosePopup();

        // re-show main menu if visible
        if (uiMenu.gameObject.activeInHierarchy)
            ShowPopup(PopupType.MainMenu);
    }
}
