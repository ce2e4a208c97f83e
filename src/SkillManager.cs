/*
 * Creates and pools skill objects. LoadSkills instantiates one of each table skill except
 * CarUnique ones, runs its LoadStuffs and deactivates it, then sets IsLoaded. PlaySkill reuses an
 * inactive pooled skill with the requested ID or instantiates a new pooled one, then calls
 * StartOperation followed by Play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : SingletonGameObject<SkillManager>
{
	private Transform _transform;
	private List<Skill> _listSkill = new List<Skill>();

	public bool IsLoaded { get; protected set; }

	void Awake()
	{
		_transform = transform;

		IsLoaded = false;
	}

	public IEnumerator LoadSkills()
	{
		IsLoaded = false;

		for (int i = 0; i < TableSkill.Instance.listData.Count; i++)
		{
			Skill skill = InstantiateSkill(TableSkill.Instance.listData[i].id, true);
			if (skill == null)
				continue;

			yield return StartCoroutine(skill.LoadStuffs());

			skill.gameObject.SetActive(false);
		}

		IsLoaded = true;
	}

	public Skill InstantiateSkill(int id, bool manage)
	{
		string resPath = UtilFunctions.GetResourcesPath("Skills");

		TableSkill.Data data = TableSkill.Instance.GetDataByID(id);
		// Pooled requests for CarUnique skills return null, so those skills are only created with
		// manage false and are never added to the pool.
		if (manage && data.type == Skill.TYPE.CarUnique)
			return null;

		GameObject loadObject = Resources.Load(resPath + data.name) as GameObject;
		if (loadObject == null)
		{
			Debug.LogError("load asset fail : " + data.name);
			return null;
		}

		GameObject obj = GameObject.Instantiate<GameObject>(loadObject);
		obj.transform.SetParent(_transform);
		obj.transform.position = GlobalDefines.HIDE_POSITION;

		Skill skill = obj.GetComponent<Skill>();
		if (skill == null)
		{
			Debug.LogError("Can't find item component : " + data.name);
			return null;
		}

		skill.Init(data);

		if (manage)
		{
			_listSkill.Add(skill);
		}

		return skill;
	}

	public Skill GetInactiveSkill(int id)
	{
		for (int i = 0; i < _listSkill.Count; i++)
		{
			if (!_listSkill[i].gameObject.activeSelf && _listSkill[i].ID == id)
				return _listSkill[i];
		}

		// When no free instance exists, the pool grows. For a CarUnique ID this returns null, and
		// PlaySkill then reports false.
		return InstantiateSkill(id, true);
	}

	public bool PlaySkill(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int id, int level)
	{
		Skill skill = GetInactiveSkill(id);
		if (skill == null)
			return false;

		skill.StartOperation(ownerType, trOwner, level);
		// The result of Play is ignored: PlaySkill returns true once a skill is found, even if
		// Play refuses.
		skill.Play();

		return true;
	}
}
