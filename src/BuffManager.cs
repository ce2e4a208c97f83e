/*
 * Tracks timed buffs with at most one entry per buff type and reports starts and finishes through
 * an optional delegate. SetBuff stores a copy, so later changes to the caller's Buff do not affect
 * it. The owner must call Update with elapsed time to count durations down. A finished buff stays
 * in the list with time and value zeroed, so GetBuffValue returns 0 for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buff : System.ICloneable
{
	public enum TYPE
	{
		None = 0,
		IncreaseMoveSpeed,
		DecreaseMoveSpeed,
		ChangeSize,
		ChangePower,
		AttractItem,
		Stun
	}

	public GlobalDefines.OBJECT_TYPE sender;
	public TYPE type;
	public float time;
	public float value;

	public Buff(GlobalDefines.OBJECT_TYPE sender, TYPE type, float time, float value) 
	{
		this.sender = sender;
		this.type = type;
		this.time = time;
		this.value = value;
	}

	public object Clone()
	{
		Buff instance = new Buff(sender, type, time, value);
		return instance;
	}

    public bool IsInBuff()
    {
        // A buff counts as active while it has time left or a positive value. A positive value
        // with zero time never expires through Update.
        if (time > 0 || value > 0)
            return true;

        return false;
    }

    private void FinishBuff()
    {
        value = 0f;
        time = 0f;
    }

	public bool Update(float delta)
	{
		// Returns false only on the call where time crosses zero, since later calls see time 0 and
		// return true, so FINISH fires once. Example: time 0.3 with delta 0.5 becomes -0.2, is
		// zeroed, and returns false.
		if (time > 0)
		{
			time -= delta;

			if (time <= 0)
            {
                FinishBuff();

                return false;
            }
				
		}

        return true;
	}
}

[System.Serializable]
public class BuffManager
{
	public delegate void BuffEventHandler(Buff.TYPE buffType, EVENT_TYPE eventType);
    public enum EVENT_TYPE
    {
        NONE = 0,
        START,
        FINISH,
    }

    private BuffEventHandler buffEventHandler;

	private List<Buff> _list;

	public BuffManager(BuffEventHandler evntFunc = null)
	{
		_list = new List<Buff>();
        buffEventHandler = evntFunc;
	}

	public void Reset()
	{
		_list.Clear();
	}

    public void SetEventDelegate(BuffEventHandler evntFunc)
    {
        buffEventHandler = evntFunc;
    }

	private int GetListIndex(Buff.TYPE type)
	{
		for (int i = 0; i < _list.Count; i++)
		{
			if (_list[i].type == type)
			{
				return i;
			}
		}

		return -1;
	}

	public void SetBuff(Buff buff)
	{
		Buff buffCopy = buff.Clone() as Buff;

		bool isStart = false;
		int index = GetListIndex(buffCopy.type);
		if (index < 0)
		{
            isStart = true;

			_list.Add(buffCopy);
		}
		else
		{
            // Replacing an entry sends START only if the old buff had already finished, so
            // refreshing a running buff renews it silently.
            isStart = !_list[index].IsInBuff();

			_list[index] = buffCopy;
		}

        if (isStart && buffEventHandler != null)
        {
            buffEventHandler(buffCopy.type, EVENT_TYPE.START);
        }
	}

	public float GetBuffValue(Buff.TYPE type)
	{
		int index = GetListIndex(type);
		if (index < 0)
			return 0f;
		
		return _list[index].value;
	}

	public void Update(float delta)
	{
		// The count is read once, so buffs added by the event handler during this pass are first
		// updated on the next call.
		int count = _list.Count;
		for (int i = 0; i < count; i++)
		{
			if (_list[i].Update(delta) == false && buffEventHandler != null)
            {
                buffEventHandler(_list[i].type, EVENT_TYPE.FINISH);
            }
		}
	}
}
