/*
 * Checks the Store on its own: saving to store.json and reading it back under a key, coin prices
 * and purchases, the transaction types, in-app purchases driven by OpenIAB events, and restoring.
 * Each test builds its store with MakeStore. Restart resets the host and builds a new store from
 * the same data, which stands for a fresh start of the game. Paid clears the purchase-failed event
 * while a purchase is requested, then raises the purchase-succeeded event for the given sku.
 */
using System;
using System.Globalization;
using System.IO;
using BxLib.BxAds;
using Market;
using OnePF;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class StoreTests : World
{
   /// <summary>
   /// The key must match the one used to write the file, or the saved data is ignored, as the next
   /// test shows.
   /// </summary>
   private Store Restart(string key = "key-1")
   {
      Host.Reset();
      return MakeStore(key);
   }

   [Fact]
   public void TheStoreSavesAfterEachTransactionAndReadsItsFileBackOnAwake()
   {
      CultureInfo locale = CultureInfo.CurrentCulture;
      // The file is written under a locale that uses a comma as decimal separator and read back
      // under one that uses a point, so the saved values must survive the change.
      CultureInfo.CurrentCulture = new CultureInfo("de-DE");
      Store store = MakeStore();
      store.GiveCoins(500f);
      TicketSkater skater = store.FindSkaterTicket(eSkaterType.skater1);
      // Skater 1 costs 100, so 500 leaves 400, and the file already holds the purchase right after
      // it.
      store.buySkater(skater);
      JSONNode saved = JSON.Parse(File.ReadAllText(Path.Combine(Data, "store.json")));
      Assert.Equal(1f, saved["Tickets"]["S1"]["Quantity"].AsFloat);
      store.Equip(skater);
      Host.Reset();   // saved on destroy; the device's locale changes before the next start
      CultureInfo.CurrentCulture = new CultureInfo("en-US");
      // The reward date is written in invariant form, so it can be compared after the restart
      // whatever the culture is.
      string rewardDate = store.RewardDate.ToString(CultureInfo.InvariantCulture);

      store = MakeStore();
      // The culture is restored before the asserts, so a failing assert does not leave it changed.
      CultureInfo.CurrentCulture = locale;
      Assert.Equal(400f, store.Coins);
      Assert.True(store.FindSkaterTicket(eSkaterType.skater1).IsBought());
      Assert.True(store.IsEquipped(store.FindSkaterTicket(eSkaterType.skater1)));
      Assert.Equal(eSkaterType.skater1, store.FindSkaterTicket(eSkaterType.skater1).skaterType);
      Assert.Equal(rewardDate, store.RewardDate.ToString(CultureInfo.InvariantCulture));

      // After resetStore, a restart reads back no coins and no purchases.
      store.resetStore();
      store = Restart();
      Assert.Equal(0f, store.Coins);
      Assert.False(store.FindSkaterTicket(eSkaterType.skater1).IsBought());
   }

   [Fact]
   public void AFileWrittenWithAnotherKeyIsIgnored()
   {
      MakeStore().GiveCoins(300f);

      Assert.Equal(0f, Restart("key-2").Coins);
   }

   [Fact]
   public void CoinsBuyASkaterOnceAndUpgradesByLevelAndAllSkatersUnlockAll()
   {
      Store store = MakeStore();
      store.GiveCoins(1000f);
      TicketSkater skater = store.FindSkaterTicket(eSkaterType.skater2);
      TicketPowerUpUpgrade magnet = store.FindPowerUpUpgradeTicket("iman");

      // The second buySkater charges nothing: 1000 - 200 for the skater - 10 for the magnet's
      // first level = 790.
      store.buySkater(skater);
      store.buySkater(skater);
      store.buyPowerUp(magnet);
      Assert.Equal(790f, store.Coins);
      Assert.True(skater.IsBought());
      Assert.Equal(1f, magnet.Quantity);
      Assert.Equal(20, magnet.Price);
      Assert.False(store.FindTicket("unlockall").IsBought());

      store.GiveCoins(5000f);
      // Buying every skater from skater1 up to, but not including, skaterBlocked marks unlockall
      // as bought.
      for (eSkaterType t = eSkaterType.skater1; t < eSkaterType.skaterBlocked; t++) store.buySkater(store.FindSkaterTicket(t));
      Assert.True(store.FindTicket("unlockall").IsBought());
   }

   [Fact]
   public void CurrenciesAndTicketsFollowTheStoresRules()
   {
      Store store = MakeStore();
      Currency coin = store.FindCoin();
      Ticket ticket = store.FindTicket("coins1");
      store.GiveCoins(50f);

      // Enough accepts an amount equal to the stock; a Take that is too large fails and leaves the
      // stock alone, and 50 - 20 leaves 30.
      Assert.True(store.Enough(coin, 50f));
      Assert.False(store.Enough(coin, 51f));
      Assert.False(store.Take(coin, 51f));
      Assert.True(store.Take(coin, 20f));
      Assert.Equal(30f, coin.Stock);
      Assert.False(store.Enough(null, 0f));

      // An unowned ticket cannot be equipped, and a zero gift fails; the gift of 5 coins brings
      // the stock from 30 to 35.
      Assert.False(store.Equip(ticket));
      Assert.False(store.Give(ticket, 0f));
      Assert.True(store.Give("coins1", 2f));
      Assert.True(store.Give("coin", 5f));
      Assert.False(store.Give("nothing", 5f));
      Assert.True(store.Equip(ticket));
      // Taking more than the 2 held fails, and taking all 2 also unequips the ticket.
      Assert.False(store.Take(ticket, 3f));
      Assert.True(store.Take(ticket, 2f));
      Assert.False(store.IsEquipped(ticket));
      Assert.False(store.Unequip(store.FindTicket("removeads")));
      Assert.Equal(35f, coin.Stock);
   }

   [Fact]
   public void APowerUpsPriceFollowsItsLevelAndIsNothingAtTheTop()
   {
      TicketPowerUpUpgrade multiplier = MakeStore().FindPowerUpUpgradeTicket("multiplicador");

      // The price doubles with each level, so 10 at level 0 becomes 10 × 2⁴ = 160 at level 4, and
      // 0 at the top level of 5.
      Assert.Equal(10, multiplier.Price);
      multiplier.Quantity = 4f;
      Assert.Equal(160, multiplier.Price);
      multiplier.Quantity = 5f;
      Assert.Equal(0, multiplier.Price);
   }

   [Fact]
   public void PacksGiftsAndMultipleTransactionsGiveOnlyWhatIsPaidFor()
   {
      TicketPack pack = new TicketPack("pack", "", "", "", 0f, new[] { new PackItem { item = "coins1", quantity = 2f }, new PackItem { item = "coin", quantity = 5f } });
      Store store = MakeStore("key-1", pack);
      store.GiveCoins(100f);
      int succeeded = 0, failed = 0;
      TransactionHandler success = t => succeeded++, fail = t => failed++;

      ITransaction tooDear = new TransactionVirtualPack(60f, 2, pack, store.FindCoin(), false);
      tooDear.Fail += fail;
      store.Buy(tooDear);
      // After the failed buy, the pack and coins1 keep the quantities they had before it.
      Assert.Equal(1f, pack.Quantity);
      Assert.Equal(2f, store.FindTicket("coins1").Quantity);

      ITransaction gift = new TransactionGift(1f, pack, true);
      ITransaction both = new TransactionMultiple(new[] { new TransactionVirtual(10f, 1f, store.FindTicket("coins1"), store.FindCoin(), false), gift });
      both.Success += success;
      both.Fail += fail;
      store.Buy(both);
      // A gift combined with a paid purchase never fires Success; together with tooDear, two
      // failures are counted in all.
      Assert.Equal(0, succeeded);
      pack.Quantity = 0f;
      store.Buy(new TransactionMultiple(new[] { gift }));
      Assert.Equal(1f, pack.Quantity);
      Assert.Equal(2, failed);
   }

   /// <summary>Plays a paid store: the purchase succeeds instead of failing.</summary>
   private static void Paid(string sku, Action buy)
   {
      // Purchase failure is suppressed only while buy runs and is restored in finally; success is
      // then raised for the sku.
      Action<int, string> failed = OpenIABEventManager.purchaseFailedEvent;
      OpenIABEventManager.purchaseFailedEvent = null;
      try
      {
         buy();
      }
      finally
      {
         OpenIABEventManager.purchaseFailedEvent = failed;
      }
      OpenIABEventManager.purchaseSucceededEvent(new Purchase(sku));
   }

   [Fact]
   public void InAppPurchasesGiveNothingUnpaidAndWhatWasPaidFor()
   {
      BxAds ads = MakeBxAds();
      Store store = MakeStore();
      Host.Frame(Dt);
      int bought = 0;

      store.buyCoins("coins1", 500f, t => bought++);
      store.buyRemoveAds(t => bought++);
      store.buyUnlockAll(t => bought++);
      Assert.Equal(0, bought);
      Assert.Equal(0f, store.Coins);
      Assert.False(store.FindTicket("removeads").IsBought());
      Assert.True(ads.IsAdsEnabled());

      // Paying for coins1 gives the 500 coins and also marks removeads bought, which turns ads
      // off.
      Paid("coins1", () => store.buyCoins("coins1", 500f, t => bought++));
      Assert.Equal(500f, store.Coins);
      Assert.True(store.FindTicket("removeads").IsBought());
      Assert.False(ads.IsAdsEnabled());

      Paid("unlockall", () => store.buyUnlockAll(t => bought++));
      // The counter rises once per paid purchase, and unlockall unlocks the skaters and raises the
      // magnet to level 5.
      Assert.Equal(2, bought);
      Assert.True(store.FindSkaterTicket(eSkaterType.skater5).IsBought());
      Assert.Equal(5f, store.FindPowerUpUpgradeTicket("iman").Quantity);

      Ticket pack = store.FindTicket("coins1");
      float packs = pack.Quantity;
      // A new transaction is made each time; the unpaid one adds nothing, and the paid one adds
      // one pack and a gift of 3 removeads, taking it from 1 to 4.
      Func<ITransaction> packOf = () => new TransactionIAPPack(pack, new[] { new TransactionGift(3f, store.FindTicket("removeads"), false) }, false);
      store.Buy(packOf());
      Paid("coins1", () => store.Buy(packOf()));
      Assert.Equal(packs + 1f, pack.Quantity);
      Assert.Equal(4f, store.FindTicket("removeads").Quantity);
   }

   [Fact]
   public void RestoringGivesBackOnlyWhatTheStoreReports()
   {
      MakeBxAds();
      Store store = MakeStore();
      int restored = 0;
      store.restoreTransactionSucceded += () => restored++;

      // A restore with no reported purchases restores nothing and does not fire the handler.
      store.restoreTransactions();
      Assert.Equal(0, restored);
      Assert.False(store.FindTicket("unlockall").IsBought());

      Action paid = () => OpenIABEventManager.transactionRestoredEvent("unlockall");
      // The handler is placed before the existing ones, so unlockall is reported restored first;
      // it is removed in finally.
      OpenIABEventManager.restoreSucceededEvent = paid + OpenIABEventManager.restoreSucceededEvent;
      try
      {
         store.restoreTransactions();
      }
      finally
      {
         OpenIABEventManager.restoreSucceededEvent -= paid;
      }
      Assert.Equal(1, restored);
      Assert.True(store.FindTicket("unlockall").IsBought());
      // Restoring unlockall also unlocks the skaters and turns ads off.
      Assert.True(store.FindSkaterTicket(eSkaterType.skater3).IsBought());
      Assert.False(BxAds.GetInstance().IsAdsEnabled());
   }
}
