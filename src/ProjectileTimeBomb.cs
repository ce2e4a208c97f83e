/*
 * A projectile that stays where it is launched and explodes once explosionDuration seconds have
 * passed. It can show a UI marker with a fill timer at its position while it waits. StartOperation
 * shows the marker and enters READY, which counts time while the object is updatable. EXPLOSION
 * plays the explosion effect, deals splash damage if the Destroy splash type is set, and forces
 * DIE. DIE calls FinishOperation, which hides the marker and forces STOP. The marker component is
 * kept in _targetFillAmount between the show call and the hide call.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProjectileTimeBomb : Projectile
{
    public enum STATE
    {
        NONE,
        STOP,
        READY,
        EXPLOSION,
        DIE,
    }

    [Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation explosion;
    }

    #region variable
    [Header("[Setting ProjectileTimeBomb]")]
    public float explosionDuration = 0.0f;

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState = null;

    /// <summary>
    /// The marker component fetched by the most recent show call; the hide call reuses it.
    /// </summary>
    private UIFillAmountTime _targetFillAmount = null;

    /// <summary>
    /// An empty name turns off both loading and displaying the marker.
    /// </summary>
    public string targetPosUIName = string.Empty;
    #endregion

    #region functions (protected)
    protected override void OnAwake()
    {
        base.OnAwake();

        // initial settings
        SetState(STATE.NONE, true);
    }

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());

        // The marker UI object is loaded only when a marker name is set.
        if (targetPosUIName != string.Empty)
        {
            yield return StartCoroutine(Singleton<PlayUIManager>.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", targetPosUIName));
		}
	}
	
	protected virtual IEnumerator LoadEffects()
	{
		// Loading is skipped when no explosion effect is named.
		if( fxOnState.explosion.name != string.Empty )
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.explosion.name));
		}
	}
	
	protected virtual IEnumerator LoadSounds()
	{
		yield break;
	}
	
	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		if( playState == PlayManager.STATE.CLEAR_STAGE ||
		    playState == PlayManager.STATE.GAME_OVER )
		{
			StopAllCoroutines();
			SetState(STATE.STOP, true);
		}
	}
    #endregion

	#region functions (public)
	public override void StartOperation(GlobalDefines.OBJECT_TYPE sender, Vector3 position, Quaternion rotation, GlobalDefines.ProjectileDelivery delivery)
    {
        base.StartOperation(sender, position, rotation, delivery);

        DisplayTargetPosition(true, explosionDuration);
        SetState(STATE.READY);
    }

    public override void FinishOperation()
    {
        DisplayTargetPosition(false);
        SetState(STATE.STOP, true);
        base.FinishOperation();
    }

    private IEnumerator READY_EnterState()
    {
        // The timer restarts every time READY is entered, so a restarted bomb waits the full delay
        // again.
        _updateStateTime = 0.0f;
        yield break;
    }

    private void READY_Update()
    {
        if (!IsUpdatable()) return;

		// 폭파
		_updateStateTime += Time.deltaTime;
		// The check uses >=, so the bomb explodes as soon as the timer reaches the delay. For
		// example, with explosionDuration 2.0 at 60 frames per second (about 0.0167 s per frame),
		// it explodes after about 120 frames.
		if(_updateStateTime >= explosionDuration)
		{
			SetState(STATE.EXPLOSION);
		}
    }

	private IEnumerator EXPLOSION_EnterState()
	{
		// explosion
        PlayFx(fxOnState.explosion);

		// Splash damage is applied only when the Destroy splash type is set; the effect plays in
		// either case.
		if( HasSplashType(SPLASH_TYPE.Destroy) )
		{
			SplashDamage();
		}

        // DIE is forced straight after the explosion, so EXPLOSION lasts for this one entry only.
        SetState(STATE.DIE, true);
		yield break;
	}

	private IEnumerator DIE_EnterState()
	{
		FinishOperation();
		yield break;
	}

    private void DisplayTargetPosition(bool display, float duration = 0.0f)
    {
        // With no marker name configured, both showing and hiding do nothing.
        if (targetPosUIName == string.Empty)
            return;

        if (display == true)
        {
            // An inactive marker instance is taken from the UI manager on each show call, then
            // placed at the bomb and given the countdown duration.
            GameObject targetPosUIObj = Singleton<PlayUIManager>.Instance.GetInactiveUI(targetPosUIName);
            _targetFillAmount = targetPosUIObj.GetComponent<UIFillAmountTime>();
            _targetFillAmount.GetTransform().position = _transform.position;
            _targetFillAmount.SetLimitTime(duration);
        }
        // The show and hide calls both end here; hiding acts on the component kept from the last
        // show call.
        _targetFillAmount.gameObject.SetActive(display);
    }
    #endregion
}
