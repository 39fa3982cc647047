/*
 * Runs the loading scene with the resources it loads registered on the host, and samples the
 * progress text every frame. The text must climb through at least ten distinct values to "100 %".
 * Afterwards the loaded lists end up under Main, the loading text is destroyed, the main menu
 * appears in the next level, and the BxAds instance exists.
 */
using System.Collections.Generic;
using BxLib.BxAds;
using UnityEngine;
using Xunit;

public class LoadingTests : World
{
   [Fact]
   public void TheLoadingScreenLoadsItsResourcesShowsTheLoadAdThenTheMainMenu()
   {
      MakeServices();
      // Each name is registered as a resource whose prefab carries that same name.
      foreach (string name in new[] { "LoadGuis", "LoadStreets", "LoadObjects", "LoadSkaters" }) Host.Resource(name, Host.Prefab(name));
      GameObject prefabs = Host.Prefab("PrefabsList");
      Host.SetField(prefabs.AddComponent<PrefabsList>(), "Gui", new[] { Gui<GuiMainMenu>("GuiMainMenu") });
      Host.Resource("PrefabsList", prefabs);
      GameObject music = Host.Prefab("MusicManager");
      music.AddComponent<AudioSource>();
      Host.SetField(music.AddComponent<MusicManager>(), "MenuMusic", new AudioClip());
      Host.Resource("MusicManager", music);
      Host.Level("SceneMainMenu", () => { GuiCamera(); new GameObject("Loader").AddComponent<MainMenuLoader>(); });
      TextMesh progress = null;
      Scene("Loading", go =>
      {
         ResourcesLoader loader = go.AddComponent<ResourcesLoader>();
         progress = go.AddComponent<TextMesh>();
         Host.SetField(loader, "text", progress);
         Host.SetField(loader, "_progressBar", new Material());
      });
      List<string> shown = new List<string>();

      for (int frame = 0; frame < 12; frame++)
      {
         Host.Frame(Dt);
         // progress is tested as a Unity object, so once the loader's object is destroyed, no
         // further texts are read.
         if (progress && !shown.Contains(progress.text)) shown.Add(progress.text);
      }
      Frames(2);

      Assert.Equal("100 %", shown[shown.Count - 1]);
      Assert.True(shown.Count >= 10);
      Assert.Equal("Main", GameObject.Find("PrefabsList").transform.parent.name);
      Assert.Equal("Main", GameObject.Find("MusicManager").transform.parent.name);
      Assert.False(progress);
      Assert.NotNull(Object.FindObjectOfType<GuiMainMenu>());
      Assert.NotNull(BxAds.GetInstance());
      NoErrors();
   }
}
