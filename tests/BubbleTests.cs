/*
 * Tests the real-time physics behind the cross-promotion bubbles, and the bubbles themselves. Even
 * with Time.timeScale at 0, UnscaledPhysicsController moves UnscaledPhysicsObject bodies and sends
 * OnUnscaledCollisionEnter, Stay and Exit messages to their components, which Recorder logs. The
 * bubble tests build the CrossPromotion scene by hand: MakeBubbles gives a controller a camera,
 * scales, the bubble prefab, a pop-up and a background. The ad list comes from the
 * BXADS_CROSS_PROMOTION variable that MakeBxAds reads. A tap is a screen touch at a bubble's
 * position, each followed by a frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BxLib.BxAds.CrossPromotion;
using UnityEngine;
using Xunit;

public class BubbleTests : World
{
   /// <summary>Hears the unscaled collisions of its object.</summary>
   private class Recorder : MonoBehaviour
   {
      public readonly List<string> Heard = new List<string>();
      void OnUnscaledCollisionEnter(UnscaledCollision c) { Heard.Add("enter"); }
      /// <summary>
      /// Stay is recorded once per unbroken run of stay messages, so the log reads enter, stay,
      /// exit however many frames the contact lasts; this relies on enter having logged first,
      /// because reading the last item of an empty list throws.
      /// </summary>
      void OnUnscaledCollisionStay(UnscaledCollision c) { if (Heard[Heard.Count - 1] != "stay") Heard.Add("stay"); }
      void OnUnscaledCollisionExit() { Heard.Add("exit"); }
   }

   private static UnscaledPhysicsObject Body(string name, Vector3 position, Vector3 velocity)
   {
      GameObject go = new GameObject(name);
      go.transform.position = position;
      // The collider and Recorder are added before the body; the body is returned so tests can set
      // and read its velocity.
      go.AddComponent<BoxCollider>();
      go.AddComponent<Recorder>();
      UnscaledPhysicsObject body = go.AddComponent<UnscaledPhysicsObject>();
      body.velocity = velocity;
      return body;
   }

   private static UnscaledPhysicsController Physics(Bounds bounds)
   {
      UnscaledPhysicsController physics = new GameObject("Physics").AddComponent<UnscaledPhysicsController>();
      // Init runs before cameraBounds is set; the out-of-bounds test narrows these bounds to 4 by
      // 4 units around the origin.
      physics.Init();
      physics.cameraBounds = bounds;
      return physics;
   }

   [Fact]
   public void ObjectsMoveInRealTimeAndHearCollisionsEnterStayAndExit()
   {
      Physics(new Bounds(Vector3.zero, Vector3.one * 100f));
      UnscaledPhysicsObject left = Body("left", new Vector3(-2f, 0f, 0f), Vector3.right);
      UnscaledPhysicsObject right = Body("right", new Vector3(2f, 0f, 0f), Vector3.left);
      // Time scale 0 shows that movement uses real time: the left body starts at x = -2 and moves
      // at 1 unit per second, so reaching x = 0 after 60 frames means each frame advances 2/60 of
      // a second.
      Time.timeScale = 0f;

      Frames(60);
      Assert.Equal(0f, left.transform.position.x, 2);
      // Moving apart at 3 units per second ends the overlap within 30 frames, so each body logs
      // exit after its stay.
      left.velocity = Vector3.left * 3f;
      right.velocity = Vector3.right * 3f;
      Frames(30);

      foreach (UnscaledPhysicsObject body in new[] { left, right })
      {
         Assert.Equal(new[] { "enter", "stay", "exit" }, body.GetComponent<Recorder>().Heard);
      }
      NoErrors();
   }

   [Fact]
   public void AnOutOfBoundsBubbleIsPushedBackAndDisabledCollisionsAreSkipped()
   {
      Physics(new Bounds(Vector3.zero, new Vector3(4f, 4f, 1f)));
      UnscaledPhysicsObject inside = Body("inside", Vector3.zero, Vector3.zero);
      UnscaledPhysicsObject docked = Body("docked", Vector3.zero, Vector3.zero);
      // The docked body sits on the inside body at the origin; with its collisions disabled,
      // neither logs anything after a frame.
      docked.SetCollisionDisabled(true);
      UnscaledPhysicsObject outside = Body("outside", new Vector3(5f, 0f, 0f), Vector3.zero);
      // At x = 5 the body is outside bounds that reach only to x = 2, so after one frame its
      // BubbleController has a negative x velocity pointing back in.
      BubbleController bubble = outside.gameObject.AddComponent<BubbleController>();

      Host.Frame(Dt);

      Assert.True(bubble._velocity.x < 0f);
      Assert.Empty(inside.GetComponent<Recorder>().Heard);
      Assert.Empty(docked.GetComponent<Recorder>().Heard);
   }

   [Fact]
   public void CollisionsAreTheSameWhenTheyJoinTheSameObjects()
   {
      // Collisions compare equal by their two objects and the order of those objects: a different
      // point and normal still compare equal, swapped objects do not, and comparing with null
      // gives false.
      UnscaledPhysicsObject a = Body("a", Vector3.zero, Vector3.zero), b = Body("b", Vector3.zero, Vector3.zero);

      Assert.Equal(new UnscaledCollision(Vector3.zero, Vector3.up, a, b), new UnscaledCollision(Vector3.one, Vector3.left, a, b));
      Assert.NotEqual(new UnscaledCollision(Vector3.zero, Vector3.up, a, b), new UnscaledCollision(Vector3.zero, Vector3.up, b, a));
      Assert.False(new UnscaledCollision(Vector3.zero, Vector3.up, a, b).Equals(null));
   }

   /// <summary>
   /// The header bytes are fixed here, so every file this helper writes has the same content and
   /// only the name differs.
   /// </summary>
   private string Png(string name)
   {
      byte[] bytes = new byte[24];
      new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 56, 0, 0, 0, 56 }.CopyTo(bytes, 0);
      string path = Path.Combine(Data, name);
      File.WriteAllBytes(path, bytes);
      return "file://" + path;
   }

   private static GameObject BubblePrefab()
   {
      // The prefab is tagged Bubble and carries a collider, Animator, physics body, controller and
      // event handler, plus a child whose SpriteRenderer is placed in the controller's private
      // _adSpriteRenderer.
      GameObject bubble = Host.Prefab("Bubble");
      bubble.tag = "Bubble";
      bubble.AddComponent<BoxCollider>();
      bubble.AddComponent<Animator>();
      bubble.AddComponent<UnscaledPhysicsObject>();
      BubbleController controller = bubble.AddComponent<BubbleController>();
      bubble.AddComponent<AdBubbleEventHandler>();
      GameObject image = new GameObject("Image");
      image.transform.parent = bubble.transform;
      Host.SetField(controller, "_adSpriteRenderer", image.AddComponent<SpriteRenderer>());
      return bubble;
   }

   private static CrossPromotionController MakeBubbles(Camera camera)
   {
      CrossPromotionController controller = null;
      Scene("CrossPromotion", go =>
      {
         // The bounds check near the end of the docking test is centred on this root position, 10
         // units along the camera's forward axis.
         go.transform.position = camera.transform.position + Vector3.forward * 10f;
         controller = go.AddComponent<CrossPromotionController>();
         go.AddComponent<AdBubbleUIController>();
         go.AddComponent<UnscaledPhysicsController>();
         GameObject popUp = new GameObject("PopUp"), background = new GameObject("Background");
         popUp.transform.parent = go.transform;
         background.transform.parent = go.transform;
         background.AddComponent<SpriteRenderer>();
         background.AddComponent<BoxCollider>();
         background.AddComponent<BackgroundController>();
         Host.SetField(controller, "_guiCamera", camera);
         Host.SetField(controller, "bubbleInitialScale", 0.5f);
         Host.SetField(controller, "bubbleFinalScale", 1f);
         Host.SetField(controller, "bubblePrefab", BubblePrefab());
         Host.SetField(controller, "popUp", popUp.AddComponent<TextMesh>());
         Host.SetField(controller, "background", background);
      });
      return controller;
   }

   private static void Press(Vector3 at, TouchPhase phase)
   {
      // Host.Touch takes a screen point, so the world position is projected first; the frame after
      // it lets the touch be handled before the next phase arrives.
      Host.Touch(ScreenPoint(at), phase);
      Host.Frame(Dt);
   }

   [Fact]
   public void BubblesDockFloatBounceOpenTheirUrlAndAreDismissed()
   {
      Environment.SetEnvironmentVariable("BXADS_CROSS_PROMOTION", "http://one|" + Png("one.png") + ";http://two|" + Png("two.png"));
      MakeBxAds();
      CrossPromotionManager manager = CrossPromotionManager.GetInstance();
      CrossPromotionController controller = MakeBubbles(GuiCamera());
      Time.timeScale = 0f;
      // With time scale 0, 45 frames let the first ad load and its bubble come in and dock.
      Frames(45);

      BubbleController first = UnityEngine.Object.FindObjectOfType<BubbleController>();
      Assert.Equal("http://one", first.url);
      Assert.True(first.docked);
      Press(first.transform.position, TouchPhase.Began);
      Press(first.transform.position, TouchPhase.Ended);
      // After tapping and releasing the first bubble, 90 frames bring a second bubble with the
      // next ad that docks, while the background turns active and the manager enters bubble mode.
      Frames(90);

      BubbleController[] bubbles = UnityEngine.Object.FindObjectsOfType<BubbleController>();
      Assert.Equal(2, bubbles.Length);
      // The second element is taken as the newer bubble, and its url check confirms it.
      BubbleController second = bubbles[1];
      Assert.Equal("http://two", second.url);
      Assert.True(second.docked);
      Assert.False(first.docked);
      Assert.True(manager.isInBubbleMode);
      Assert.True(UnityEngine.Object.FindObjectOfType<BackgroundController>().isActive);
      Frames(300);
      // After 300 more frames the floating bubble is still inside an 18 by 11 box around the scene
      // root.
      Assert.True(new Bounds(controller.transform.position, new Vector3(18f, 11f, 10f)).Contains(first.transform.position));

      StringWriter console = new StringWriter();
      TextWriter old = Console.Out;
      Console.SetOut(console);
      try
      {
         // A tap on the floating bubble opens its url, which appears as an Application.OpenURL
         // line, and the bubble is destroyed; the second tap lands while it pops and must leave no
         // error behind.
         Press(first.transform.position, TouchPhase.Began);
         Press(first.transform.position, TouchPhase.Ended);
         Press(first.transform.position, TouchPhase.Began);   // tapped again while it pops
         Press(first.transform.position, TouchPhase.Ended);
         Frames(45);
      }
      finally
      {
         Console.SetOut(old);
      }
      Assert.Contains("Application.OpenURL(http://one)", console.ToString());
      // Assert.False on a Unity object checks whether it is destroyed; bubble mode ends once this
      // floating bubble is gone.
      Assert.False(first);
      Assert.False(manager.isInBubbleMode);

      Press(second.transform.position, TouchPhase.Began);
      Press(second.transform.position, TouchPhase.Ended);
      Frames(30);
      Assert.True(manager.isInBubbleMode);
      // ExitBubbleMode removes the floating second bubble within 60 frames and leaves bubble mode.
      manager.ExitBubbleMode();
      Frames(60);
      Assert.False(second);
      Assert.False(manager.isInBubbleMode);
      NoErrors();
   }

   [Fact]
   public void AFirstBubbleGoneBeforeItDocksLetsTheNextAdCome()
   {
      Environment.SetEnvironmentVariable("BXADS_CROSS_PROMOTION", "http://one|" + Png("one.png") + ";http://two|" + Png("two.png"));
      MakeBxAds();
      MakeBubbles(GuiCamera());
      Time.timeScale = 0f;
      while (UnityEngine.Object.FindObjectOfType<BubbleController>() == null) Host.Frame(Dt);

      BubbleController first = UnityEngine.Object.FindObjectOfType<BubbleController>();
      Press(first.transform.position, TouchPhase.Began);
      UnityEngine.Object.Destroy(first.gameObject);
      Frames(60);

      // Even though the first bubble was destroyed before docking, the second ad's bubble still
      // arrives.
      Assert.Equal("http://two", UnityEngine.Object.FindObjectOfType<BubbleController>().url);
      NoErrors();
   }
}
