/*
 * Loads car prefabs from Resources by id, places each one under this object at a given marker, and
 * keeps them in a dictionary that GetCar searches. LoadCar runs as a coroutine and raises
 * IsLoading while it works. Hide and Show switch the whole lobby car set by deactivating this
 * object.
 */
using UnityEngine;

public class LobbyCarManager : SingletonGameObject<LobbyCarManager>
{
	Transform _transform;
		
	System.Collections.Generic.Dictionary<int, Car> _dic = new System.Collections.Generic.Dictionary<int, Car>();

	//
	// Properties
	//
	public bool IsLoading
	{
		get;
		protected set;
	}

	//
	// Functions
	//
	void Awake()
	{
		_transform = transform;
		IsLoading = false;
	}
		
	//
	// Deatil Functions
	//
	public System.Collections.IEnumerator LoadCar(int id, string assetName, Transform carLocation)
	{
		IsLoading = true;

		//
		// - assetName은 꼭 Fbx파일 완전한 이름을 사용할것
		//
		string fullpath = UtilFunctions.GetResourcesPath(GlobalDefines.ASSETBUNDLE_CARS);
		// The path is the cars resource folder with assetName appended directly, so assetName must
		// match the asset's exact name.
		GameObject carResource = Resources.Load(fullpath + assetName) as GameObject;
		if (carResource == null)
		{
			Debug.LogError("Can't find asset: " + assetName);
			yield break;
		}

		GameObject assetBundle = Instantiate(carResource) as GameObject;

		// 인게임으로 넘어가면 보여지는 정보가 달라져야하기에 Cup에서 비활성화나 Destoroy를 해주지않고 꺼둔상태로 가지고 간다.
		Car car = assetBundle.GetComponent<Car>();

		if (car == null)
		{
			Debug.LogError("Can't find Car component: " + assetName);
			yield break;
		}
		
		// Position and rotation are copied as world values, while localScale is copied as local
		// scale.
		car.transform.SetParent(_transform);
		car.transform.localScale = carLocation.localScale;
		car.transform.position = carLocation.position;
		car.transform.rotation = carLocation.rotation;
		car.FinishOperation(true);

		// Dictionary.Add throws if this id is already loaded, so each id can be loaded only once.
		_dic.Add(id, car);
		
		IsLoading = false;
	}
	
	public Car GetCar(int carID)
	{
		foreach (System.Collections.Generic.KeyValuePair<int, Car> var in _dic)
		{
			if (var.Key == carID)
				return var.Value;
		}
		
		return null;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
}
