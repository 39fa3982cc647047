// The tutorial level: its staged prompts, spawns, pickups, free play and skip.
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : Screens
{
   private GuiHudTutorial _hud;

   /// <summary>The tutorial's prefabs and its level (main camera, sound, the tutorial, the street spawner), loaded.</summary>
   private void StartTutorial()
   {
      GameObject hud = Gui<GuiHudTutorial>("GuiHudTutorial", h =>
      {
         foreach (string f in new[] { "_indicadorDrag", "_indicadorIcons", "_indicadorTilt" }) ((GameObject)Get(h, f)).AddComponent<Animation>();
         ((GameObject)Get(h, "_indicadorDrag")).AddComponent<IndicadorTutorial>();
         ((GameObject)Get(h, "_indicadorTilt")).AddComponent<IndicadorTutorialRotation>();
         GameObject respawn = Child(h.gameObject, "respawn");
         respawn.AddComponent<MeshRenderer>();
         respawn.SetActive(false);
         Host.SetField(h, "_bgRespawn", respawn.AddComponent<CountDownNumber>());
      });
      Boot(p =>
      {
         Host.SetField(p, "SkaterTutorial", Rider());
         GameObject street = Host.Prefab("Street");
         Child(street, "Limit").transform.localPosition = new Vector3(0f, 0f, 50f);
         Host.SetField(p, "Street", new[] { street });
         Host.SetField(p, "Coin", Thing<CoinController>("Coin"));
         Host.SetField(p, "Iman", Thing<PowerUpController>("Iman"));
         Host.SetField(p, "Multiplicador", Thing<PowerUpController>("Multiplicador"));
         // Not solid: the stand-in has no animation to lift the rider over or under them
         Host.SetField(p, "ObstacleToJump", Host.Prefab("ObstacleToJump"));
         Host.SetField(p, "ObstacleToDuck", Host.Prefab("ObstacleToDuck"));
         Host.SetField(p, "ObstaclesTutorial", new[] { Thing<MeshRenderer>("Obstacle") });
      }, hud);
      Level("SceneTutorial", () =>
      {
         Scene("Main Camera", go => Host.SetField(go.AddComponent<CameraController>(), "_camaras", Enumerable.Range(0, 4).Select(i => new cCamara { Altura = 3f, DesplazamientoZ = 6f }).ToArray()));
         Sounds();
         Scene("Tutorial", go => go.AddComponent<Tutorial>().StreetWidth = 6f);
         Scene("StreetSpawner", go => go.AddComponent<StreetSpawnerTutorial>());
      });
      Go("SceneTutorial");
      _hud = Object.FindObjectOfType<GuiHudTutorial>();
   }

   /// <summary>The tutorial rider: body, wheels, and its trigger collider on layer 8's mask.</summary>
   private static GameObject Rider()
   {
      GameObject r = Host.Prefab("SkaterTutorial");
      r.AddComponent<Rigidbody>();
      SkaterTutorial s = r.AddComponent<SkaterTutorial>();
      Host.SetField(r.AddComponent<AnimationEventsTutorial>(), "_skater", s);
      WheelCollider wheel = Child(r, "Wheel").AddComponent<WheelCollider>();
      GameObject col = Child(r, "Collider");
      col.transform.localPosition = new Vector3(0f, 0.5f, 0f);
      col.tag = "Skater";
      BoxCollider box = col.AddComponent<BoxCollider>();
      box.isTrigger = true;
      box.size = new Vector3(1f, 2.5f, 1f);
      Host.SetField(col.AddComponent<SkaterColliderTutorial>(), "_layer", (LayerMask)(1 << 8));
      foreach (var f in new (string, object)[] { ("_animation", r.AddComponent<Animator>()), ("_trackF", wheel), ("_trackR", wheel),
         ("_collider", col.transform), ("_accelerationX", 40f), ("_minVeloxityZ", 10f), ("_maxVeloxityZ", 20f), ("_maxWheelAngle", 20f) })
      {
         Host.SetField(s, f.Item1, f.Item2);
      }
      return r;
   }

   /// <summary>A pickup or obstacle prefab: a trigger box on layer 8 tagged with its name.</summary>
   private static GameObject Thing<T>(string name) where T : Component
   {
      GameObject go = Host.Prefab(name);
      go.tag = name;
      go.layer = 8;
      go.AddComponent<BoxCollider>().isTrigger = true;
      go.AddComponent<T>();
      return go;
   }

   private string Text { get { return ((TextMesh)Get(_hud, "_text")).text; } }

   private string Coins { get { return ((TextMesh)Get(_hud, "_textCoins")).text; } }

   private static float Z { get { return GameObject.Find("Skater").transform.position.z; } }

   /// <summary>Runs frames until the prompt reads so.</summary>
   private void Prompt(string starts)
   {
      for (int i = 0; i < 900 && !Text.StartsWith(starts); i++) Frames(1);
      Assert.StartsWith(starts, Text);
   }

   /// <summary>A prompt that waits: time nearly stops and the text stays, whatever else is done.</summary>
   private void Waits(string prompt)
   {
      Prompt(prompt);
      Frames(60);
      Assert.StartsWith(prompt, Text);
      Assert.True(Time.timeScale < 0.001f);
   }

   /// <summary>A finger that goes down and moves by dy pixels.</summary>
   private static void Drag(float dy)
   {
      Host.Touch(new Vector2(400f, 240f), TouchPhase.Began);
      Frames(1);
      Host.Touch(new Vector2(400f, 240f + dy), TouchPhase.Moved);
      Frames(2);
   }

   [Fact]
   public void PromptsWaitForThePlayersTiltDragsAndTapsThenFreePlayRespawnsAndItEndsInTheMainMenu()
   {
      StartTutorial();
      Prompt("Welcome to tutorial!");

      Waits("Tilt your device");
      Assert.Single(Object.FindObjectsOfType<Transform>().Where(t => t.name == "ObstacleToJump(Clone)"));
      Drag(80f);
      Assert.StartsWith("Tilt your device", Text);
      Host.Acceleration(new Vector3(0.5f, 0f, 0f));
      Frames(2);
      Host.Acceleration(Vector3.zero);
      Assert.Equal("", Text);
      Assert.Equal(1f, Time.timeScale);

      Waits("Drag up to jump.");
      Drag(-80f);
      Assert.StartsWith("Drag up", Text);
      Drag(80f);
      Assert.Equal("", Text);

      Waits("Drag down to duck.");
      Drag(-80f);
      Assert.Equal(10, GameObject.FindGameObjectsWithTag("Coin").Length);
      Frames(180);
      Assert.Equal("10", Coins);

      // The magnet draws the side rows in; the multiplier shows 2
      Waits("\n\nIn the pause menu");
      Assert.Equal("30", Coins);
      Assert.Equal("2", ((TextMesh)Get(_hud, "_textMultiplicador")).text);
      Drag(0f);
      Assert.Equal(1f, Time.timeScale);
      Assert.True(((GameObject)Get(_hud, "_directionButtons")).activeSelf);

      Waits("Tap this button");
      Tap((GameObject)Get(_hud, "btn_camara"));
      Frames(1);
      Assert.Equal(0, Configuration.Instance.getCamara());
      Assert.Equal("", Text);

      // Free play: a hit stops the rider, who starts again a second later where he fell
      Prompt("You know the basics");
      Assert.Equal(4, GameObject.Find("Objects").transform.Cast<Transform>().Count());
      float stopped = 0f;
      for (int i = 0; i < 600 && stopped == 0f; i++)
      {
         float z = Z;
         Frames(1);
         if (Z == z) stopped = z;
      }
      Assert.NotEqual(0f, stopped);
      Frames(15);
      Assert.Equal(stopped, Z);
      Frames(30);
      Assert.Equal(3, GameObject.Find("Objects").transform.Cast<Transform>().Count());
      Assert.True(Z > stopped);
      Assert.True(((CountDownNumber)Get(_hud, "_bgRespawn")).gameObject.activeSelf);

      Assert.Contains(GameObject.Find("Streets").transform.Cast<Transform>(), t => t.position.z > Z);

      Prompt("Tutorial completed!");
      Frames(160);
      Assert.Equal("SceneMainMenu", Loaded.Last());
      Assert.NotNull(Object.FindObjectOfType<GuiMainMenu>());
      NoErrors();
   }

   [Fact]
   public void SkipWhileAPromptHoldsTimeGoesToTheMainMenuWithTimeRunning()
   {
      StartTutorial();
      Waits("Tilt your device");
      Tap((GameObject)Get(_hud, "btn_skip"));
      Frames(2);
      Assert.Equal("SceneMainMenu", Loaded.Last());
      Assert.Equal(1f, Time.timeScale);
      Assert.NotNull(Object.FindObjectOfType<GuiMainMenu>());
      NoErrors();
   }
}
