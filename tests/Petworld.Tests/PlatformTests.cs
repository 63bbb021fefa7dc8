/*
 * Tests platform-facing behaviour through the scene: the cross-promotion panel and its parental
 * hold, the rate-my-app counter, pause and resume, interstitial ads with and without the ads-free
 * purchase, and the back key at each level of the menus. Outside services show up as log lines and
 * as Application.openedUrls, which the tests check with Run.Logged and Run.Shows. Several tests
 * reset private static fields by reflection before or after they run, because those fields keep
 * their values between runs in the same process.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Petworld.Tests
{
    public class PlatformTests
    {
        /// <summary>
        /// Answers the type of the open popup, or null when none is open.
        /// </summary>
        static PopupType? Popup() { Popup p = Game.GetMenuController().GetPopup(); return p == null ? null : p.type; }

        [Fact]
        public void CrossPromoLocksTheFocusUntilExitOrBackKey()
        {
            Run.Start();
            // Opening the promotion locks focus and switches the store UI off.
            Player.Tap("CrossPromoStartButton");
            Assert.True(FocusManager.locked);
            Assert.Equal(Store.IngameStoreUI.StoreState.off, Store.IngameStoreUI.state);
            Assert.False(Run.Shows("[StoreStartButton]"));

            // the locked menu ignores its buttons
            Player.Tap("PlayButton");
            Assert.Equal(PopupType.MainMenu, Popup());

            // the server's banners; free config, no parental mode: a banner and facebook open their links directly
            Player.Wait(1);
            Player.Tap("banner_farm");
            Player.Tap("CrossPromoFacebook");
            Assert.Equal(new[] { "https://example.com/apps/farm", "https://www.facebook.com/petworld" }, Application.openedUrls);

            // Exit unlocks focus, puts the store back to its start state, and shows the start
            // button again in place of the exit.
            Player.Tap("CrossPromoExit");
            Assert.False(FocusManager.locked);
            Assert.Equal(Store.IngameStoreUI.StoreState.start, Store.IngameStoreUI.state);
            Assert.False(Run.Shows("[CrossPromoExit]"));
            Assert.True(Run.Shows("[CrossPromoStartButton]"));

            Player.Tap("CrossPromoStartButton");
            Assert.True(FocusManager.locked);
            // The back key also closes the panel and unlocks focus.
            Player.Key(KeyCode.Escape);
            Assert.False(FocusManager.locked);
            Run.NoExceptions();
        }

        [Fact]
        public void ParentalBannerOpensItsLinkAfterFiveSecondsHeld()
        {
            // the same scene with the google free config in parental mode
            string data = Run.Start();
            // The scene file is copied into the data folder with its parental flag set, and the
            // player is started on the copy.
            string scene = Path.Combine(data, "parental.json");
            File.WriteAllText(scene, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Scenes", "Petworld.json")).Replace("\"parental\": false", "\"parental\": true"));
            Player.Start(data, 1, false, scene);
            Player.Step(3);
            Assert.True(Run.Shows("CrossPromoStartText: Parents"));

            Player.Tap("CrossPromoStartButton");
            Player.Wait(1);
            // In parental mode a banner opens a hold control instead of its link.
            Player.Tap("banner_horses");
            Assert.True(Run.Shows("[CrossPromoHold]"));
            // a tap released at once starts no count
            Player.Tap("CrossPromoHold");
            // Five real seconds plus a step open nothing after a plain tap, so time alone does not
            // count. Only holding the press for five seconds opens the link and hides the control.
            Thread.Sleep(5000);
            Player.Step(1);
            Assert.Empty(Application.openedUrls);

            Player.Tap("CrossPromoHold", 5f);
            Assert.Equal(new[] { "https://example.com/apps/horses" }, Application.openedUrls);
            Assert.False(Run.Shows("[CrossPromoHold]"));
            Run.NoExceptions();
        }

        [Fact]
        public void RateMyAppAsksAtTheNthStartAndRecordsTheAnswer()
        {
            string data = Run.Start();
            // Each Run.Start on the same data folder counts as another start. The second asks
            // nothing; the third logs starts=3 and asks.
            Run.Start(data);
            Assert.False(Run.Logged("review dialog should be shown now"));
            Run.Start(data);
            Assert.True(Run.Logged("rate my app: starts=3"));
            Assert.True(Run.Logged("review dialog should be shown now"));

            // later: counting starts again
            Player.Send("RateMyApp", "OnRateMyAppButtonResult", "0");
            Assert.True(Run.Logged("FlurryAgent.logEvent(ratemyapp, {buttonstate=remind me later}, false)"));
            Run.Start(data);
            Assert.True(Run.Logged("rate my app: starts=1"));

            // never: no more asking
            Player.Send("RateMyApp", "OnRateMyAppButtonResult", "2");
            Assert.True(Run.Logged("FlurryAgent.logEvent(ratemyapp, {buttonstate=do not ask again}, false)"));
            Run.Start(data);
            Assert.True(Run.Logged("rate my app: starts=1000"));
            Assert.False(Run.Logged("review dialog should be shown now"));

            // the plugin's tester (switched off in the scene) asks again, and shows what the dialog answers it
            Player.Find("RateMyApp").transform.FindChild("RateMyAppPluginTester").gameObject.SetActive(true);
            Player.Step(1);
            Player.Tap("RateMyAppPluginTester");
            Assert.True(Run.Logged("rate my app urL: https://play.google.com/store/apps/details?id=com.petworld.free"));
            // The result it is sent, 1, appears on screen as its status.
            Player.Send("RateMyAppPluginTester", "OnRateMyAppButtonResult", "1");
            Assert.True(Run.Shows("[rate my app status: 1]"));
        }

        [Fact]
        public void PauseEndsTheSessionAndHandsTheNotificationsToTheDevice()
        {
            // a visitor (npc 3) waiting in the shelter
            Run.Load(new SaveData { tutorialQuestId = 22, npcsEnabled = true, npcId = 3 });
            Player.Wait(3);
            // Pausing closes the analytics session and schedules two notifications, one for the
            // waiting visitor and one for the cats, both 3600 s ahead.
            Player.Pause(true);
            Assert.True(Run.Logged("FlurryAgent.logEvent(Close, {}, false)"));
            Assert.True(Run.Logged("FlurryAgent.onEndSession"));
            Assert.True(Run.Logged("[LocalNotification] scheduled in 3600s: A visitor is waiting at your animal shelter!"));
            Assert.True(Run.Logged("[LocalNotification] scheduled in 3600s: Cats are waiting for a new home in the shop!"));

            // Clearing the log makes the resume checks see only lines written after this point.
            Player.log.Clear();
            Player.Pause(false);
            Assert.True(Run.Logged("FlurryAgent.onStartSession"));
            // Resuming starts a new session and cancels the scheduled notifications.
            Assert.True(Run.Logged("[LocalNotification] cancelled"));
            // a timed event with parameters is sent as timed
            FlurryHandler.StartTimedEvent("Visit", new Dictionary<string, string> { { "npc", "3" } });
            Assert.True(Run.Logged("FlurryAgent.logEvent(Visit, {npc=3}, true)"));
            Run.NoExceptions();
        }

        [Fact]
        public void InterstitialRetriesAfterTheLoadDelayWhenOffline()
        {
            Run.Start(_offline: true);
            Assert.True(Run.Logged("AdmobWrapper: AdFailedToLoad - Network Error"));
            // Offline, the first interstitial load fails. The second attempt's log is absent at 9
            // seconds and present by 11.
            Player.Wait(9);
            Assert.False(Run.Logged("nr.2"));
            Player.Wait(2);
            Assert.True(Run.Logged("nr.2"));

            // the store's buy button shows the offline text
            Player.Tap("ShopButton");
            Player.Wait(1);
            // Offline, the store's buy text shows only dashes.
            Assert.True(Run.Shows("StoreBuyText: ---"));
            // no banners from the promotion server: the lists get no banner element
            Assert.False(AdScrollableListElement.CrossPromoTextureAvailable());
            Run.NoExceptions();
        }

        [Fact]
        public void BackKeyStepsBackOneLevel()
        {
            Run.Load(CareTests.WithBello());
            Assert.False(Run.Shows("[CrossPromoStartButton]"));
            Player.Tap("Box_Dog");
            // Back during the move to the box skips the camera fade and is logged.
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("FlurryAgent.logEvent(AndroidBackButton)"));
            Assert.True(Run.Logged("skipping camera fade by back button"));
            Player.Wait(1);

            Player.Tap("StrokeButton");
            Assert.NotNull(MinigameManager.GetActiveGame());
            // With a minigame active, back closes it.
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("close minigame by back button"));
            Assert.Null(MinigameManager.GetActiveGame());
            Player.Wait(1);

            // Back from the box view swipes away from it, and the wait lets that finish.
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("swipe away from box by back button"));
            Player.Wait(3);

            Player.Tap("AchievementButton");
            // Back closes an open popup.
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("close popup by back button"));
            Assert.Null(Popup());

            // the day end popup cannot be closed: back ends the day
            Player.Tap("EndDay");
            Player.Wait(1);
            Assert.Equal(PopupType.DayEnd, Popup());
            // Back ends the day and replaces the day end popup with the day report, which the next
            // back closes.
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("end day by back button"));
            Assert.Equal(PopupType.DayReport, Popup());
            Player.Key(KeyCode.Escape);
            Assert.Null(Popup());

            // With nothing open in game, back returns to the menu and its main menu popup.
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("back to menu by back button"));
            Assert.False(Game.GetMenuController().isIngame);
            Assert.Equal(PopupType.MainMenu, Popup());

            // a popup in the menu goes back to the main menu
            Player.Wait(1);
            Assert.True(Run.Shows("[CrossPromoStartButton]"));
            Player.Tap("PlayButton");
            Assert.Equal(PopupType.LoadAndSave, Popup());
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("close popup in menu and open the mainmenu popup again"));
            Assert.Equal(PopupType.MainMenu, Popup());
            // None of these back presses asks the app to quit.
            Assert.False(Application.quitRequested);
            Run.NoExceptions();
        }

        [Fact]
        public void BackKeyContinuesTheQuestDialog()
        {
            // statics outlive a scene load: a news popup left open by another test holds back the quest dialog
            typeof(NewsPopup).GetField("show", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Run.Start();
            Player.Tap("PlayButton");
            Player.Wait(1);
            Assert.Equal(PopupType.QuestDialog, Popup());
            // Back on the quest dialog continues it: the dialog closes and the tutorial hint
            // shows.
            Player.Key(KeyCode.Escape);
            Player.Wait(1);
            Assert.Null(Popup());
            Assert.True(Run.Shows("hintText: Tap the dog box."));
            Run.NoExceptions();
        }

        // SpecialIapHandler reads the ads-free record once per process: make it read this test's prefs
        static void ReadAdsFreeAgain() { typeof(SpecialIapHandler).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false); }

        [Fact]
        public void InterstitialShowsOnLeavingDecorationsUnlessAdsFree()
        {
            ReadAdsFreeAgain();
            // Leaving the decoration shop shows an interstitial and loads the next one, logged as
            // nr.2.
            string data = Run.Load(new SaveData { tutorialQuestId = 22 });
            Player.Tap("DecoShopButton");
            Player.Wait(1);
            Player.Tap("CloseButton");
            Player.Wait(1);
            Assert.True(Run.Logged("[AdMob] interstitial shown"));
            Assert.True(Run.Logged(" nr.2"));

            try
            {
                // Completing the noads purchase is tracked and logged as an ads-free in-app buy.
                // Afterwards, leaving the shop shows no ad.
                UnityPurchasing.CompletePurchaseForTest("noads");
                Assert.True(Run.Logged("[Adjust] trackEvent adj_noads"));
                Assert.True(Run.Logged("FlurryAgent.logEvent(InApps_Bought, {IAP=adsFree}, false)"));
                Player.log.Clear();
                Player.Tap("DecoShopButton");
                Player.Wait(1);
                Player.Tap("CloseButton");
                Player.Wait(1);
                Assert.True(Run.Logged("AdmobWrapper: ShowIntertitial() - not activated"));
                Assert.False(Run.Logged("[AdMob]"));

                // the next start loads none
                ReadAdsFreeAgain();
                // Reading the record again before this start makes it load no ad at all.
                Run.Start(data);
                Assert.True(Run.Logged("AdmobWrapper: LoadNew() - not activated"));
                Assert.False(Run.Logged("[AdMob]"));
            }
            finally
            {
                // the purchase stays in the billing stand-in and in SpecialIapHandler: later tests start with ads
                ((HashSet<string>)typeof(UnityPurchasing).GetField("owned", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                ReadAdsFreeAgain();
            }
            // Placed after finally, so it runs only when the try block passed and the purchase
            // state has been cleared.
            Run.NoExceptions();
        }
    }
}
