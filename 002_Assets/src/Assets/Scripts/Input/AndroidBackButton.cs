/*
 * Maps the Escape key, which is the platform back button, to exactly one action per press, in
 * priority order: end the day on a DayEnd popup, stop a running minigame, handle the open popup,
 * skip a camera fade, swipe up from a box, or leave the game for the menu. In the main menu the
 * back key closes any popup other than MainMenu and quits the app from MainMenu. The Menu key is
 * only logged.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour
{
    private MenuController mc;

    void Start()
    {
        mc = Game.GetMenuController();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Android back key (escape)");

            FlurryHandler.LogEvent("AndroidBackButton");

            // Checked first because the day-end popup can't simply be closed; the back key ends
            // the day instead.
            if (mc.GetPopup() != null && mc.GetPopup().type == PopupType.DayEnd)
            {
                Debug.Log("end day by back button (we cannot go back!)");
                Game.GetDayCycle().EndDay();
            }

            // minigames
            else if (MinigameManager.GetActiveGame() != null)
            {
                Debug.Log("close minigame by back button");
                MinigameManager.StopGame();
            }

            // popups
            else if (mc.GetPopup() != null)
            {
                if (!mc.isIngame)
                {
                    // Main menu: mainmenu -> quit app
                    if (mc.GetPopup().type == PopupType.MainMenu)
                    {
                        Debug.Log("quit app by back button");
                        Application.Quit();
                    }

                    // any other popup: close and open main menu again
                    else
                    {
                        Debug.Log("close popup in menu and open the mainmenu popup again");
                        MenuController.ClosePopup();
                        // The MainMenu popup returns right after the close, and since no popup is
                        // open the skip behaviour never applies.
                        mc.ShowPopup(PopupType.MainMenu, PopupBehavior.SkipIfAlreadyPresent);
                    }
                }
                else if (mc.GetPopup().type == PopupType.QuestDialog)
                {
                    // Advances the quest dialog with an empty EventInfo, just as its continue
                    // button would.
                    Game.GetTutorial().OnContinue(new EventInfo());
                }
                // ingame popups: close popup
                else
                {
                    Debug.Log("close popup by back button");
                    MenuController.ClosePopup();
                }
            }

            // camera transition
            else if (CameraControl.GetInstance().nextTarget != null)
            {
                Debug.Log("skipping camera fade by back button");
                CameraControl.GetInstance().SkipFade();
            }

            // box slide off
            else if (SwipeButtons.DoSwipe(FingerGestures.SwipeDirection.Up))
            {
                Debug.Log("swipe away from box by back button");
            }

            // ingame: go back to menu
            else if (mc.isIngame)
            {
                Debug.Log("back to menu by back button");
                mc.GoHome();
            }
        }

        if (Input.GetKeyDown(KeyCode.Menu))
        {
            FlurryHandler.LogEvent("AndroidMenuButton");
        }

    }
}
