// The menu screens (main menu, skater selection, store) and the music and sound, each played
// from the start's leftovers: the services, and PrefabsList and MusicManager kept under Main.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BxLib.BxAds.CrossPromotion;
using Market;
using UnityEngine;
using Xunit;

/// <summary>Builds what the loading screen leaves behind and the menu levels; reads the console.</summary>
public abstract class Screens : World, IDisposable
{
   /// <summary>
   /// Collects everything written to the console from construction on; tests search its text for
   /// the lines that plugin and Application calls print, and that text only grows during a test.
   /// </summary>
   protected readonly StringWriter Out = new StringWriter();
   /// <summary>
   /// The writer that was in place before the constructor redirected the console; Dispose puts it
   /// back.
   /// </summary>
   private readonly TextWriter _console = Console.Out;
   /// <summary>
   /// Level names in the order their builders ran; tests read Loaded.Last() to see which screen a
   /// button led to.
   /// </summary>
   protected readonly List<string> Loaded = new List<string>();
   /// <summary>
   /// The Store that MakeServices returns in Boot; it stays null until Boot runs.
   /// </summary>
   protected Store Shop;
   /// <summary>
   /// Three distinct clips, so Assert.Same can tell which one MusicManager put on its AudioSource;
   /// Ingame1 and Ingame2 are handed over as the in-game list in that order.
   /// </summary>
   protected readonly AudioClip Menu = new AudioClip(), Ingame1 = new AudioClip(), Ingame2 = new AudioClip();

   protected Screens() { Console.SetOut(Out); }

   /// <summary>
   /// Restores the saved console writer before the base teardown runs.
   /// </summary>
   public new void Dispose()
   {
      Console.SetOut(_console);
      base.Dispose();
   }

   /// <summary>The services, then PrefabsList (skaters 0 to 6, the screens) and MusicManager under Main.</summary>
   protected void Boot(Action<PrefabsList> more = null, params GameObject[] guis)
   {
      // The services are made first, so the Store exists before any screen is loaded and reads it.
      Shop = MakeServices();
      GameObject list = Host.Prefab("PrefabsList");
      PrefabsList prefabs = list.AddComponent<PrefabsList>();
      // The four fixed screens come first and any extra screens passed in follow them; GuiStore's
      // two upgrade buttons get their level bars built here.
      Host.SetField(prefabs, "Gui", new[]
      {
         Gui<GuiMainMenu>("GuiMainMenu"), Gui<GuiOptions>("GuiOptions"), Gui<GuiSkaterSelection>("GuiSkaterSelection"),
         Gui<GuiStore>("GuiStore", s => { Bar(Get(s, "btn_buyIman")); Bar(Get(s, "btn_buyMultiplicador")); }),
      }.Concat(guis).ToArray());
      // Seven skaters, where index i becomes skater type i with the name "Skater i"; tests
      // identify the shown skater by these names, and index 6 is the one the blocked-skater test
      // reaches.
      Host.SetField(prefabs, "Skater", Enumerable.Range(0, 7).Select(i =>
      {
         GameObject s = Host.Prefab("skater" + i);
         Skater skater = s.AddComponent<Skater>();
         Host.SetField(skater, "_animation", s.AddComponent<Animator>());
         skater._skaterType = (eSkaterType)i;
         skater._nombre = "Skater " + i;
         return s;
      }).ToArray());
      // The hook runs after both arrays are set and before Keep instantiates the prefab, so its
      // changes are part of what is kept under Main.
      if (more != null) more(prefabs);
      Keep(list, "PrefabsList");

      GameObject music = Host.Prefab("MusicManager");
      music.AddComponent<AudioSource>();
      MusicManager manager = music.AddComponent<MusicManager>();
      // The test of music turns expects setInGameMusic to alternate through this list: Ingame1,
      // Ingame2, Ingame1.
      Host.SetField(manager, "MenuMusic", Menu);
      Host.SetField(manager, "IngameMusic", new[] { Ingame1, Ingame2 });
      Keep(music, "MusicManager");

      // The three menu levels each get a loader object that builds their screen; tutorial and
      // ingame build nothing but the camera, so loading them is only recorded in Loaded.
      Level("SceneMainMenu", () => new GameObject("Loader").AddComponent<MainMenuLoader>());
      Level("SceneSkaterSelection", () => new GameObject("Loader").AddComponent<SkaterSelectionLoader>());
      Level("SceneStore", () => new GameObject("Loader").AddComponent<StoreLoader>());
      Level("SceneTutorial", () => { });
      Level("SceneIngame", () => { });
   }

