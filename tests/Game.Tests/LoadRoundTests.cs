/*
 * One test loads a stage straight into Play and checks the scenes, the state order, block
 * positions, held balls, the paddle, the top menu and the score state. The other starts from the
 * lobby with a new player and waits for play to begin.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadRoundTests : EngineTest
{
	[Fact]
	public void TheStageLoadsAndTheRoundStarts()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,5", "1@2,6"));

		Assert.Equal(new[] { "Play", PlayFixture.Map }, EngineHost.LoadedScenes);
		Assert.Equal(new[] { PlayManager.STATE.INITALIZE_DATA, PlayManager.STATE.READY, PlayManager.STATE.PLAY }, PlayFixture.States);
		// Stage entries read id@x,z, so the two blocks sit at z 5 and z 6.
		Assert.Equal(new[] { 5f, 6f }, PlayFixture.Blocks.Select(b => b.transform.position.z).OrderBy(z => z));
		Assert.All(PlayFixture.Balls, b => Assert.Equal(Ball.STATE.STICKY_HOLD, (Ball.STATE)b.CurrentState));
		Assert.Equal(PlayFixture.Car, PlayFixture.Manager.GetPaddle());
		Assert.True(PlayFixture.UI.topMenu.gameObject.activeSelf);
		Assert.Equal(ScoreController.STATE.READY_CONTINUOUS_KILL, (ScoreController.STATE)PlayFixture.Score.CurrentState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ANewPlayersPlayButtonInTheLobbyReachesPlay()
	{
		PlayFixture.Scenes();
		var rows = new LobbyRows();
		rows.stages[0] = PlayFixture.Stage(GlobalDefines.START_INFINITY_STAGE_ID);
		rows.skills[0].name = "SkillShield";
		// Adds every table of the TableManager resource whose bundle name the lobby list lacks, so
		// the lobby's own rows are kept.
		rows.more.Add(list => list.AddRange(((GameObject)Resources.Load("Tables/TableManager")).GetComponent<TableManager>().listTable.Where(t => !list.Exists(l => l.assetBundleName == t.assetBundleName))));
		LobbyFixture.Load(rows);
		EngineHost.Prefab("Cars/Car1", () => PlayFixture.Body<Car>("Car1", "PADDLE", 3f, c => c.fxOnBuff.shield.name = "FxShield"));

		LobbyFixture.Lobby.OnClickPlayInfinityMode();

		// The null checks let the wait begin before any PlayManager exists.
		Assert.True(EngineHost.RunUntil(() => PlayFixture.Manager != null && PlayFixture.Manager.CurrentState != null && PlayFixture.State == PlayManager.STATE.PLAY, 600));
	}
}
