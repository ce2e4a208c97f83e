using UnityEngine;

public class UICamSet : MonoBehaviour
{	 
	Canvas UICanvas;
	GameObject UICamera;
	Camera UIRenderCamera;

	void Start()
	{
		// Delayed one second so the "UICam" object has time to exist before it is looked up.
		Invoke("UICamSetting", 1.0f);
	}
	
	public void UICamSetting()
	{		
		UICamera = GameObject.Find("UICam"); // 다른 것으로 잡지 말고, UI용 카메라를 별도로 뺄 것 !
		UICanvas = GetComponent<Canvas>();		
		UIRenderCamera = UICamera.GetComponent<Camera>();		
		UICanvas.worldCamera = UIRenderCamera;
	}
}
