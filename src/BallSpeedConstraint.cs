/*
 * Keeps a Rigidbody ball moving at a target speed on a flat plane. StartOperation gives the ball a
 * random velocity and starts the AdjustSpeed coroutine, which rescales the velocity each frame so
 * its magnitude matches _targetSpeed while collisions change its direction. StopAction freezes the
 * body and saves its velocity, so a later resume restores it; Stop and Move freeze and relaunch
 * without that saved velocity. SetSpeed, IncreaseSpeed and DecreaseSpeed only change the target,
 * and the coroutine applies it on later frames.
 */
using UnityEngine;
using System.Collections;

public class BallSpeedConstraint : MonoBehaviour
{
	private Rigidbody _rigidBody;

	private bool _stopAction = false;

	public float TargetSpeed
	{
		get
		{
			return _targetSpeed;
		}
		protected set
		{
			_targetSpeed = value;
		}
	}

	[Header("[Debug]")]
	[SerializeField]
	private bool _isStop = false;
	[SerializeField]
	private float _speed = 0;
	[SerializeField]
	private float _targetSpeed = 0;
	[SerializeField]
	private float _fixSpeed = 0;

	private Vector3 _backupVelocity = Vector3.zero;

	private void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
	}

	public void StartOperation()
	{
		_stopAction = false;

		SetRandomVelocity(PlayManager.Instance.ballNormalSpeed);

		StopAllCoroutines();

		StartCoroutine(AdjustSpeed());
	}

	public void StopAction(bool stopAction)
	{
		// Repeated calls with the same value return early, so a second stop does not overwrite the
		// saved velocity.
		if (_stopAction == stopAction)
			return;

		if (stopAction)
		{
			_backupVelocity = _rigidBody.velocity;
			SetConstraints(RigidbodyConstraints.FreezeAll);
		}
		else
		{
			SetConstraints(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY);
			_rigidBody.velocity = _backupVelocity;
		}
			
		_stopAction = stopAction;
	}

	public Vector3 GetVelocity()
	{
		return _rigidBody.velocity;
	}

	public void SetVelocity(Vector3 vel)
	{
		_rigidBody.velocity = vel;
	}

	public void SetRandomVelocity(float speed)
	{
		// The sideways component is random in -3..3 while the forward component equals speed, so
		// the starting magnitude can be slightly above speed until AdjustSpeed rescales it.
		float x = Random.Range(-3f, 3f);
		float z = speed;

		SetVelocity(new Vector3(x, 0f, z));
		SetSpeed(speed);
	}

	private void SetConstraints(RigidbodyConstraints constraints)
	{
		if (_rigidBody == null)
			_rigidBody = GetComponent<Rigidbody>();

		_rigidBody.constraints = constraints;
	}

	private void FixSpeed(float fixSpeed)
	{
		_fixSpeed = fixSpeed;
	}

	public void SetSpeed(float speed)
	{
		// A positive _fixSpeed overrides the requested value before clamping. Example:
		// SetSpeed(25) gives a target of 20, and SetSpeed(2) gives 4.
		if (_fixSpeed > 0f)
			speed = _fixSpeed;

		_targetSpeed = speed;

		// 최대/최소 제한
		if (_targetSpeed > 20f)
			_targetSpeed = 20f;
		else if (_targetSpeed < 4f)
			_targetSpeed = 4f;
	}

	public void IncreaseSpeed(float speed)
	{
		SetSpeed(_targetSpeed + speed);
	}

	public void DecreaseSpeed(float speed)
	{
		SetSpeed(_targetSpeed - speed);
	}

	public void Stop()
	{
		SetConstraints(RigidbodyConstraints.FreezeAll);

		_isStop = true;
	}

	public void Move()
	{
		SetConstraints(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY);
		SetRandomVelocity(PlayManager.Instance.ballNormalSpeed);

		_isStop = false;
	}

	IEnumerator AdjustSpeed()
	{
		while(true)
		{
			yield return null;

			if(_stopAction)
			{
				SetConstraints(RigidbodyConstraints.FreezeAll);
				continue;
			}

			_speed = Vector3.Distance(Vector3.zero, _rigidBody.velocity);

			if (Mathf.Approximately(_speed, _targetSpeed) == false)
			{
				// While stopped, the coroutine waits a second between checks instead of scaling
				// the frozen velocity.
				if (_isStop)
					yield return new WaitForSeconds(1f);
				else
					ConstrainVelocity();
			}
		}
	}

	private void ConstrainVelocity()
	{
		// Example: a velocity of (3,0,4) has speed 5, so a target of 10 gives factor 2 and a
		// velocity of (6,0,8). A zero speed keeps factor 1, which avoids dividing by zero and
		// leaves a fully stopped ball stopped.
		float value = 1f;

		if (_speed != 0)
			value = _targetSpeed / _speed;

		_rigidBody.velocity *= value;
	}
}
