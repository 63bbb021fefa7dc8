using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Petworld.Tests
{
    public class StoreTests
    {
        // the game's own store prefs, written before the start
        private static string StartWithPrefs(string _prefsJson)
        {
            string data = Run.NewData();
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), _prefsJson);
            // IngameStore.coins is a static that Load only raises (Mathf.Max): an earlier test's coins would stay
            typeof(IngameStore).GetProperty("coins").SetValue(null, 0);
            // FocusManager.locked is a static too: an earlier test's open store or popup may leave it set
            FocusManager.SetLocked(false);
            return Run.Start(data);
        }

        [Fact]
        public void MoneyIsRefusedAndCoinsBuyTheOfferWithItsContent()
        {
            // the first start an hour back: within milliseconds of it the float hours would show 48
            string firstStart = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
            // 1500 coins and nothing bought; the first start puts the offer one hour into its
            // window.
            StartWithPrefs("{\"ItemStoreNew\": \"s:1500;\", \"FirstStart\": \"s:" + firstStart + "\"}");
            // no native message buys anything
            Assert.False(Player.Send("IngameStore", "OnPurchase", "bundle_all"));
            Assert.False(IngameStore.IsPurchased("bundle_all") || IngameStore.IsPurchased("cat") || IngameStore.IsPurchased("noads"));
            Player.Tap("StoreStartButton");
            Assert.Equal(IngameStoreUI.StoreState.store, IngameStoreUI.state);
            // The 48 h window minus one hour leaves 47:00; the seconds already gone show as 46:59.
            Assert.True(Run.Shows("StoreCountdownText: 46:59"));
            Assert.True(Run.Shows("StoreTitleCountdown: Cats and foals, for a short time only"));
            Assert.True(Run.Shows("StoreBuyCoinsText: 1000"));

            Player.Tap("StoreBuyButton");
            Assert.True(Run.Logged("IngameStore.OnPurchaseFailed: offer - PaymentDeclined"));
            // A declined payment must clear busy, or later buys would be blocked.
            Assert.False(IngameStore.busy);
            Assert.False(IngameStore.IsPurchased("offer"));
            Assert.False(Game.GetAnimalFactory().IsTypeAllowed(AnimalType.Cat));

            Player.Tap("StoreBuyCoinsButton");
            Assert.True(IngameStore.IsPurchased("offer") && IngameStore.IsPurchased("cat") && IngameStore.IsPurchased("foal"));
            // The offer costs 1000 coins: 1500 - 1000 = 500.
            Assert.Equal(500, IngameStore.coins);
            // Saved as "coins;id;amount;": the offer and its content cat and foal.
            Assert.Equal("500;cat;1;foal;1;offer;1;", PlayerPrefs.GetString("ItemStoreNew"));
            // the purchase callback reached Game.OnProductPurchased for the content
            Assert.True(Run.Logged("logEvent(InApps_Bought, {IAP=cat}, false)"));
            Assert.True(Run.Shows("StoreCoins: 500"));
            Assert.False(Run.Shows("All animals"));
            // With the offer bought, the bundle and the money buy button are gone.
            Assert.False(Run.Shows("[StoreBuyButton]"));

            Player.Tap("StoreCloseButton");
            Player.Wait(1.5f);
            Assert.Equal(IngameStoreUI.StoreState.start, IngameStoreUI.state);
            Run.NoExceptions();
        }

        [Fact]
        public void UnboughtTypeOpensTheStoreAndATestMarkedPurchaseUnlocksIt()
        {
            Run.Start();
            Assert.True(Game.CheckAnimalType(AnimalType.Dog));
            Assert.False(Game.CheckAnimalType(AnimalType.Cat));
            // The unbought cat opens the store within these two seconds.
            Player.Step(2);
            Assert.Equal(IngameStoreUI.StoreState.store, IngameStoreUI.state);
            Assert.True(Run.Shows("StoreTitle: Cats move into your shelter"));

            try
            {
                // In a try so that the cleanup below runs even if the purchase throws.
                UnityPurchasing.CompletePurchaseForTest("cat");
            }
            finally
            {
                // the billing stand-in keeps the account's purchases across scene loads: later tests start unpaid
                ((HashSet<string>)typeof(UnityPurchasing).GetField("owned", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            }
            Assert.True(Run.Logged("IngameStore: OnPurchase: cat"));
            Assert.True(Run.Logged("add animal: 2_Cat_Minka"));
            Assert.True(Game.GetAnimalFactory().IsTypeAllowed(AnimalType.Cat));
            Assert.True(Game.CheckAnimalType(AnimalType.Cat));
            Assert.False(Game.GetAnimalFactory().IsTypeAllowed(AnimalType.Foal));
            // closing hands the focus back (the open store locks it)
            Player.Tap("StoreCloseButton");
            Player.Wait(1.5f);
            Assert.False(FocusManager.locked);
            Run.NoExceptions();
        }

        [Fact]
        public void SavedPurchasesAreParsedAndHideTheirBundles()
        {
            // new save "coins;id;amount;...", old save "id;amount;..." without coins
            StartWithPrefs("{\"ItemStoreNew\": \"s:700;cat;1;\", \"ItemStore\": \"s:noads;1;\"}");
            Assert.Equal(700, IngameStore.coins);
            Assert.True(IngameStore.IsPurchased("cat") && IngameStore.IsPurchased("noads"));
            Assert.False(IngameStore.IsPurchased("foal"));
            // bundle_all and offer hold the bought cat, noads is bought itself: only foal is left
            Assert.Equal(IapState.hidden, IngameStore.GetItem("bundle_all").state);
            Assert.Equal(IapState.hidden, IngameStore.GetItem("offer").state);
            Assert.Equal(IapState.hidden, IngameStore.GetItem("noads").state);
            // Of the five items only foal is left.
            Assert.Equal(1, IngameStore.numItemsAvailable);
            Assert.True(Run.Shows("StoreNewItemsText: 1"));

            // three days after the first start the offer's window (0-48 h) is over
            string firstStart = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd HH:mm:ss");
            // StartWithPrefs resets the coins, so this start begins with nothing bought.
            StartWithPrefs("{\"FirstStart\": \"s:" + firstStart + "\"}");
            Assert.Equal(IapState.hidden, IngameStore.GetItem("offer").state);
            Assert.Equal(IapState.available, IngameStore.GetItem("bundle_all").state);
            // Only the offer is hidden: five items minus one gives four.
            Assert.Equal(4, IngameStore.numItemsAvailable);
            Run.NoExceptions();
        }

        [Fact]
        public void TimeLeftCountsDownInsideTheOfferWindowsOnly()
        {
            IapItem item = new IapItem { specialOfferTimes = new[] { new SpecialOfferTime { hoursStart = 0, hoursEnd = 48 }, new SpecialOfferTime { hoursStart = 72, hoursEnd = 96 } } };
            // 10 h lies in the 0-48 window: 48 - 10 = 38 h left; 80 h lies in 72-96: 16 h left.
            Assert.Equal(TimeSpan.FromHours(38), item.GetTimeLeft(TimeSpan.FromHours(10)));
            Assert.Equal(TimeSpan.FromHours(16), item.GetTimeLeft(TimeSpan.FromHours(80)));
            // A window's end is excluded: at 48 h and after 96 h nothing is left (MinValue).
            Assert.Equal(TimeSpan.MinValue, item.GetTimeLeft(TimeSpan.FromHours(48)));
            Assert.Equal(TimeSpan.MinValue, item.GetTimeLeft(TimeSpan.FromHours(100)));
            // An item with no windows never runs out (MaxValue).
            Assert.Equal(TimeSpan.MaxValue, new IapItem().GetTimeLeft(TimeSpan.FromHours(10)));
        }
    }
}
