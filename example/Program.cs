// The start: plays the engine's part for the first scene. It builds the Initialize scene (InitializeScene and the
// service objects) and the UI/Fader prefab, runs frames until the scene hands over, and prints what happened.
using System;
using Pritavel.ADxEvent;
using Pritavel.SocialUtility;
using Pritavel.TapjoyEvent;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		EngineHost.SetPlatform(RuntimePlatform.Android);
		EngineHost.Prefab("UI/Fader", () =>
		{
			var fader = new GameObject("Fader").AddComponent<Fader>();
			var image = new GameObject("FadeImage").AddComponent<Image>();
			image.transform.SetParent(fader.transform);
			fader.fadeImg = image;
			return fader.gameObject;
		});
		EngineHost.SetScene(GlobalDefines.SCENE.Initialize.ToString(), () =>
		{
			new GameObject("InitializeScene").AddComponent<InitializeScene>();
			new GameObject("TapjoyEvent").AddComponent<TapjoyEvent>();
			new GameObject("ADxEvent").AddComponent<ADxEvent>();
			new GameObject("MultiPlatformSocial").AddComponent<MultiPlatformSocial>();
		});

		EngineHost.LoadScene(GlobalDefines.SCENE.Initialize.ToString());
		bool handedOver = EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count > 1, 60 * 30);

		Console.WriteLine();
		Console.WriteLine("first-launch funnel event sent: " + Tapjoy.TrackedEvents.Exists(e => e.Name == "AppLaunch"));
		Console.WriteLine("no-ads bought: " + GlobalData.IsNoADs);
		Console.WriteLine("scene loaded: " + (handedOver ? EngineHost.LoadedScenes[EngineHost.LoadedScenes.Count - 1] : "none"));
	}
}
