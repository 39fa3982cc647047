using System.Collections.Generic;
using BxLib.BxAds;
using UnityEngine;
using Xunit;

public class AdsTests : World
{
   private class Listener : IBXListener
   {
      public readonly List<string> Heard = new List<string>();
      public void onAdLoadClosed() { Heard.Add("load"); }
      public void onAdWinClosed() { Heard.Add("win"); }
      public void onAdLoseClosed() { Heard.Add("lose"); }
      public void onAdExitClosed() { Heard.Add("exit"); }
      public void onAdRewardedClosed() { Heard.Add("rewarded"); }
   }

   [Fact]
   public void EachPlacementShowsThePluginsAdAndEveryListenerHearsItClose()
   {
      BxAds ads = MakeBxAds();
      Listener first = new Listener(), second = new Listener(), removed = new Listener();
      ads.AddListener(first);
      ads.AddListener(second);
      ads.AddListener(removed);
      ads.RemoveListener(removed);

      ads.OnLoaded();
      ads.OnWin();
      ads.OnLose();
      ads.OnApplicationExit();
      ads.ShowRewardedAd("coins");
      Assert.Empty(first.Heard);
      Host.Frame(Dt);

      string[] all = { "load", "win", "lose", "exit", "rewarded" };
      Assert.Equal(all, first.Heard);
      Assert.Equal(all, second.Heard);
      Assert.Empty(removed.Heard);
      NoErrors();
   }
}
