/*
 * Builds two enemy kinds, a summoner row that lists waves 1 and 2, and a round with one summoner,
 * then steps time so each wave can be checked in turn. Game over is followed by one Step so
 * ContinueData is written before it is read back.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// SummonerInfinity runs the waves of its tables across the top row, and keeps the wave in ContinueData when the game ends: a
// revived run goes on from that wave.
public class SummonerTests : EngineTest
{
	[Fact]
	public void TheSummonerRunsItsWavesAndARevivedRunGoesOnFromItsWave()
	{
		Enemy<EnemyBox>(10, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.ProbabilityMoving = 0; e.spawnSize = 1; });
		Enemy<EnemyMohican>(11, 30f, e => { e.moveSpeed = 0f; e.spawnSize = 2; });
		Kind<SummonerInfinity>(50, global::Block.TYPE.NONE, "Untagged");
		Row(new TableSummoner.Data { id = 50, waveIDs = new[] { 1, 2 } });
		Row(new TableSummonerWave.Data { id = 1, preDelayTime = 0.2f, spawnProbability = 100, blockIDs = new[] { 10 }, postDelayTime = 0.2f, loopCount = 1 });
		Row(new TableSummonerWave.Data { id = 2, preDelayTime = 0.2f, spawnProbability = 100, blockIDs = new[] { 11 }, postDelayTime = 5f, loopCount = 1 });
		Round(new[] { "50@0,14" });

		EngineHost.Run(0.3f);
		// Fourteen boxes of spawnSize 1 and seven Mohicans of spawnSize 2 both cover 14 units of
		// the row.
		Assert.Equal(14, All<EnemyBox>().Length);
		Assert.All(All<EnemyBox>(), b => Assert.Equal(13.5f, b.transform.position.z));
		EngineHost.Run(0.5f);
		Assert.Equal(7, All<EnemyMohican>().Length);
		Assert.Contains(All<EnemyMohican>(), m => m.transform.position.x == -6f);

		PlayFixture.Manager.GameOver();
		EngineHost.Step();
		ContinueData.Wave wave = GlobalData.continueData.GetWaveData();
		Assert.Equal(1, wave.idx);
		Assert.Equal(2, wave.count);

		PlayFixture.Manager.ContinueStage();
		// The run only counts as revived once Play appears twice in LoadedScenes and the new
		// manager has reached PLAY.
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count(s => s == "Play") == 2 && PlayFixture.Manager?.CurrentState != null && PlayFixture.State == PlayManager.STATE.PLAY, 600));
		EngineHost.Run(0.3f);
		// No boxes come back, so the revived run starts at wave index 1 instead of replaying wave
		// 1.
		Assert.Empty(All<EnemyBox>());
		Assert.Equal(7, All<EnemyMohican>().Length);
	}
}