   /// <summary>As ResourcesLoader keeps a loaded prefab: named, under Main.</summary>
   private static void Keep(GameObject prefab, string name)
   {
      // Unity gives an instantiated copy a "(Clone)" suffix, so the name is reset on the next
      // line; Music finds the copy by the name "MusicManager".
      GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
      go.name = name;
      // A "Main" object must already exist, because GameObject.Find returns null otherwise and
      // reading .transform would throw.
      go.transform.parent = GameObject.Find("Main").transform;
   }

   /// <summary>An upgrade button's bar: five level marks, the upgraded mark and the price label.</summary>
   private static void Bar(object button)
   {
      // Get returns an object, so the cast fails unless the screen's field holds a GameObject.
      GameObject b = (GameObject)button;
      UpgradeLevelBar bar = b.AddComponent<UpgradeLevelBar>();
      // The children level0 to level4 are kept in that order; the store test reads their
      // activeSelf values as the levels bought, so after one purchase only the first is active.
      Host.SetField(bar, "_levels", Enumerable.Range(0, 5).Select(i => Child(b, "level" + i)).ToArray());
      Host.SetField(bar, "_upgraded", Child(b, "upgraded"));
      // The price child's TextMesh holds the next price, which is "10" at level 0 and "20" after
      // one purchase in the store test.
      Host.SetField(bar, "_valor", Child(b, "price").AddComponent<TextMesh>());
   }

   /// <summary>
   /// Creates a named child at the parent's origin; it is used for the bar parts and for
   /// SoundManager's two audio sources.
   /// </summary>
   protected static GameObject Child(GameObject parent, string name)
   {
      GameObject go = new GameObject(name);
      go.transform.parent = parent.transform;
      go.transform.localPosition = Vector3.zero;
      return go;
   }

   /// <summary>A level with a Gui Camera; each load is noted in Loaded.</summary>
   protected void Level(string name, Action build)
   {
      // The name is added to Loaded before the camera and the screen are built, so the camera
      // already exists when build runs.
      Host.Level(name, () => { Loaded.Add(name); GuiCamera(); build(); });
   }

   /// <summary>Loads a level as the game does, until its screen has started.</summary>
   protected static void Go(string level)
   {
      // Three frames give the level time to load and its screen time to start.
      Application.LoadLevel(level);
      Frames(3);
   }

   /// <summary>Taps a screen's button, then lets a level load or a plugin answer come.</summary>
   protected static void Press<T>(string button) where T : MonoBehaviour
   {
      // The first frame handles the tap, and the second lets the level load or the plugin callback
      // arrive.
      Tap(Button<T>(button));
      Frames(2);
   }

   /// <summary>
   /// Reads whether the object stored in screen T's field is active.
   /// </summary>
   protected static bool Shown<T>(string field) where T : MonoBehaviour { return Button<T>(field).activeSelf; }

   protected static string Label<T>(string field) where T : MonoBehaviour
   {
      // Finds the first T in the scene and reads the TextMesh in its field; the cast throws if the
      // field holds anything else.
      return ((TextMesh)Get(UnityEngine.Object.FindObjectOfType<T>(), field)).text;
   }

   /// <summary>
   /// The kept copy is looked up by name on every access, so reading this property before Boot has
   /// run throws.
   /// </summary>
   protected static AudioSource Music { get { return GameObject.Find("MusicManager").GetComponent<AudioSource>(); } }

   /// <summary>The scene's SoundManager: the coins source and the skater source.</summary>
   protected static SoundManager Sounds()
   {
      // The two sources are separate children, so the music test can read the coin volume and the
      // skater volume separately.
      SoundManager sound = null;
      Scene("SoundManager", go =>
      {
         sound = go.AddComponent<SoundManager>();
         Host.SetField(sound, "_coinsSource", Child(go, "coins").AddComponent<AudioSource>());
         Host.SetField(sound, "_skaterSource", Child(go, "skater").AddComponent<AudioSource>());
         // Each clip field gets its own empty clip so the play methods have something to play.
         foreach (string clip in new[] { "_idle", "_jumpPre", "_jumpPost", "_caida", "_coin", "_powerup" }) Host.SetField(sound, clip, new AudioClip());
      });
      return sound;
   }
}

