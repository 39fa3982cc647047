// A round of the endless game (Game, Skater, the HUD, the spawners, continue, game over, pause),
// played through the scene as the editor would build it and touched through the Gui Camera.
using System;
using System.IO;
using System.Linq;
using Market;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests : World
{
   private const int Hit = 8; // the layer of what the skater runs into or picks up

   /// <summary>
   /// The round's scene after the loading screen and the menu: services, the Gui Camera, music,
   /// the main camera with four presets, the prefab list and the Game object with its spawners;
   /// two frames run. Obstacles block the skater's lane unless clearLane.
   /// </summary>
   private static Game Round(float continueFactor = 0.5f, bool clearLane = false, Action<Store> before = null)
   {
      Store store = MakeServices();
      if (before != null) before(store);
      GuiCamera();
      Scene("MusicManager", go =>
      {
         go.AddComponent<AudioSource>();
         MusicManager music = go.AddComponent<MusicManager>();
         Host.SetField(music, "MenuMusic", new AudioClip());
         Host.SetField(music, "IngameMusic", new[] { new AudioClip(), new AudioClip() });
      });
      Scene("Main Camera", go => Host.SetField(go.AddComponent<CameraController>(), "_camaras", new[]
      {
         new cCamara { Altura = 3f, DesplazamientoZ = 6f, DesplazamientoX = 0.5f },
         new cCamara { Altura = 4f, DesplazamientoZ = 8f, PosisionFija = true },
         new cCamara { Altura = 5f, DesplazamientoZ = 5f, Gira = true },
         new cCamara { Altura = 2f, DesplazamientoZ = 4f },
      }));
      Scene("PrefabsList", go =>
      {
         PrefabsList list = go.AddComponent<PrefabsList>();
         GameObject street = Host.Prefab("Street");
         Child(street, "Limit").transform.localPosition = new Vector3(0f, 0f, 50f);
         GameObject obstacle = Host.Prefab("Obstacle");
         foreach (float x in clearLane ? new[] { -2f, 2f } : new[] { 0f })
         {
            Piece<BoxCollider>(Child(obstacle, "Block"), "Obstacle", 1f).transform.localPosition = new Vector3(x, 0f, 0f);
         }
         GameObject car = Piece<CarController>(Host.Prefab("Car"), "Car", 1f);
         car.AddComponent<Rigidbody>();
         Host.SetField(list, "Street", new[] { street });
         Host.SetField(list, "Skater", new[] { Skater(eSkaterType.skater0), Skater(eSkaterType.skater1) });
         Host.SetField(list, "Obstacles", new[] { obstacle });
         Host.SetField(list, "ObstaclesHard", new[] { obstacle });
         Host.SetField(list, "Cars", new[] { car });
         Host.SetField(list, "Coin", Piece<CoinController>(Host.Prefab("Coin"), "Coin", 1f));
         // Power-ups are picked up across the street, whatever their lane
         Host.SetField(list, "Iman", Piece<PowerUpController>(Host.Prefab("Iman"), "Iman", 6f));
         Host.SetField(list, "Multiplicador", Piece<PowerUpController>(Host.Prefab("Multiplicador"), "Multiplicador", 6f));
         Host.SetField(list, "Gui", new[]
         {
            Hud(),
            Gui<GuiContinue>("GuiContinue", gui =>
            {
               CountDownContinue count = Child(gui.gameObject, "CountDown").AddComponent<CountDownContinue>();
               Host.SetField(count, "_text", count.gameObject.AddComponent<TextMesh>());
               Host.SetField(gui, "_countdown", count);
            }),
            Gui<GuiGameOver>("GuiGameOver"),
            Gui<GuiOptions>("GuiOptions"),
         });
      });
      Game game = null;
      Scene("Game", go =>
      {
         game = go.AddComponent<Game>();
         SoundManager sound = go.AddComponent<SoundManager>();
         Host.SetField(sound, "_coinsSource", go.AddComponent<AudioSource>());
         Host.SetField(sound, "_skaterSource", go.AddComponent<AudioSource>());
         Host.SetField(game, "_soundmanager", sound);
         Host.SetField(game, "_streetSpawner", Child(go, "StreetSpawner").AddComponent<StreetSpawner>());
         ObjectSpawner objects = Child(go, "ObjectSpawner").AddComponent<ObjectSpawner>();
         Host.SetField(objects, "_distance", 300);
         Host.SetField(objects, "_maxObjects", 2);
         Host.SetField(game, "_objectSpawner", objects);
         CoinSpawner coins = Child(go, "CoinSpawner").AddComponent<CoinSpawner>();
         Host.SetField(coins, "_distance", 20);
         Host.SetField(coins, "_maxCoins", 4);
         Host.SetField(game, "_coinSpawner", coins);
         PowerUpsSpawner powerUps = Child(go, "PowerUpsSpawner").AddComponent<PowerUpsSpawner>();
         Host.SetField(powerUps, "_distance", 30);
         Host.SetField(game, "_powerUpsSpawner", powerUps);
         game.StreetWidth = 6f;
         game._continueCoinsFactor = continueFactor;
         Host.SetField(game, "_imanMaxTime", 5f);
         Host.SetField(game, "_imanLevelIncrement", 2f);
         Host.SetField(game, "_multiplierLevelIncrement", 1);
      });
      Frames(2);
      return game;
   }

   private static GameObject Child(GameObject parent, string name)
   {
      GameObject child = new GameObject(name);
      child.transform.parent = parent.transform;
      return child;
   }

   /// <summary>A trigger box on the layer the skater meets, with the piece's script.</summary>
   private static GameObject Piece<T>(GameObject go, string tag, float width) where T : Component
   {
      go.tag = tag;
      go.layer = Hit;
      BoxCollider box = go.AddComponent<BoxCollider>();
      box.isTrigger = true;
      box.size = new Vector3(width, 1f, 1f);
      if (typeof(T) != typeof(BoxCollider)) go.AddComponent<T>();
      return go;
   }

   private static GameObject Skater(eSkaterType type)
   {
      GameObject prefab = Host.Prefab("Skater" + (int)type);
      prefab.AddComponent<Rigidbody>();
      Skater skater = prefab.AddComponent<Skater>();
      skater._skaterType = type;
      Host.SetField(skater, "_animation", prefab.AddComponent<Animator>());
      Host.SetField(skater, "_trackF", prefab.AddComponent<WheelCollider>());
      Host.SetField(skater, "_trackR", prefab.AddComponent<WheelCollider>());
      GameObject body = Child(prefab, "Collider");
      body.tag = "Skater";
      body.AddComponent<BoxCollider>().isTrigger = true;
      Host.SetField(body.AddComponent<SkaterCollider>(), "_layer", (LayerMask)(1 << Hit));
      Host.SetField(skater, "_collider", body.transform);
      Host.SetField(skater, "_accelerationX", 40f);
      Host.SetField(skater, "_minVeloxityZ", 20f);
      Host.SetField(skater, "_maxVeloxityZ", 40f);
      Host.SetField(skater, "_maxWheelAngle", 20f);
      return prefab;
   }

   /// <summary>The HUD: direction buttons under their group, a countdown, labels, the magnet sign.</summary>
   private static GameObject Hud()
   {
      GameObject prefab = Gui<GuiHud>("GuiHud", hud =>
      {
         GameObject group = (GameObject)Get(hud, "_directionButtons");
         foreach (string b in new[] { "btn_up", "btn_down", "btn_left", "btn_right" }) ((GameObject)Get(hud, b)).transform.parent = group.transform;
         GameObject countGo = Child(hud.gameObject, "CountDown");
         countGo.SetActive(false);
         CountDown count = countGo.AddComponent<CountDown>();
         foreach (string n in new[] { "_bg", "_1", "_2", "_3", "_go" })
         {
            GameObject number = Child(countGo, n);
            number.AddComponent<MeshRenderer>();
            Host.SetField(count, n, number.AddComponent<CountDownNumber>());
         }
         Host.SetField(hud, "_countdown", count);
         LabelsHud labels = Child(hud.gameObject, "Labels").AddComponent<LabelsHud>();
         foreach (string n in new[] { "TextCoins", "TextDistance", "TextMultiplier", "TextScore", "TextDebug" })
         {
            Host.SetField(labels, n, Child(labels.gameObject, n).AddComponent<TextMesh>());
         }
         IndicadorIman magnet = Child(hud.gameObject, "Magnet").AddComponent<IndicadorIman>();
         Host.SetField(magnet, "_iman", Child(magnet.gameObject, "Sign"));
      });
      prefab.tag = "GuiHud";
      return prefab;
   }

   /// <summary>Runs frames until done (at most 80 s of play); returns how many ran.</summary>
   private static int Until(Func<bool> done, Action each = null)
   {
      int frames = 0;
      while (!done())
      {
         Assert.True(frames++ < 2400, "still waiting after 80 s of play");
         Frames(1);
         if (each != null) each();
      }
      return frames;
   }

   private static GameObject Shown(string screen) { return GameObject.Find(screen + "(Clone)"); }

   private static GameObject HudShown() { return GameObject.FindGameObjectWithTag("GuiHud"); }

   private static string Text(object gui, string field) { return ((TextMesh)Get(gui, field)).text; }

   /// <summary>A HUD button held for some frames; the skater takes the input on the next one.</summary>
   private static void Hold(string button, int frames)
   {
      for (int i = 0; i < frames; i++)
      {
         Host.Touch(ScreenPoint(Button<GuiHud>(button).transform.position), TouchPhase.Stationary);
         Frames(1);
      }
      Frames(1);
   }

   /// <summary>A finger that touches the screen, then moves up (dy &gt; 0) or down.</summary>
   private static void Swipe(float dy)
   {
      Host.Touch(new Vector2(400f, 240f), TouchPhase.Began);
      Frames(1);
      Host.Touch(new Vector2(400f, 240f + dy), TouchPhase.Moved);
      Frames(2);
   }

   /// <summary>What the plugin stand-in printed while the action ran.</summary>
   private static string Plugin(Action action)
   {
      StringWriter console = new StringWriter();
      TextWriter old = Console.Out;
      Console.SetOut(console);
      try { action(); }
      finally { Console.SetOut(old); }
      return console.ToString();
   }

   /// <summary>Coins from the given distance on that the skater has left untouched behind it.</summary>
   private static int Passed(Skater skater, float from)
   {
      float z = skater.transform.position.z;
      return Object.FindObjectsOfType<CoinController>().Count(c => c.transform.position.y == 1f && c.transform.position.z > from && c.transform.position.z < z - 2f);
   }

   [Fact]
   public void ARoundStartsTakesInputSpawnsCollectsAndEndsOnAHit()
   {
      Configuration.Instance.setSkaterType(eSkaterType.skater1);
      Configuration.Instance.setInputMode(eInputMode.buttons);
      Game game = Round(clearLane: true, before: store =>
      {
         store.FindPowerUpUpgradeTicket("multiplicador").Quantity = 1f;
         store.GiveCoins(100f);
      });
      Skater skater = game.getSkater().GetComponent<Skater>();
      AudioSource music = GameObject.Find("MusicManager").GetComponent<AudioSource>();
      GameObject countdown = Object.FindObjectOfType<CountDown>().gameObject;
      Assert.Equal(eSkaterType.skater1, skater._skaterType);
      Assert.Same(((AudioClip[])Get(music.GetComponent<MusicManager>(), "IngameMusic"))[0], music.clip);
      Assert.True(music.isPlaying && countdown.activeSelf);
      Assert.Equal(2, game.getMultiplier()); // the upgrade's level

      // Held buttons: right steers and leans right, up jumps, down crouches once the jump is over
      // (gestures and tilt: see the pause test, as the HUD reads the input mode when it starts)
      Hold("btn_right", 3);
      Assert.True(((WheelCollider)Get(skater, "_trackF")).steerAngle > 0f);
      Assert.Equal(1f, ((Animator)Get(skater, "_animation")).GetFloat("velocityX"));
      Hold("btn_up", 1);
      Assert.True((bool)Get(skater, "_jump"));
      Frames(20);
      Hold("btn_down", 1);
      Assert.True((bool)Get(skater, "_crouch"));

      // The camera follows by the saved preset (3 at first); its button moves on to preset 0
      Transform cam = GameObject.Find("Main Camera").transform;
      Assert.Equal(new Vector3(0f, 2f, skater.transform.position.z - 4f), cam.position);
      Tap(Button<GuiHud>("btn_camara"));
      Frames(1);
      Assert.Equal(0, Configuration.Instance.getCamara());
      Assert.Equal(new Vector3(0.5f, 3f, skater.transform.position.z - 6f), cam.position);

      // Coins count times the multiplier; coins in the other lanes are passed by until the magnet
      int coins = 0;
      Action counted = () =>
      {
         Assert.Equal(0, (game.getCoinsCount() - coins) % game.getMultiplier());
         coins = game.getCoinsCount();
      };
      Until(game.getIman, counted);
      Assert.NotEqual(0, Passed(skater, 0f));
      Assert.Contains(Object.FindObjectsOfType<BoxCollider>(), b => b.CompareTag("Obstacle"));
      float magnetAt = skater.transform.position.z;
      Frames(1);
      Assert.True(((GameObject)Get(Object.FindObjectOfType<IndicadorIman>(), "_iman")).activeSelf);
      LabelsHud labels = Object.FindObjectOfType<LabelsHud>();
      Assert.Equal(new[] { game.getScore() + "", game.getTotalScore() + "", skater.transform.position.z.ToString("n0") + " m", game.getMultiplier() + "" },
         new[] { "TextScore", "TextCoins", "TextDistance", "TextMultiplier" }.Select(f => Text(labels, f)));

      // With the magnet kept up by pickups, every coin is pulled in; after 1000 m cars come, one hits
      Until(() => HudShown() == null, counted);
      float z = skater.transform.position.z;
      Assert.Equal(0, Passed(skater, magnetAt));
      Assert.True(coins > 0 && game.getMultiplier() > 2 && !countdown.activeSelf);
      Assert.Contains(GameObject.Find("Streets").transform.Cast<Transform>(), s => s.position.z <= z && z < s.position.z + 50f);
      Assert.True(z > 1000f && Object.FindObjectsOfType<CarController>().Length > 0);
      Frames(25);
      Assert.Equal(0f, skater.rigidbody.velocity.z);
      Assert.Null(Shown("GuiContinue"));
      Frames(10);
      Assert.NotNull(Shown("GuiContinue"));
      NoErrors();
   }

   [Theory]
   [InlineData("no")]        // the no button
   [InlineData("back")]      // Escape
   [InlineData("countdown")] // its ten seconds run out
   public void AContinueIsPaidToGoOnFromTheSameDistanceElseTheRoundIsOver(string end)
   {
      Game game = Round();
      Skater skater = game.getSkater().GetComponent<Skater>();
      Until(() => Shown("GuiContinue") != null);
      float z = skater.transform.position.z;
      int cost = game.getCoinsToContinue(), total = game.getTotalScore();
      Frames(1);
      GuiContinue gui = Object.FindObjectOfType<GuiContinue>();
      Assert.Equal(new[] { cost + "", total + "" }, new[] { Text(gui, "text_coins"), Text(gui, "textCoinsTotal") });
      Assert.False(Button<GuiContinue>("btn_yes").activeSelf || Button<GuiContinue>("btn_no").activeSelf);
      Frames(1); // the lose ad closes
      Assert.True(Button<GuiContinue>("btn_yes").activeSelf && Button<GuiContinue>("btn_no").activeSelf);
      Frames(30);
      Assert.Equal("9", Text(Object.FindObjectOfType<CountDownContinue>(), "_text"));

      // Yes: after 1.5 s the round goes on from where it stopped, the cost taken off the coins
      Tap(Button<GuiContinue>("btn_yes"));
      Frames(40);
      Assert.Null(HudShown());
      Assert.InRange(Until(() => HudShown() != null), 1, 8);
      Assert.Equal(z, skater.transform.position.z);
      Assert.Equal(total - cost, game.getTotalScore());
      Frames(2);
      Assert.True(skater.transform.position.z > z);

      // The next hit offers a continue again; no, back or the countdown's end give game over
      Until(() => Shown("GuiContinue") != null);
      Frames(2);
      if (end == "no") Tap(Button<GuiContinue>("btn_no"));
      if (end == "back") Host.Key(KeyCode.Escape);
      int waited = Until(() => Shown("GuiGameOver") != null);
      Assert.InRange(waited, end == "countdown" ? 290 : 0, end == "countdown" ? 330 : 1);
      Frames(1);
      Assert.Null(Shown("GuiContinue"));
      Assert.Equal(game.getScore() - cost, (int)Store.Instance.Coins);
      NoErrors();
   }

   [Fact]
   public void GameOverSavesAndShowsTheRoundAndOffersSoundLeaderboardOptionsRetryAndMenu()
   {
      bool menu = false;
      Host.Level("SceneMainMenu", () => menu = true);
      Game game = Round(continueFactor: 2f); // a continue would cost more than the player has
      Skater skater = game.getSkater().GetComponent<Skater>();
      string plugin = Plugin(() => Until(() => Shown("GuiGameOver") != null));
      Frames(1);
      int score = game.getScore();
      Assert.Contains("SubmitScore(YOUR_LEADERBOARD_ID, " + score + ")", plugin);
      Assert.Equal(score, (int)Store.Instance.Coins);
      Assert.Equal(score, Configuration.Instance.getBestScore());
      GuiGameOver gui = Object.FindObjectOfType<GuiGameOver>();
      Assert.Equal(new[] { game.getCoinsCount(), (int)skater.transform.position.z, score, score }.Select(n => n.ToString("n0")),
         new[] { "text_coins", "text_distance", "text_score", "text_bestscore" }.Select(f => Text(gui, f)));

      Tap(Button<GuiGameOver>("btn_sound"));
      Assert.False(Configuration.Instance.getSound());
      Assert.True(Button<GuiGameOver>("noSound").activeSelf);
      Assert.Equal(0f, GameObject.Find("MusicManager").GetComponent<AudioSource>().volume);
      Assert.Equal(0f, ((AudioSource)Get(game.getSoundManager(), "_skaterSource")).volume);
      Assert.Contains("ShowLeaderboard(YOUR_LEADERBOARD_ID)", Plugin(() => Tap(Button<GuiGameOver>("btn_leaderboard"))));

      // Options (with no menu button here) and back to game over
      Tap(Button<GuiGameOver>("btn_config"));
      Frames(1);
      Assert.Null(Shown("GuiGameOver"));
      Assert.False(Button<GuiOptions>("btn_menu").activeSelf);
      Tap(Button<GuiOptions>("btn_back"));
      Assert.NotNull(Shown("GuiGameOver"));

      // Retry: after 1.5 s a new round from the start; then game over again and the menu
      Tap(Button<GuiGameOver>("btn_retry"));
      Frames(40);
      Assert.NotNull(Shown("GuiGameOver"));
      Frames(6);
      Assert.Null(Shown("GuiGameOver"));
      Assert.NotNull(HudShown());
      Assert.Equal(0, game.getCoinsCount());
      Assert.True(skater.transform.position.z < 1f);
      Until(() => Shown("GuiGameOver") != null);
      Tap(Button<GuiGameOver>("btn_menu"));
      Assert.True(menu);
      NoErrors();
   }

   [Fact]
   public void PauseStopsTimeSetsInputAndSoundThenGoesBackOrLeavesWithTheRoundSaved()
   {
      bool menu = false;
      Host.Level("SceneMainMenu", () => menu = true);
      Configuration.Instance.setInputMode(eInputMode.buttons);
      Game game = Round();
      Skater skater = game.getSkater().GetComponent<Skater>();
      Frames(30);
      Tap(Button<GuiHud>("btn_pause"));
      float z = skater.transform.position.z;
      Frames(10);
      Assert.Equal(0f, Time.timeScale);
      Assert.Equal(z, skater.transform.position.z);
      Assert.Null(HudShown());

      Tap(Button<GuiOptions>("btn_inputGestures"));
      Assert.Equal(eInputMode.gestures, Configuration.Instance.getInputMode());
      Assert.True(Button<GuiOptions>("ok_gestures").activeSelf && !Button<GuiOptions>("ok_buttons").activeSelf);
      Tap(Button<GuiOptions>("btn_sound"));
      Assert.False(Configuration.Instance.getSound());
      Assert.True(Button<GuiOptions>("noSound").activeSelf);
      Assert.Equal(0f, GameObject.Find("MusicManager").GetComponent<AudioSource>().volume);
      Assert.Equal(0f, ((AudioSource)Get(game.getSoundManager(), "_skaterSource")).volume);

      // Back to the round, now steered by gestures: tilt turns, a swipe up jumps, one down crouches
      Tap(Button<GuiOptions>("btn_back"));
      Assert.Equal(1f, Time.timeScale);
      Frames(2);
      Assert.True(skater.transform.position.z > z);
      Assert.False(Button<GuiHud>("_directionButtons").activeSelf);
      Host.Acceleration(new Vector3(-0.5f, 0f, 0f));
      Frames(3);
      Host.Acceleration(Vector3.zero);
      Assert.True(((WheelCollider)Get(skater, "_trackF")).steerAngle < 0f);
      Swipe(60f);
      Assert.True((bool)Get(skater, "_jump"));
      Frames(20);
      Swipe(-60f);
      Assert.True((bool)Get(skater, "_crouch"));

      // Escape pauses too; the menu button saves the round and leaves once the lose ad closes
      Host.Key(KeyCode.Escape);
      Frames(1);
      Assert.Equal(0f, Time.timeScale);
      int score = game.getScore();
      Tap(Button<GuiOptions>("btn_menu"));
      Assert.False(menu);
      Frames(1);
      Assert.True(menu);
      Assert.Equal(1f, Time.timeScale);
      Assert.Equal(score, (int)Store.Instance.Coins);
      Assert.Equal(score, Configuration.Instance.getBestScore());
      NoErrors();
   }

   [Fact]
   public void ARetryGivesTheMagnetTheSameTimeAsTheFirstRound()
   {
      Game game = Round(continueFactor: 2f, before: store => store.FindPowerUpUpgradeTicket("iman").Quantity = 1f);
      Until(game.getIman);
      float first = game.getImanTimer();
      Assert.Equal(7f - Dt, first, 4); // 5 s, 2 s more for the upgrade's level, less a frame
      Until(() => Shown("GuiGameOver") != null);
      Tap(Button<GuiGameOver>("btn_retry"));
      Until(() => Shown("GuiGameOver") == null);
      Until(game.getIman);
      Assert.Equal(first, game.getImanTimer());
      NoErrors();
   }

   [Fact]
   public void ScoreIsCoinsAndWholeDistanceAndAContinueIsOfferedWhenCoinsCoverItsRoundedDownCost()
   {
      Game game = Round(continueFactor: 1.6f, before: store => store.GiveCoins(90f));
      Skater skater = game.getSkater().GetComponent<Skater>();
      for (int i = 0; i < 30; i++) game.addCoin();
      skater.reset(121.9f); // stopped there
      Assert.Equal(151, game.getScore());           // 30 coins and 121 whole metres
      Assert.Equal(241, game.getTotalScore());      // and the store's 90
      Assert.Equal(241, game.getCoinsToContinue()); // 151 * 1.6 = 241.6
      skater.setCollision(false);
      Until(() => Shown("GuiContinue") != null);   // 90 + 151 just covers 241
      Frames(2);
      Tap(Button<GuiContinue>("btn_yes"));
      Until(() => Shown("GuiContinue") == null);
      Assert.Equal(0, game.getTotalScore());        // 241 paid
      skater.setCollision(false);
      Assert.InRange(Until(() => Shown("GuiGameOver") != null), 25, 35); // 90 + 151 - 241 falls short
      NoErrors();
   }

   [Fact]
   public void SpeedGrowsWithDistanceToItsCapSteeringNarrowsWithSpeedAndAHitDropsInput()
   {
      Configuration.Instance.setInputMode(eInputMode.buttons);
      Game game = Round(clearLane: true);
      Skater skater = game.getSkater().GetComponent<Skater>();
      WheelCollider wheel = (WheelCollider)Get(skater, "_trackF");
      Assert.Equal(new[] { 20f, 25f, 40f }, new[] { 0f, 500f, 5000f }.Select(skater.calcVelocity));
      Hold("btn_right", 30);
      Assert.InRange(wheel.steerAngle, 19.5f, 20f); // about 20 degrees near the lowest speed
      Assert.Equal(skater.calcVelocity(skater.transform.position.z), skater.rigidbody.velocity.z);
      skater.reset(3000f);
      Hold("btn_right", 3);
      Assert.Equal(10f, wheel.steerAngle, 3);       // 20 / (1 + (40 - 20) * 0.05) at the top speed
      skater.setCollision(false);
      skater.setAxis(new sAxis { x = 1f, y = 1f });
      Assert.Equal(0f, ((sAxis)Get(skater, "_axis")).y);
      Frames(1);
      Assert.False((bool)Get(skater, "_jump"));
      Assert.Equal(0f, skater.rigidbody.velocity.z);
      NoErrors();
   }
}
