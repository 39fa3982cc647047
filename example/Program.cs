// The start: no Unity runs here, so this program does the player's part for the game's first
// scene. It builds that scene's objects as the scene file would hold them, registers the
// resources and the main menu level as blank placeholders, and runs frames until the main menu
// has started.
using System;
using System.IO;
using BxLib.BxAds;
using BxLib.BxAds.CrossPromotion;
using Market;
using UnityEngine;

public static class Program
{
   public static int Main()
   {
      // The data folder comes from PERSISTENT_DATA_PATH when that variable is set; otherwise it is
      // a "data" folder under the working directory, created here if it does not exist.
      string data = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
      Directory.CreateDirectory(data);
      Host.DataPaths(data, Directory.GetCurrentDirectory());
      Host.Screen(800, 480);

      RegisterResources();
      // Only a builder is registered here; the two objects are made when something loads the level
      // named "SceneMainMenu", which is what the loop below waits for.
      Host.Level("SceneMainMenu", () =>
      {
         new GameObject("Gui Camera").AddComponent<Camera>();
         new GameObject("MainMenuLoader").AddComponent<MainMenuLoader>();
      });

      // The first scene
      Scene("Main", go => go.AddComponent<Main>());
      Scene("BxAds", go => { go.AddComponent<BxAds>(); go.AddComponent<CrossPromotionManager>(); });
      Scene("Store", go => MakeStore(go.AddComponent<Store>()));
      Scene("LeaderBoard", go => go.AddComponent<LeaderBoard>());
      // The loader's text and _progressBar fields are filled in before the object is activated, so
      // they are already set when ResourcesLoader wakes.
      Scene("Loading", go =>
      {
         ResourcesLoader loader = go.AddComponent<ResourcesLoader>();
         GameObject label = new GameObject("Progress");
         label.transform.parent = go.transform;
         Host.SetField(loader, "text", label.AddComponent<TextMesh>());
         Host.SetField(loader, "_progressBar", new Material());
      });

      string shown = null;
      // 300 frames of 1/30 s each give the game 10 seconds of time to reach the main menu.
      for (int frame = 0; frame < 300; frame++)
      {
         Host.Frame(1f / 30f);
         // Unity objects test false once destroyed, so progress stays null until the loader has
         // made its "Progress" label.
         TextMesh progress = GameObject.Find("Progress") ? GameObject.Find("Progress").GetComponent<TextMesh>() : null;
         // A line is printed only when the label's text changes, not on every frame.
         if (progress && progress.text != shown)
         {
            shown = progress.text;
            Console.WriteLine("Loading: " + shown);
         }
         if (UnityEngine.Object.FindObjectOfType<GuiMainMenu>())
         {
            // One more frame, in which the main menu starts
            Host.Frame(1f / 30f);
            Console.WriteLine("Main menu started, coins in store: " + Store.Instance.Coins);
            // The run passes only if the main menu started and Host recorded no errors.
            return Host.Errors.Count == 0 ? 0 : 1;
         }
      }
      Console.WriteLine("The main menu did not start");
      return 1;
   }

   /// <summary>An object of the scene: its components get their saved fields before they wake.</summary>
   private static void Scene(string name, Action<GameObject> build)
   {
      GameObject go = new GameObject(name);
      // While the object is inactive, AddComponent does not wake the components that build adds,
      // so their fields can be set first.
      go.SetActive(false);
      build(go);
      // Activating the object wakes each component, in the order build added them.
      go.SetActive(true);
   }

   private static void MakeStore(Store store)
   {
      Host.SetField(store, "m_filePath", "store.json");
      Host.SetField(store, "m_key", "store-1");
      Host.SetField(store, "m_androidKey", "");
      // One currency, "coin", starting at 0.
      Host.SetField(store, "m_currencies", new[] { new Currency("coin", 0f, "Coins") });
      Host.SetField(store, "m_items", new[]
      {
         new Ticket("removeads", "removeads", "Remove ads", "", 0f),
         new Ticket("unlockall", "unlockall", "Unlock all", "", 0f),
         new Ticket("coins1", "coins1", "Coins 1", "", 0f),
         new Ticket("coins2", "coins2", "Coins 2", "", 0f),
         new Ticket("coins3", "coins3", "Coins 3", "", 0f),
         new Ticket("coins4", "coins4", "Coins 4", "", 0f),
      });
      // One ticket for each skater type whose number is below skaterBlocked, indexed by that
      // number.
      TicketSkater[] skaters = new TicketSkater[(int)eSkaterType.skaterBlocked];
      for (int i = 0; i < skaters.Length; i++)
      {
         skaters[i] = new TicketSkater((eSkaterType)i);
         // Only skater type 0 is owned at the start.
         skaters[i].Quantity = i == 0 ? 1f : 0f;
         // Prices rise by 1000 per type: type 0 costs 0, type 1 costs 1000, type 2 costs 2000, and
         // so on.
         Host.SetField(skaters[i], "m_price", 1000 * i);
      }
      Host.SetField(store, "m_skaters", skaters);
      TicketPowerUpUpgrade[] powerUps = { new TicketPowerUpUpgrade("iman"), new TicketPowerUpUpgrade("multiplicador") };
      foreach (TicketPowerUpUpgrade p in powerUps)
      {
         p.Quantity = 0f;
         // Each power-up gets five upgrade prices, doubling from 100 to 1600, and starts with none
         // bought.
         Host.SetField(p, "m_price", new[] { 100, 200, 400, 800, 1600 });
      }
      Host.SetField(store, "m_powerUps", powerUps);
   }

   private static void RegisterResources()
   {
      // The four loader prefabs are blank objects registered under their own names.
      foreach (string name in new[] { "LoadGuis", "LoadStreets", "LoadObjects", "LoadSkaters" }) Host.Resource(name, Host.Prefab(name));
      AudioClip menuMusic = new AudioClip(), ingame1 = new AudioClip(), ingame2 = new AudioClip();
      Host.Resource("Music/menu", menuMusic);
      Host.Resource("Music/ingame1", ingame1);
      Host.Resource("Music/ingame2", ingame2);

      // The main menu prefab gets one empty child per GuiMainMenu field, named after the field and
      // set into it.
      GameObject mainMenu = Host.Prefab("GuiMainMenu");
      GuiMainMenu gui = mainMenu.AddComponent<GuiMainMenu>();
      foreach (string field in new[] { "btn_sound", "btn_options", "btn_play", "btn_leaderboard", "btn_rate", "btn_share", "btn_removeads", "btn_store", "noSound", "btn_tutorial" })
      {
         GameObject child = new GameObject(field);
         child.transform.parent = mainMenu.transform;
         Host.SetField(gui, field, child);
      }
      GameObject prefabsList = Host.Prefab("PrefabsList");
      // The PrefabsList resource lists the main menu as its only Gui prefab.
      Host.SetField(prefabsList.AddComponent<PrefabsList>(), "Gui", new[] { mainMenu });
      Host.Resource("PrefabsList", prefabsList);

      GameObject music = Host.Prefab("MusicManager");
      // The AudioSource is added before MusicManager, so it is already on the object when
      // MusicManager is added.
      music.AddComponent<AudioSource>();
      MusicManager manager = music.AddComponent<MusicManager>();
      Host.SetField(manager, "MenuMusic", menuMusic);
      Host.SetField(manager, "IngameMusic", new[] { ingame1, ingame2 });
      Host.Resource("MusicManager", music);
   }
}