public class ScreenTests : Screens
{
   [Fact]
   public void MainMenuButtonsReachTheirScreensServicesAndTheExitAd()
   {
      Boot();
      Go("SceneMainMenu");
      // Sound starts on, so the mute marker is hidden.
      Assert.True(Shown<GuiMainMenu>("btn_rate"));
      Assert.False(Shown<GuiMainMenu>("noSound"));

      // One tap mutes the saved setting, drops the music volume to zero and shows the mute marker.
      Press<GuiMainMenu>("btn_sound");
      Assert.False(Configuration.Instance.getSound());
      Assert.Equal(0f, Music.volume);
      Assert.True(Shown<GuiMainMenu>("noSound"));

      // These four buttons only print their calls; the removeads purchase is never paid here, so
      // its button stays and the ticket stays unbought.
      Press<GuiMainMenu>("btn_rate");
      Press<GuiMainMenu>("btn_share");
      Press<GuiMainMenu>("btn_leaderboard");
      Press<GuiMainMenu>("btn_removeads");
      string said = Out.ToString();
      Assert.Contains("Application.OpenURL(https://play.google.com/store/apps/details?id=com.example.streetskater)", said);
      Assert.Contains("[plugin] Share(Street Skater 3D, Hey! I'm playing", said);
      Assert.Contains("[plugin] ShowLeaderboard(YOUR_LEADERBOARD_ID)", said);
      Assert.Contains("purchaseProduct(removeads", said);
      Assert.True(Shown<GuiMainMenu>("btn_removeads"));
      Assert.False(Shop.FindTicket("removeads").IsBought());

      // Back in bubble mode ends it instead of leaving; otherwise the exit ad, then quit
      CrossPromotionManager.GetInstance().isInBubbleMode = true;
      Host.Key(KeyCode.Escape);
      Frames(2);
      Assert.DoesNotContain("OnApplicationExit", Out.ToString());
      CrossPromotionManager.GetInstance().isInBubbleMode = false;
      Host.Key(KeyCode.Escape);
      Frames(2);
      said = Out.ToString();
      // IndexOf returns -1 when a line is missing, so this requires the exit ad to be printed and
      // the quit to be printed after it.
      int ad = said.IndexOf("[plugin] OnApplicationExit()"), quit = said.IndexOf("Application.Quit()");
      Assert.True(ad >= 0 && quit > ad);

      // The first play goes to the tutorial and the next one to skater selection.
      Press<GuiMainMenu>("btn_play");
      Assert.Equal("SceneTutorial", Loaded.Last());
      Go("SceneMainMenu");
      Press<GuiMainMenu>("btn_play");
      Assert.Equal("SceneSkaterSelection", Loaded.Last());
      Go("SceneMainMenu");
      Press<GuiMainMenu>("btn_tutorial");
      Assert.Equal("SceneTutorial", Loaded.Last());
      Go("SceneMainMenu");
      Press<GuiMainMenu>("btn_store");
      Assert.Equal("SceneStore", Loaded.Last());
      Go("SceneMainMenu");
      // Options replaces the main menu inside the same level: no level is recorded, GuiMainMenu is
      // gone and GuiOptions is present.
      Press<GuiMainMenu>("btn_options");
      Assert.Null(UnityEngine.Object.FindObjectOfType<GuiMainMenu>());
      Assert.NotNull(UnityEngine.Object.FindObjectOfType<GuiOptions>());
      NoErrors();
   }

