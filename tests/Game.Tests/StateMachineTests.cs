using UnityEngine;
using Xunit;

public class StateMachineTests : EngineTest
{
	private static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length, wrapMode = WrapMode.Loop };
	}

	[Fact]
	public void StateChangesRunEnterStateAndUpdateOfTheSubclass()
	{
		LobbyPlayer player = null;
		EngineHost.Build(() =>
		{
			var go = new GameObject("LobbyPlayer");
			var animation = go.AddComponent<Animation>();
			player = go.AddComponent<LobbyPlayer>();
			player.aniClips.idle = Clip("idle", 1f);
			player.aniClips.walk = Clip("walk", 1f);
			player.aniClips.skill = Clip("skill", 0.5f);
			foreach (AnimationClip clip in new[] { player.aniClips.idle, player.aniClips.walk, player.aniClips.skill })
				animation.AddClip(clip, clip.name);
		});
		Animation anim = player.GetComponent<Animation>();

		player.StartOperation();
		Assert.Equal(LobbyPlayer.STATE.IDLE, (LobbyPlayer.STATE)player.CurrentState);
		Assert.True(anim["idle"].enabled);

		player.BuyPlayer();
		Assert.True(anim["skill"].enabled);
		EngineHost.Run(0.3f);
		Assert.Equal(LobbyPlayer.STATE.BUY, (LobbyPlayer.STATE)player.CurrentState);
		EngineHost.Run(0.3f);
		Assert.Equal(LobbyPlayer.STATE.IDLE, (LobbyPlayer.STATE)player.CurrentState);
		Assert.True(anim["idle"].enabled);
		Assert.Empty(EngineHost.Exceptions);
	}
}
