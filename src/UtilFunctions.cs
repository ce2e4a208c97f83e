/*
 * Shared helpers for field bounds, position comparison, deciding by tag whether a collider is on
 * the other side, leaderboard and achievement ids, and skill level info. Several of them work by
 * name through reflection. GPGSIds fields are found from a difficulty number, and skill level
 * tables are looked up as Table plus the skill name, with rows read field by field. A missing
 * table, row or field gives zeros or an empty string instead of an error.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

//***********************************************************
// 여러 곳에서 쓰는 공용 함수들
//***********************************************************
public static class UtilFunctions
{
	//
	// 필드 가로 범위(-6.5 ~ 6.5)와 위치 비교 허용 오차
	//
	public const float FIELD_HALF_WIDTH = 6.5f;
	public const float POSITION_TOLERANCE = 0.01f;

	private static readonly string[] PADDLE_SIDE_TAGS = { "PADDLE", "DEFENDER" };
	private static readonly string[] ENEMY_SIDE_TAGS = { "ENEMY", "PROP", "GATE" };

	//
	// 리소스 경로 관련
	//
	public static string GetResourcesPath(string bundleName)
	{
		return bundleName + "/";
	}

	public static bool IsLoadedScene(GlobalDefines.SCENE scene)
	{
		return SceneManager.GetSceneByName(scene.ToString()).isLoaded;
	}

	//
	// 위치 관련
	//
	public static bool Vector3Equal(Vector3 a, Vector3 b)
	{
		// Compares the squared distance with the squared tolerance, which avoids a square root.
		// For example, points 0.006 apart on both x and y are about 0.0085 apart, which counts as
		// equal.
		return (a - b).sqrMagnitude <= POSITION_TOLERANCE * POSITION_TOLERANCE;
	}

	public static float GetRandomFieldXPosition(float margin = 0f)
	{
		// The margin narrows both ends: margin 1 gives a value between -5.5 and 5.5.
		return Random.Range(-FIELD_HALF_WIDTH + margin, FIELD_HALF_WIDTH - margin);
	}

	//
	// 충돌 대상 관련: 적 편이 보낸 것은 패들 편을, 그 밖의 것은 적 편을 맞힌다
	//
	public static bool IsOtherSideCollider(GlobalDefines.OBJECT_TYPE sender, Collider other, bool detectFence)
	{
		return HasOtherSideTag(sender, other, detectFence, string.Empty);
	}

	public static bool IsOtherSidePhysicsCollider(GlobalDefines.OBJECT_TYPE sender, Collider other, bool detectFence)
	{
		return HasOtherSideTag(sender, other, detectFence, "_PHYSICS");
	}

	private static bool HasOtherSideTag(GlobalDefines.OBJECT_TYPE sender, Collider other, bool detectFence, string suffix)
	{
		if (sender == GlobalDefines.OBJECT_TYPE.None || other == null)
			return false;
		// Fences are checked before the side tags, so with detectFence a fence counts as a hit for
		// any sender. The physics variant matches FENCE_PHYSICS and the other tags with _PHYSICS
		// appended.
		if (detectFence && other.CompareTag("FENCE" + suffix))
			return true;

		// Only Enemy senders look for paddle-side tags. Every other sender except None looks for
		// ENEMY, PROP and GATE.
		string[] tags = (sender == GlobalDefines.OBJECT_TYPE.Enemy) ? PADDLE_SIDE_TAGS : ENEMY_SIDE_TAGS;
		foreach (string tag in tags)
		{
			if (other.CompareTag(tag + suffix))
				return true;
		}
		return false;
	}

	//
	// 리더보드와 업적 ID
	//
	public static string GetLeaderboardID(int difficulty)
	{
		return GetGPGSId("leaderboard_difficulty_" + difficulty);
	}

	public static string GetAchievementID(int difficulty)
	{
		return GetGPGSId("achievement_clear_difficulty_" + difficulty);
	}

	private static string GetGPGSId(string fieldName)
	{
		FieldInfo field = typeof(GPGSIds).GetField(fieldName);
		// An unknown name, for example difficulty 10, gives an empty string.
		return (field == null) ? string.Empty : (string)field.GetRawConstantValue();
	}

	//
	// 스킬 정보: 스킬마다 있는 레벨 테이블(Table + 스킬 이름)에서 가격과 주요 수치를 읽는다
	//
	public static GlobalDefines.Skillnfo GetSkillInfo(int skillID, int level, string desc)
	{
		GlobalDefines.Skillnfo info = new GlobalDefines.Skillnfo();
		info.id = skillID;
		info.level = level;
		info.desc = desc;
		info.benefit = "+{0}";

		TableSkill.Data tbSkill = TableSkill.Instance.GetDataByID(skillID);
		// A skill missing from TableSkill, or one with no Table<name> table, returns info with
		// only id, level, desc and benefit filled in.
		IList rows = (tbSkill == null) ? null : GetLevelRows(tbSkill.name);
		if (rows == null)
			return info;

		// Every row is read. maxlevel becomes the highest level seen, and only a row whose level
		// equals the requested level fills cost and values. If several rows match, the last one
		// wins.
		foreach (object row in rows)
		{
			int rowLevel = GetIntField(row, "level");
			if (rowLevel > info.maxlevel)
				info.maxlevel = rowLevel;
			if (rowLevel != level)
				continue;

			info.cost = GetIntField(row, "price");
			float[] values = GetSkillValues(row);
			info.value1 = values[0];
			info.value2 = values[1];
		}
		return info;
	}

	/// <summary>
	/// Reads the typed ball, car or player level tables directly and leaves maxlevel unset. An
	/// unknown type or a missing row keeps cost and values at zero, while benefit is still set for
	/// the three known types.
	/// </summary>
	public static GlobalDefines.DefaultSkillInfo GetDefaultSkillInfo(UISkillsUnit.TABLETYPE type, int levelID, int level, string desc)
	{
		GlobalDefines.DefaultSkillInfo info = new GlobalDefines.DefaultSkillInfo();
		info.id = levelID;
		info.level = level;
		info.desc = desc;

		switch (type)
		{
			case UISkillsUnit.TABLETYPE.TABLEBALL:
				info.benefit = "Power +{0}";
				TableBallLevel.Data ball = TableBallLevel.Instance.GetData(levelID, level);
				if (ball != null)
				{
					info.cost = ball.price;
					info.value1 = ball.power;
				}
				break;
			case UISkillsUnit.TABLETYPE.TABLECAR:
				info.benefit = "HP +{0}, Power +{1}";
				TableCarLevel.Data car = TableCarLevel.Instance.GetData(levelID, level);
				if (car != null)
				{
					info.cost = car.price;
					info.value1 = car.hp;
					info.value2 = car.collisionPower;
				}
				break;
			case UISkillsUnit.TABLETYPE.TABLEPLAYER:
				info.benefit = "HP +{0}, Power +{1}";
				TablePlayerLevel.Data player = TablePlayerLevel.Instance.GetData(levelID, level);
				if (player != null)
				{
					info.cost = player.price;
					info.value1 = player.hp;
					info.value2 = player.collisionPower;
				}
				break;
		}
		return info;
	}

	private static IList GetLevelRows(string skillName)
	{
		TableObject table = TableManager.Instance.GetTableObject("Table" + skillName);
		if (table == null)
			return null;
		// Needs the table class to have a public field named listData that holds an IList. Without
		// one, null comes back and no rows are read.
		FieldInfo field = table.GetType().GetField("listData");
		return (field == null) ? null : field.GetValue(table) as IList;
	}

	private static int GetIntField(object row, string name)
	{
		FieldInfo field = row.GetType().GetField(name);
		// Convert.ToInt32 accepts any numeric field type. A missing field reads as 0.
		return (field == null) ? 0 : System.Convert.ToInt32(field.GetValue(row));
	}

	// 레벨, 사용 횟수, 쿨타임, 가격, 공 ID를 뺀 수치 중 앞의 두 개
	private static float[] GetSkillValues(object row)
	{
		float[] values = new float[2];
		int count = 0;
		// Takes numeric fields in the order GetFields returns them. For example, a row with fields
		// level, price, damage, range gives damage then range. With fewer than two numeric fields,
		// the rest stay 0.
		foreach (FieldInfo field in row.GetType().GetFields())
		{
			if (count >= values.Length)
				break;
			if (field.Name == "level" || field.Name == "useCount" || field.Name == "coolTime" || field.Name == "price" || field.Name == "ballID")
				continue;
			if (field.FieldType == typeof(float) || field.FieldType == typeof(int))
				values[count++] = System.Convert.ToSingle(field.GetValue(row));
		}
		return values;
	}
}