   [Fact]
   public void SkaterSelectionBrowsesBuysPlaysAndOffersUnlockAllOnTheSecondVisit()
   {
      Boot();
      // Skater 1 costs 100, as the _valor label shows, so buying it leaves 150 - 100 = 50.
      Shop.GiveCoins(150);
      Go("SceneSkaterSelection");
      Assert.Equal("150", Label<GuiSkaterSelection>("_coins"));
      Assert.Equal("Skater 0", Label<GuiSkaterSelection>("_nombre"));
      Assert.False(Shown<GuiSkaterSelection>("_candado"));
      Assert.True(Shown<GuiSkaterSelection>("btn_play"));
      Assert.False(Shown<GuiSkaterSelection>("noSound"));

      Press<GuiSkaterSelection>("btn_sound");
      Assert.False(Configuration.Instance.getSound());
      Assert.Equal(0f, Music.volume);
      Assert.True(Shown<GuiSkaterSelection>("noSound"));

      // Moving to skater 1 also saves it as the configured skater; it is locked, so the padlock
      // shows and play is hidden.
      Press<GuiSkaterSelection>("btn_next");
      Assert.Equal("Skater 1", Label<GuiSkaterSelection>("_nombre"));
      Assert.Equal(eSkaterType.skater1, Configuration.Instance.getSkaterType());
      Assert.True(Shown<GuiSkaterSelection>("_candado"));
      Assert.False(Shown<GuiSkaterSelection>("_candadoBloqueado"));
      Assert.Equal("100", Label<GuiSkaterSelection>("_valor"));
      Assert.False(Shown<GuiSkaterSelection>("btn_play"));

      Press<GuiSkaterSelection>("btn_buy");
      Assert.True(Shop.FindSkaterTicket(eSkaterType.skater1).IsBought());
      Assert.Equal(50f, Shop.Coins);
      Assert.Equal("50", Label<GuiSkaterSelection>("_coins"));
      Assert.False(Shown<GuiSkaterSelection>("_candado"));
      Assert.True(Shown<GuiSkaterSelection>("btn_play"));
      // After the purchase the preview is still a single Skater in the scene.
      Assert.Single(UnityEngine.Object.FindObjectsOfType<Skater>());

      // Mend b: "previous" goes back to the first skater
      Press<GuiSkaterSelection>("btn_prev");
      Assert.Equal("Skater 0", Label<GuiSkaterSelection>("_nombre"));
      Assert.Equal(eSkaterType.skater0, Configuration.Instance.getSkaterType());
      Press<GuiSkaterSelection>("btn_play");
      Assert.Equal("SceneIngame", Loaded.Last());
      // No unlock-all prompt is printed on the first visit.
      Assert.DoesNotContain("ShowMsgWithCB", Out.ToString());

      // The second visit offers unlock all; the plugin answers no, so nothing is bought
      Go("SceneSkaterSelection");
      Assert.Contains("ShowMsgWithCB(Unlock All, Unlock all Skaters and Power-ups!, BxAds, OnPromptResult)", Out.ToString());
      Press<GuiSkaterSelection>("btn_store");
      Assert.Equal("SceneStore", Loaded.Last());
      // Leaving for the store from the prompt's screen buys nothing.
      Assert.DoesNotContain("purchaseProduct(unlockall", Out.ToString());
      Assert.False(Shop.FindTicket("unlockall").IsBought());
      Go("SceneSkaterSelection");
      Press<GuiSkaterSelection>("btn_back");
      Assert.Equal("SceneMainMenu", Loaded.Last());
      NoErrors();
   }

   [Fact]
   public void TheBlockedSkaterShowsTheBlockedPadlockHidesPlayAndIsTheLast()
   {
      Boot();
      // Starting at skater 5, two taps on next reach skater 6, the blocked one, which shows its
      // own padlock and no play button.
      Configuration.Instance.setSkaterType(eSkaterType.skater5);
      Go("SceneSkaterSelection");
      Press<GuiSkaterSelection>("btn_next");
      Press<GuiSkaterSelection>("btn_next");
      Assert.Equal("Skater 6", Label<GuiSkaterSelection>("_nombre"));
      Assert.True(Shown<GuiSkaterSelection>("_candadoBloqueado"));
      Assert.False(Shown<GuiSkaterSelection>("_candado"));
      Assert.False(Shown<GuiSkaterSelection>("btn_play"));
      NoErrors();
   }

