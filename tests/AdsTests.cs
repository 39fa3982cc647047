/*
 * Drives the ads facade, BxAds, and the cross-promotion manager through the World fixture. Each
 * test builds them with MakeBxAds, calls into them, runs one or more frames with Host.Frame, then
 * checks what listeners, callbacks or the captured console received. Ad-close callbacks and dialog
 * answers arrive only once a frame has run, except when frequency skips the ad, so every test
 * places its asserts around that frame. Plugin calls show up as "[plugin] " lines on Console.Out,
 * which is redirected and then restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BxLib.BxAds.CrossPromotion;
using BxLib.BxAds;
using UnityEngine;
using Xunit;

public class AdsTests : World
{
   /// <summary>
   /// Records the name of each close callback in the order it arrives, so a test can compare the
   /// whole sequence with one Assert.Equal.
   /// </summary>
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
      // The third listener is added and then removed before any ad shows, so its empty list proves
      // that removal takes effect.
      ads.AddListener(removed);
      ads.RemoveListener(removed);

      ads.OnLoaded();
      ads.OnWin();
      ads.OnLose();
      ads.OnApplicationExit();
      ads.ShowRewardedAd("coins");
      // Nothing is heard before the frame; the five close callbacks are delivered during
      // Host.Frame, in the order the placements were requested.
      Assert.Empty(first.Heard);
      Host.Frame(Dt);

      string[] all = { "load", "win", "lose", "exit", "rewarded" };
      Assert.Equal(all, first.Heard);
      Assert.Equal(all, second.Heard);
      Assert.Empty(removed.Heard);
      NoErrors();
   }

   [Fact]
   public void AnAdSkippedByFrequencyStillCallsItsListenersBack()
   {
      BxAds ads = MakeBxAds();
      Listener listener = new Listener();
      ads.AddListener(listener);
      // With frequency 0 the load and lose ads are skipped, but their callbacks fire at once with
      // no frame; the frame after shows they are not repeated, since the count stays at 2.
      ads.SetAdFrecuency(0f);

      ads.OnLoaded();
      ads.OnLose();

      Assert.Equal(new[] { "load", "lose" }, listener.Heard);
      Host.Frame(Dt);
      Assert.Equal(2, listener.Heard.Count);
   }

   [Fact]
   public void ServicesReachThePluginAndItsAnswersComeBack()
   {
      BxAds ads = MakeBxAds();
      StringWriter console = new StringWriter();
      TextWriter old = Console.Out;
      // The StringWriter collects every plugin call so it can be searched afterwards; the finally
      // block restores the old writer even if an assert inside fails.
      Console.SetOut(console);
      bool? coinsReward = null;
      try
      {
         ads.SetBannerPosition(1);
         ads.SaveEvent("menu", "ui", "tap", "play", 3L);
         ads.Share("subject", "message");
         ads.SetGameNotification("title", "text", 60, 1);
         ads.GPGReportScore(42L, "board");
         ads.GPUnlockIncrementalAchievement("ach", 2);
         ads.SetApplicationLanguage("fr");
         ads.SetAdReward(5);
         ads.ShowCustomAd();
         // The coins callback receives false, and this is checked only after the frame and after
         // Console is restored.
         ads.GetCoinsPressed(ok => coinsReward = ok);
         Assert.False(ads.IsBannerShowing());
         Assert.Equal("fr", ads.GetApplicationLanguage());
         Assert.Equal(5, ads.GetAdReward());
         // Both getters return the default they are given here: "url" for market_url and 7 for n.
         Assert.Equal("url", ads.GetStringProperty("market_url", "url"));
         Assert.Equal(7, ads.GetIntProperty("n", 7));
         Assert.Equal(1, ads.IsRateAvailable());
         Assert.False(ads.IsDailyRewardAvailable());
         Assert.True(ads.IsAdsEnabled());
         // Completing a purchase turns ads off, so IsAdsEnabled goes from true to false.
         ads.OnPurchaseCompleted();
         Assert.False(ads.IsAdsEnabled());
         Host.Frame(Dt);
      }
      finally
      {
         Console.SetOut(old);
      }
      Assert.False(coinsReward);
      string calls = console.ToString();
      // Each expected line shows its arguments joined by ", "; the notification gets 0 and an
      // empty string after the four values given, and showCustomAd is printed with 0.
      foreach (string call in new[] { "SetBannerPosition(1)", "SaveEvent(menu, ui, tap, play, 3)", "AddGameNotification(title, text, 60, 1, 0, )",
         "SubmitScore(board, 42)", "UnlockIncrementalAchievement(ach, 2)", "showCustomAd(0)" })
      {
         Assert.Contains("[plugin] " + call, calls);
      }
      NoErrors();
   }

   [Fact]
   public void PromptGetsTheDialogsAnswer()
   {
      BxAds ads = MakeBxAds();
      bool? answer = null;

      ads.Prompt("Unlock", "Unlock all?", ok => answer = ok);
      Assert.Null(answer);
      Host.Frame(Dt);

      Assert.False(answer);
   }

   /// <summary>A PNG file's first bytes: the signature and the header with its size.</summary>
   private string Png(string name, int width, int height)
   {
      // The 33 bytes hold the signature, the chunk length and tag, and the size fields; every byte
      // not set stays zero.
      byte[] bytes = new byte[33];
      new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(bytes, 0);
      // Only the low 16 bits of each size are written, big-endian, into the last two bytes of its
      // field; width 64 gives bytes 18 and 19 the values 0 and 64, and sizes over 65535 lose their
      // high bits.
      bytes[18] = (byte)(width >> 8); bytes[19] = (byte)width;
      bytes[22] = (byte)(height >> 8); bytes[23] = (byte)height;
      string path = Path.Combine(Data, name);
      File.WriteAllBytes(path, bytes);
      // Callers pair this file URL with an ad url in the form "url|image".
      return "file://" + path;
   }

   private CrossPromotionManager StartCrossPromotion(params string[] ads)
   {
      // The ads are joined with ";" into BXADS_CROSS_PROMOTION before MakeBxAds runs, so the
      // manager is created from that list; one frame runs before the instance is fetched.
      Environment.SetEnvironmentVariable("BXADS_CROSS_PROMOTION", string.Join(";", ads));
      MakeBxAds();
      Host.Frame(Dt);
      return CrossPromotionManager.GetInstance();
   }

   [Fact]
   public void ThePluginsLineBecomesAdsHandedOutInOrderSkippingFailedImages()
   {
      // The middle entry points at a file that is never written, so its image fails and only two
      // of the three ads count as downloaded.
      CrossPromotionManager manager = StartCrossPromotion(
         "http://one|" + Png("one.png", 64, 32), "http://broken|file://" + Data + "/missing.png", "http://two|" + Png("two.png", 8, 8));
      List<string> handed = new List<string>();
      CrossPromotionManager.GetNextAdDelegate take = ad => handed.Add(ad.url + " " + ad.sprite.texture.width + "x" + ad.sprite.texture.height);

      Assert.True(manager.IsInitialized);
      // A GetNextAd call made before the frame delivers nothing yet; the frame then answers it
      // with the first ad.
      manager.GetNextAd(take);
      Assert.Empty(handed);
      Host.Frame(Dt);

      Assert.Equal(2, manager.AdsDownloaded);
      Assert.Equal(new[] { "http://one 64x32" }, handed);
      // These two calls add only the second working ad, and the call past the end delivers
      // nothing; after RestartAdSequence the next call starts over at the first ad.
      manager.GetNextAd(take);
      manager.GetNextAd(take);
      Assert.Equal(new[] { "http://one 64x32", "http://two 8x8" }, handed);
      manager.RestartAdSequence();
      manager.GetNextAd(take);
      Assert.Equal(new[] { "http://one 64x32", "http://two 8x8", "http://one 64x32" }, handed);
      NoErrors();
   }
}
