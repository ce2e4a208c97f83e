/*
 * Each test defines its prop kinds and their HP before loading the round. It hits them through
 * TakeDamage and follows their states as engine time runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// Props take their HP from their tables (none: unbreakable), show the look of their HP band, react to hits and drop
// items when broken.
public class PropTests : EngineTest
{
	[Fact]
	public void PropsChangeLookWithHPAndDropWhenBroken()
	{
		GoldDrops();
		// The box shows the first look while HP is between 51% and 100%, and the second at 0% to
		// 50%. The hit of 60 takes 100 to 40, which switches the renderers.
		Prop<PropBox>(20, 100f, p => p.hpStates = new[] { new Prop.HPStates { rateGreaterThan = 51f, rateLessThan = 100f }, new Prop.HPStates { rateGreaterThan = 0f, rateLessThan = 50f } });
		Prop<PropGarbageCan>(21, 100f);
		Round(new[] { "20@-3,5", "21@3,5" });
		var box = Get<PropBox>();
		var can = Get<PropGarbageCan>();
		Assert.True(box.hpStates[0]._renderer.enabled);
		Assert.False(box.hpStates[1]._renderer.enabled);

		Hit(box, 60f);
		Assert.Equal(40f, PlayFixture.HP(box));
		Assert.False(box.hpStates[0]._renderer.enabled);
		Assert.True(box.hpStates[1]._renderer.enabled);
		Assert.Equal(PropBox.STATE.TAKE_DAMAGE, (PropBox.STATE)box.CurrentState);
		Hit(can, 10f);
		// The can's first hit puts it in TAKE_DAMAGE_FIRST. After one second of run time it is
		// back in IDLE with its idle clip enabled.
		Assert.Equal(PropGarbageCan.STATE.TAKE_DAMAGE_FIRST, (PropGarbageCan.STATE)can.CurrentState);
		EngineHost.Run(1f);
		Assert.Equal(PropGarbageCan.STATE.IDLE, (PropGarbageCan.STATE)can.CurrentState);
		Assert.True(can.defaultAnimation[can.aniClips.idle.name].enabled);

		Hit(box, 60f);
		Assert.Equal(PropBox.STATE.DIE, (PropBox.STATE)box.CurrentState);
		// The second hit of 60 takes the box's 40 HP below zero. The box dies, and a gold drop
		// appears at its x of -3.
		Assert.Contains(All<DropItem>(), d => d.gameObject.activeSelf && d.transform.position.x == -3f);
		EngineHost.Run(2f);
		Assert.False(box.gameObject.activeSelf);
		// Two pathfinding graph updates centred on the box's x are expected.
		Assert.Equal(2, AstarPath.active.graphUpdates.Count(b => b.center.x == -3f));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AGarbageCanWithNoTableHPStandsAHit()
	{
		Prop<PropGarbageCan>(21, 0f);
		Round(new[] { "21@3,5" });
		var can = Get<PropGarbageCan>();
		// With table HP 0 the can still reacts to the hit, and two seconds later it is still
		// active.
		Hit(can, 10f);
		Assert.Equal(PropGarbageCan.STATE.TAKE_DAMAGE_FIRST, (PropGarbageCan.STATE)can.CurrentState);
		EngineHost.Run(2f);
		Assert.True(can.gameObject.activeSelf);
	}
}
