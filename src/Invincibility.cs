using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed invincibility: counts down each frame, updates an optional gauge, and plays Get and Break
/// animator triggers.
/// </summary>
public class Invincibility : MonoBehaviour
{
	[Header("[Debug]")]
	[SerializeField]
	private float _maxInvincibilityTime;		// 무적 시간의 최대 값.
	[SerializeField]
	private float _invincibilityTime;			// 현재 무적 시간

	[Header("[Settings]")]
	public string sfxInvincibilityName;
	private Animator _animator;

	private UIHPGuage _guage;

	// Use this for initialization
	void Awake()
	{
		_animator = GetComponent<Animator>();

		_invincibilityTime = 0f;
	}

	public virtual IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(LoadSounds());
	}

	private IEnumerator LoadSounds()
	{
		// An empty name skips loading; the same check skips playback later.
		if(sfxInvincibilityName != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxInvincibilityName));
		}
	}

	void Update()
	{
		if(_invincibilityTime > 0f)
		{
			_invincibilityTime -= Time.deltaTime;

			if(_guage)
				_guage.SetGuage(_maxInvincibilityTime, _invincibilityTime, false);

			if(_invincibilityTime <= 0f)
			{
				_invincibilityTime = 0f;
				ReleaseInvincibility();
			}
		}
	}

	public bool IsInvincibility()
	{
		return _invincibilityTime > 0f;
	}


	/// <summary>
	/// The sound and Get trigger play only when starting from vulnerable, but every call resets
	/// both timers, so a shorter duration can shorten an active effect.
	/// </summary>
	public void SetInvincibility(float duration)
	{
		// 뒤집어서 무적상태일 때는 새롭게 적용이 되지 않는다.
		// 덮어 씌우기 무해질 때 까지는 무적을 갯신 시키지 않기
		if(!IsInvincibility())
		{
			// Without an animator the sound is skipped too, even when a name is set.
			if(_animator != null)
			{
				if(sfxInvincibilityName != string.Empty)
				{
					SoundManager.Instance.PlayOneShot(sfxInvincibilityName);
				}

				_animator.SetTrigger("Get");
			}
		}

		_maxInvincibilityTime = duration;
		_invincibilityTime = duration;
	}

	// 효과 해제
	private void ReleaseInvincibility()
	{
		if(_animator != null)
			_animator.SetTrigger("Break");

		_invincibilityTime = 0f;
	}

	// 무적 효과 진행 상황을 볼 수 있는 가아지를 셋
	public void SetGuageBar(UIHPGuage guage)
	{
		_guage = guage;
	}
}
