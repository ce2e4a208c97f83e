/*
 * Checks the boot path. With the fader asset, Program.Boot reaches the Lobby scene and sends one
 * funnel AppLaunch event, which a second boot after a relaunch does not send again. Without the
 * asset, it logs an error and stops after the first scene.
 */
using TapjoyUnity;
using UnityEngine;
using Xunit;

public class BootTests : EngineTest
{
	/// <summary>
	/// Counts the tracked events with category "Funnel" and name "AppLaunch"; any other event is
	/// ignored.
	/// </summary>
	private static int LaunchEvents()
	{
		return Tapjoy.TrackedEvents.FindAll(e => e.Category == "Funnel" && e.Name == "AppLaunch").Count;
	}

	[Fact]
	public void BootHandsOverToTheLobbyAndSendsTheFirstLaunchOnce()
	{
		Assert.True(Program.Boot(true));
		Assert.Equal("Lobby", EngineHost.LoadedScenes[EngineHost.LoadedScenes.Count - 1]);
		Assert.Equal(1, LaunchEvents());
		Assert.False(GlobalData.IsNoADs);
		Assert.NotNull(Fader.Instance);
		Assert.Empty(EngineHost.Exceptions);

		// The count was 1 before this and reads 0 after the second boot, so the relaunch starts a
		// fresh event record.
		Relaunch();
		Assert.True(Program.Boot(true));
		Assert.Equal(0, LaunchEvents());
	}

	[Fact]
	public void WithoutTheFaderAssetTheBootLogsAndStops()
	{
		Assert.False(Program.Boot(false));
		Assert.Contains(EngineHost.Log, l => l.type == LogType.Error && l.message == "Can't find asset: Fader");
		Assert.Equal(0, LaunchEvents());
		// Exactly one scene is loaded, so the boot stops before any hand-over to the lobby.
		Assert.Single(EngineHost.LoadedScenes);
	}
}
