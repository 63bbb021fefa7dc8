/*
 * Starts the shipped scene fresh and checks the main menu's startup: the locale, analytics, ad and
 * store setup lines in the log, the menu buttons, the store's start state, and a start counter
 * kept in the data folder. The second test opens the store from the menu, closes it again and
 * quits with the back key.
 */
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMainMenuAndCountsStarts()
        {
            string data = Run.Start();
            Assert.True(Run.Logged("SetLocale: en"));
            Assert.True(Run.Logged("[AndroidJava] com.flurry.android.FlurryAgent.onStartSession"));
            Assert.True(Run.Logged("[AdMob] interstitial loaded"));
            Assert.True(Run.Logged("IngameStore: OnInitialized - 5 items found!"));
            Assert.True(Run.Logged("rate my app: starts=1"));
            Assert.True(Run.Shows("[PlayButton]"));
            Assert.True(Run.Shows("[ShopButton]"));
            Assert.True(Run.Shows("[CrossPromoStartButton]"));
            Assert.True(Run.Shows("[StoreStartButton]"));
            Assert.Equal(Store.IngameStoreUI.StoreState.start, Store.IngameStoreUI.state);
            // a music theme without a clip plays nothing
            new GameObject("NoMusic").AddComponent<MusicTheme>().FadeIn();
            Player.Step(2);
            Run.NoExceptions();

            // A second start on the same folder reads starts=2, so the count is kept in that
            // folder.
            Run.Start(data);
            Assert.True(Run.Logged("rate my app: starts=2"));

            // at a first start, a font id that no font set has takes the first set
            foreach (string font in new[] { "fontStd", "fontBold", "fontCounter" })
            {
                // The font properties are static and already set by this run; clearing them makes
                // SetLocaChars act as on a first start.
                typeof(FontManager).GetProperty(font).SetValue(null, null);
            }
            FontManager.SetLocaChars("abc", "none");
            Assert.Equal("FontStd", FontManager.GetFont(FontType.standard).name);
        }

        [Fact]
        public void ShopButtonOpensTheStoreAndBackKeyQuits()
        {
            Run.Start();
            Player.Tap("ShopButton");
            Assert.Equal(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
            Assert.True(Run.Shows("[StoreCloseButton]"));
            Assert.False(Run.Shows("[PlayButton]"));

            Player.Tap("StoreCloseButton");
            // The 1.5-second wait lets the store finish closing before its state is read back as
            // start.
            Player.Wait(1.5f);
            Assert.Equal(Store.IngameStoreUI.StoreState.start, Store.IngameStoreUI.state);
            Assert.True(Run.Shows("[PlayButton]"));

            // On the main menu the back key asks the application to quit.
            Player.Key(KeyCode.Escape);
            Assert.True(Application.quitRequested);
            Run.NoExceptions();
        }
    }
}
