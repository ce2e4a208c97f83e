/*
 * Runs a MonoBehaviour as a state machine keyed by enum names. Setting CurrentState starts the
 * state's <state>_EnterState method as a coroutine. Update and each trigger or collision callback
 * call the current state's matching method if one exists. Methods are found by reflection, public
 * or not, from the subclass upward, and every result is cached per type and name for all
 * instances, misses included. Subclasses put their setup in OnAwake, which runs after Awake has
 * filled the component fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

//***********************************************************
// 상태 이름으로 찾은 메소드(<STATE>_EnterState, <STATE>_Update, <STATE>_OnTriggerEnter ...)를 실행하는 상태 머신
//***********************************************************
public class StateMachines : MonoBehaviour
{
	private const BindingFlags STATE_METHOD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	private static readonly Type[] COLLIDER_ARGS = { typeof(Collider) };
	private static readonly Type[] COLLISION_ARGS = { typeof(Collision) };
	private static readonly Dictionary<(Type, string), MethodInfo> _methodCache = new Dictionary<(Type, string), MethodInfo>();

	protected Transform _transform;
	protected Animation _animation;
	protected Collider _collider;

	private Enum _currentState;
	public Enum CurrentState
	{
		get { return _currentState; }
		set
		{
			_currentState = value;
			if (value == null)
				return;
			// Only a parameterless enter method is found. Its result is cast to IEnumerator for
			// StartCoroutine, so it should return one.
			MethodInfo method = FindStateMethod(value + "_EnterState", Type.EmptyTypes);
			if (method != null)
				StartCoroutine((IEnumerator)method.Invoke(this, null));
		}
	}

	protected void Awake()
	{
		_transform = GetComponent<Transform>();
		_animation = GetComponent<Animation>();
		_collider = GetComponent<Collider>();
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	protected void Update()
	{
		CallStateMethod("_Update", Type.EmptyTypes, null);
	}

	protected void OnTriggerEnter(Collider other)
	{
		CallStateMethod("_OnTriggerEnter", COLLIDER_ARGS, other);
	}

	protected void OnTriggerStay(Collider other)
	{
		CallStateMethod("_OnTriggerStay", COLLIDER_ARGS, other);
	}

	protected void OnCollisionEnter(Collision other)
	{
		CallStateMethod("_OnCollisionEnter", COLLISION_ARGS, other);
	}

	protected void OnCollisionStay(Collision other)
	{
		CallStateMethod("_OnCollisionStay", COLLISION_ARGS, other);
	}

	private void CallStateMethod(string suffix, Type[] argTypes, object arg)
	{
		if (_currentState == null)
			return;
		// The name is the enum value's text plus the suffix, so state Idle with _Update looks for
		// Idle_Update(). DoNotWrapExceptions lets an exception from the state method surface as
		// itself.
		MethodInfo method = FindStateMethod(_currentState + suffix, argTypes);
		if (method != null)
			method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, argTypes.Length == 0 ? null : new[] { arg }, null);
	}

	private MethodInfo FindStateMethod(string name, Type[] argTypes)
	{
		Type type = GetType();
		if (_methodCache.TryGetValue((type, name), out MethodInfo method))
			return method;
		// 가장 하위 클래스의 메소드부터 찾는다
		for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			method = t.GetMethod(name, STATE_METHOD_FLAGS, null, argTypes, null);
		// A miss is cached as null too, so the hierarchy walk happens only once per type and name.
		_methodCache[(type, name)] = method;
		return method;
	}

	//
	// 애니메이션 재생 후 끝날 때까지 대기
	//
	public static IEnumerator PlayAnimation(AnimationState state)
	{
		// If no Animation holds this state, the state is restarted by hand. The loop then waits
		// until it is disabled or its time reaches its length.
		Animation owner = Array.Find(FindObjectsOfType<Animation>(), animation => animation[state.name] == state);
		if (owner != null)
			owner.Play(state.name);
		else
		{
			state.time = 0f;
			state.enabled = true;
		}
		while (state.enabled && state.time < state.length)
			yield return null;
	}
}