   [Fact]
   public void StoreSellsUpgradesByLevelBillsUnpaidAndGoesBackWhereItCameFrom()
   {
      Boot();
      // Level 1 of the magnet costs 10, so 100 drops to 90, the first level mark lights up and the
      // next price becomes 20.
      Shop.GiveCoins(100);
      Go("SceneMainMenu");
      Press<GuiMainMenu>("btn_store");
      Assert.Equal("100", Label<GuiStore>("_coins"));
      Assert.False(Shown<GuiStore>("noSound"));
      UpgradeLevelBar iman = Button<GuiStore>("btn_buyIman").GetComponent<UpgradeLevelBar>();
      Assert.Equal("10", ((TextMesh)Get(iman, "_valor")).text);

      Press<GuiStore>("btn_buyIman");
      Assert.Equal(1f, Shop.FindPowerUpUpgradeTicket("iman").Quantity);
      Assert.Equal(90f, Shop.Coins);
      Assert.Equal("90", Label<GuiStore>("_coins"));
      Assert.Equal(new[] { true, false, false, false, false }, ((GameObject[])Get(iman, "_levels")).Select(l => l.activeSelf));
      Assert.Equal("20", ((TextMesh)Get(iman, "_valor")).text);
      Assert.Equal(0f, Shop.FindPowerUpUpgradeTicket("multiplicador").Quantity);

      // These in-app purchases only print purchaseProduct and are never paid, so coins stay at 90,
      // nothing is bought and both offer buttons stay shown.
      Press<GuiStore>("btn_buycoins1");
      Press<GuiStore>("btn_removeads");
      Press<GuiStore>("btn_unlockall");
      foreach (string sku in new[] { "coins1", "removeads", "unlockall" }) Assert.Contains("purchaseProduct(" + sku, Out.ToString());
      Assert.Equal(90f, Shop.Coins);
      Assert.False(Shop.FindTicket("removeads").IsBought());
      Assert.False(Shop.FindSkaterTicket(eSkaterType.skater1).IsBought());
      Assert.True(Shown<GuiStore>("btn_removeads"));
      Assert.True(Shown<GuiStore>("btn_unlockall"));

      Press<GuiStore>("btn_sound");
      Assert.Equal(0f, Music.volume);
      Assert.True(Shown<GuiStore>("noSound"));

      // Back returns to whichever screen opened the store: the main menu first, then skater
      // selection.
      Press<GuiStore>("btn_back");
      Assert.Equal("SceneMainMenu", Loaded.Last());
      Go("SceneSkaterSelection");
      Press<GuiSkaterSelection>("btn_store");
      Press<GuiStore>("btn_back");
      Assert.Equal("SceneSkaterSelection", Loaded.Last());
      NoErrors();
   }

   [Fact]
   public void AnUpgradeAtTheTopLevelShowsUpgradedAndIsNotSoldAgain()
   {
      Boot();
      Shop.GiveCoins(500);
      // Level 4 to level 5 costs 160, so 500 - 160 = 340; at the top the price is 0 and the second
      // tap leaves 340 and the level at 5.
      Shop.FindPowerUpUpgradeTicket("iman").Quantity = 4f;
      Go("SceneStore");
      UpgradeLevelBar iman = Button<GuiStore>("btn_buyIman").GetComponent<UpgradeLevelBar>();
      Assert.False(((GameObject)Get(iman, "_upgraded")).activeSelf);
      Press<GuiStore>("btn_buyIman");
      Press<GuiStore>("btn_buyIman");
      Assert.Equal(5f, Shop.FindPowerUpUpgradeTicket("iman").Quantity);
      Assert.Equal(340f, Shop.Coins);
      Assert.All((GameObject[])Get(iman, "_levels"), l => Assert.True(l.activeSelf));
      Assert.True(((GameObject)Get(iman, "_upgraded")).activeSelf);
      NoErrors();
   }

   [Fact]
   public void MusicTakesTurnsAndTheSavedMuteSilencesMusicAndEffectsFromTheStart()
   {
      // The saved setting is flipped to mute before Boot, so the menu music plays from the start
      // at volume 0, and both effect sources are at 0 too.
      Configuration.Instance.changeSound();
      Boot();
      SoundManager sound = Sounds();
      AudioSource coins = (AudioSource)Get(sound, "_coinsSource"), skater = (AudioSource)Get(sound, "_skaterSource");
      Frames(1);
      Assert.Same(Menu, Music.clip);
      Assert.True(Music.isPlaying);
      Assert.Equal(new[] { 0f, 0f, 0f }, new[] { Music.volume, coins.volume, skater.volume });

      MusicManager music = GameObject.Find("MusicManager").GetComponent<MusicManager>();
      List<AudioClip> played = new List<AudioClip>();
      // Three calls in a row alternate through the in-game list and wrap back to Ingame1.
      for (int i = 0; i < 3; i++)
      {
         music.setInGameMusic();
         played.Add(Music.clip);
      }
      Assert.Equal(new[] { Ingame1, Ingame2, Ingame1 }, played);
      music.setMenuMusic();
      Assert.Same(Menu, Music.clip);

      // Enabling both managers brings all three volumes back to 1.
      music.setEnabled(true);
      sound.setEnabled(true);
      Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Music.volume, coins.volume, skater.volume });
      sound.playIdle();
      Assert.True(skater.isPlaying);
      // The fall sound stops the idle sound on the shared skater source.
      sound.playCaida();
      Assert.False(skater.isPlaying);
      NoErrors();
   }
}
