/*
 * Puts a stage-select trigger zone in the loaded lobby. It checks that only a collider tagged
 * LOBBY_PLAYER entering the zone loads the StageSelect scene.
 */
using UnityEngine;
using Xunit;

public class LobbyZoneTests : EngineTest
{
	[Fact]
	public void TheLobbyPlayerEnteringTheStageSelectZoneLoadsStageSelect()
	{
		LobbyFixture.Load();
		LobbyZone zone = null;
		Collider player = null, other = null;
		EngineHost.Build(() =>
		{
			zone = new GameObject("StageSelectZone").AddComponent<LobbyZone>();
			zone.type = LobbyZone.TYPE.STAGE_SELECT;
			zone.exitTr = new GameObject("Exit").transform;
			zone.gameObject.AddComponent<BoxCollider>();
			player = LobbyFixture.ShownPlayer.gameObject.AddComponent<CapsuleCollider>();
			player.tag = "LOBBY_PLAYER";
			other = new GameObject("Ball").AddComponent<SphereCollider>();
		});
		// Waits for the fade image to hide before any trigger is sent.
		EngineHost.RunUntil(() => !Fader.Instance.fadeImg.gameObject.activeSelf, 120);

		int loads = EngineHost.LoadedScenes.Count;
		// The untagged ball collider must not load any scene, even after two seconds have run.
		zone.SendMessage("OnTriggerEnter", other);
		EngineHost.Run(2f);
		Assert.Equal(loads, EngineHost.LoadedScenes.Count);

		zone.SendMessage("OnTriggerEnter", player);
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes[EngineHost.LoadedScenes.Count - 1] == "StageSelect", 120));
		Assert.Empty(EngineHost.Exceptions);
	}
}
