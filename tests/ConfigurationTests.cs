/*
 * Checks Configuration, the saved-settings singleton, on its own and together with the Store: its
 * defaults, a best score that survives a reload, the schedule of the unlock offer, and the reset
 * that Main performs when its Reset field is true.
 */
using System.Collections.Generic;
using Market;
using UnityEngine;
using Xunit;

public class ConfigurationTests : World
{
   [Fact]
   public void MainsResetFlagWipesTheSettingsAndTheStore()
   {
      Store store = MakeStore();
      MakeBxAds();
      store.GiveCoins(300f);
      store.buySkater(store.FindSkaterTicket(eSkaterType.skater1));
      Configuration.Instance.reportScore(50);
      Configuration.Instance.setTutorialShowed();

      // Main with Reset set to true clears, on its first frame, the best score, the tutorial flag,
      // the coins and the skater bought just above.
      Scene("Main", go => Host.SetField(go.AddComponent<Main>(), "Reset", true));
      Host.Frame(Dt);

      Assert.Equal(0, Configuration.Instance.getBestScore());
      Assert.False(Configuration.Instance.getTutorialShowed());
      Assert.Equal(0f, store.Coins);
      Assert.False(store.FindSkaterTicket(eSkaterType.skater1).IsBought());
   }

   [Fact]
   public void SettingsHaveDefaultsAndOnlyAHigherScoreIsKept()
   {
      Configuration config = Configuration.Instance;

      Assert.True(config.getSound());
      Assert.Equal(3, config.getCamara());
      Assert.Equal(eInputMode.gestures, config.getInputMode());
      Assert.Equal(eSkaterType.skater0, config.getSkaterType());
      // changeSound flips the flag and returns the new value, which is false after the default
      // true.
      Assert.False(config.changeSound());
      Assert.False(config.getSound());

      config.reportScore(120);
      config.reportScore(80);
      Assert.Equal(120, config.getBestScore());
      // Clearing g_instance and pointing the data paths back at the same folder makes the next
      // Instance load from disk, so 120 must have been saved.
      Static(typeof(Configuration), "g_instance", null);
      Host.DataPaths(Data, Data);
      Assert.Equal(120, Configuration.Instance.getBestScore());
   }

   [Fact]
   public void TheUnlockOfferComesOnTheSecondCallThenEveryFifthUntilBought()
   {
      MakeBxAds();
      Store store = MakeStore();
      List<int> shown = new List<int>();

      // The offer shows on calls 2, 7 and 12: first on the second call, then on every fifth call
      // after it.
      for (int call = 1; call <= 12; call++) if (Configuration.Instance.getShowUnlockGui()) shown.Add(call);
      Assert.Equal(new[] { 2, 7, 12 }, shown);

      // Setting the removeads quantity to 1 stops the offer on every later call.
      store.FindTicket("removeads").Quantity = 1f;
      for (int call = 1; call <= 6; call++) Assert.False(Configuration.Instance.getShowUnlockGui());
   }
}
