using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new player: the engine's state is cleared and the game's statics start over.
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		EngineHost.Quiet = true;
		EngineHost.Reset(typeof(UserDataManager).Assembly);
	}

	// Starts the player again on the same saved data, as a second launch of the app.
	protected static void Relaunch()
	{
		EngineHost.Reset(typeof(UserDataManager).Assembly, keepPlayerPrefs: true);
	}

	// No script may have thrown inside the engine's messages or coroutines (the engine would only log it).
	public virtual void Dispose()
	{
		Assert.Empty(EngineHost.Exceptions);
	}
}
