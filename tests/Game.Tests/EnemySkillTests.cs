using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// Guard, Hiphop, Nurse, Sumo and Wrestler walk down their lanes and turn to one of their two skills each skill cycle
// (the Wrestler's defense passes at once and shows as its shield effect).
public class EnemySkillTests : EngineTest
{
	[Fact]
	public void SkillEnemiesUseBothTheirSkillsAndTheGuardSummons()
	{
		Enemy<EnemyBox>(12, 30f, e => e.aniClips.idles = new AnimationClip[1]);
		Enemy<EnemyGuard>(10, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; e.trSpawnPositions = new Transform[1]; e.summonedBlockIDs = new[] { 12 }; e.minSpawnZPosition = -20f; e.maxSpawnZPosition = 20f; });
		Enemy<EnemyHiphop>(11, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; });
		Enemy<EnemyNurse>(13, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; });
		Enemy<EnemySumo>(14, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; e.flipFloorCountAtOnce = 0; });
		Enemy<EnemyWrestler>(15, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; });
		Round(new[] { "10@-6,10", "11@-3,10", "13@0,10", "14@3,10", "15@6,10" });
		Enemy[] enemies = All<Enemy>().Where(e => !(e is EnemyBox)).ToArray();
		var seen = enemies.ToDictionary(e => e, e => new HashSet<string>());

		for (int i = 0; i < 600; i++)
		{
			EngineHost.Step();
			foreach (Enemy e in enemies)
			{
				seen[e].Add(e.CurrentState.ToString());
				if (e is EnemyWrestler w && w.fxDefense.isPlaying)
					seen[e].Add("DEFENSE");
			}
		}

		Assert.Subset(seen[Get<EnemyGuard>()], new HashSet<string> { "SUMMON", "QUAKE" });
		Assert.Subset(seen[Get<EnemyHiphop>()], new HashSet<string> { "LAUNCH_SOUNDWAVE", "DISRESPECT" });
		Assert.Subset(seen[Get<EnemyNurse>()], new HashSet<string> { "CURE", "USE_DEFIBRILATOR" });
		Assert.Subset(seen[Get<EnemySumo>()], new HashSet<string> { "LAUNCH_SPIRITS", "FLIP_FLOOR" });
		Assert.Subset(seen[Get<EnemyWrestler>()], new HashSet<string> { "DEFENSE", "HIT_GROUND" });
		Assert.Contains(All<EnemyBox>(), b => b.gameObject.activeSelf);
		Assert.True(Get<EnemyGuard>().transform.position.z < 10f);
		Assert.Empty(EngineHost.Exceptions);
	}
}
