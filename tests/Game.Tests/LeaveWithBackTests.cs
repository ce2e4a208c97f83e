/*
 * On Android, a first back press queues a toast, a second press after 3.1 seconds queues another,
 * and a press within a second of that quits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaveWithBackTests : EngineTest
{
	/// <summary>
	/// Returns the first runnable sent to runOnUiThread since this press, or null if there is none.
	/// </summary>
	static AndroidJavaRunnable PressBack()
	{
		int from = AndroidJavaObject.Calls.Count;
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		return AndroidJavaObject.Calls.Skip(from).Where(c => c.member == "runOnUiThread").Select(c => (AndroidJavaRunnable)c.args[0]).FirstOrDefault();
	}

	[Fact]
	public void TheFirstBackShowsAToastAndASecondWithinThreeSecondsQuits()
	{
		EngineHost.SetPlatform(RuntimePlatform.Android);
		LobbyFixture.Load();

		AndroidJavaRunnable toast = PressBack();
		Assert.NotNull(toast);
		toast();
		Assert.Contains(AndroidJavaObject.Calls, c => c.className == "java.lang.String" && c.member == "<init>" && (string)c.args[0] == LobbyFixture.Text(101));
		Assert.Contains(AndroidJavaObject.Calls, c => c.member == "makeText");
		Assert.Contains(AndroidJavaObject.Calls, c => c.member == "show");
		Assert.False(Application.QuitRequested);

		// Once the three second window has passed, the press counts as a first one again.
		EngineHost.Run(3.1f);
		Assert.NotNull(PressBack());
		Assert.False(Application.QuitRequested);

		EngineHost.Run(1f);
		Assert.Null(PressBack());
		Assert.True(Application.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}
}
