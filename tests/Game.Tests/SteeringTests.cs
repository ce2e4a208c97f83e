/*
 * Checks paddle steering by feeding touches through PlayFixture in a one-stage round. A drag moves
 * the Car sideways and the field stops it, while lifting or a canceled touch sets the held balls
 * moving.
 */
using UnityEngine;
using Xunit;

public class SteeringTests : EngineTest
{
	[Fact]
	public void ADragMovesThePaddleWithinTheFieldAndLiftingReleasesTheBall()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@-4,-11"));
		Car car = PlayFixture.Car;

		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Moved, 1f, -10f);
		Assert.Equal(1.5f, car.transform.position.x, 2);
		PlayFixture.Touch(TouchPhase.Moved, 7f, -10f);
		Assert.Equal(5.5f, car.transform.position.x, 2);
		PlayFixture.Touch(TouchPhase.Moved, -7f, -10f);
		// A drag to x -7 does not carry the paddle that far: it stops at the first block's right
		// bound plus 1.4.
		Assert.Equal(PlayFixture.Blocks[0].GetComponent<Collider>().bounds.max.x + 1.4f, car.transform.position.x, 2);
		foreach (Ball ball in PlayFixture.Balls)
			Assert.Equal(Ball.STATE.STICKY_HOLD, (Ball.STATE)ball.CurrentState);

		// The balls were in STICKY_HOLD through the whole drag; only the end of the touch releases
		// them.
		PlayFixture.Touch(TouchPhase.Ended, 7f, -10f);
		foreach (Ball ball in PlayFixture.Balls)
			Assert.Equal(Ball.STATE.MOVE, (Ball.STATE)ball.CurrentState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATouchTheSystemCancelsEndsLikeALift()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1));
		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Canceled, 0f, -10f);
		foreach (Ball ball in PlayFixture.Balls)
			Assert.Equal(Ball.STATE.MOVE, (Ball.STATE)ball.CurrentState);
		Assert.Empty(EngineHost.Exceptions);
	}
}
