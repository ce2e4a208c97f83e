using UnityEngine;

/// <summary>
/// 메인 카메라의 현재 좌표와 회전값을 출력하고, 미리 정한 카메라 설정으로 전환합니다.
/// </summary>
public class CameraPositioner : MonoBehaviour {
    //사용UI변수들
    private GUIStyle _style;
    private GUIStyle _boxStyle;
    private GUIStyle _buttonStyle;
    //UI 간격 값
    private Vector2 _uiSpacing = new Vector2(5, 25);
    private Vector2 _uiPos = new Vector2();

    //! 초기화
    void Awake()
    {
        int orientationWidth = Screen.width;
        int orientationHeight = Screen.height;

        //UI Style 설정
        _style = new GUIStyle();
        // The font scales with screen height. Example: 1080 px gives 21. Spacing is then 10.5
        // across and 29.4 down.
        _style.fontSize = (int)(orientationHeight * 0.02f);
        _style.normal.textColor = Color.cyan;

        //UI간격 조정
        _uiSpacing = new Vector2(_style.fontSize * 0.5f, _style.fontSize * 1.4f);
        
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Styles are rebuilt inside OnGUI because GUI.skin is only usable there.
    /// </summary>
    void OnGUI()
    {
        //박스 스타일 설정
        _boxStyle = new GUIStyle(GUI.skin.box);
        _boxStyle.fontSize = _style.fontSize;

        //버튼 스타일 설정
        _buttonStyle = new GUIStyle(GUI.skin.button);
        _buttonStyle.fontSize = _style.fontSize;

        //카메라 정보 UI
        DisplayInformation(new Vector2(10, 10));
        //카메라 조작기 UI
        DisplayController(new Vector2(10, Screen.height * 0.1f + _style.fontSize));
    }

    /// <summary>
    /// 다음줄로 Ui 설정
    /// </summary>
    /// <param name="startX">출력 x좌표</param>
    void UINextLine(float startX)
    {
        // _uiPos is a shared cursor that each section resets to its own start position.
        _uiPos.x = startX;
        _uiPos.y += _uiSpacing.y;
    }
    /// <summary>
    /// 옆으로 Ui 설정
    /// </summary>
    /// <param name="intervalX">각 컴포넌트간에 간격</param>
    void UINextSide(float intervalX = 0)
    {
        _uiPos.x += intervalX + _uiSpacing.x;
    }
    /// <summary>
    /// 계산된 X.Y.Z 를 리턴받아, 출력한다.
    /// </summary>
    /// <param name="vec">좌표나 회전값 등 실수 vector 값</param>
    /// <returns>포맷에 작성한 것을 리턴한다.</returns>
    private string GetVector3String(Vector3 vec)
    {
        return string.Format("x:{0}, y:{1}, z:{2}", vec.x, vec.y, vec.z);
    }
    /// <summary>
    /// 카메라 정보를 출력하는 UI 영역입니다.
    /// 메인 카메라의 위치, 회전값을 확인할 수 있습니다.
    /// </summary>
    /// <param name="startPos">카메라 정보 UI 시작하는 좌표 위치</param>
    private void DisplayInformation(Vector2 startPos)
    {
        _uiPos = startPos;

        GUI.Box(new Rect(_uiPos.x, _uiPos.y,
                           Screen.width * 0.7f, Screen.height * 0.1f),
                           "Camera Information", _boxStyle);


        Transform mainCamT = Camera.main.transform;

        //-----------------------------------------
        // 3D Main Information
        UINextLine(startPos.x);
        //-----------------------------------------
        // 3D Main Position
        UINextSide();
        GUI.Label(new Rect(_uiPos.x, _uiPos.y, 0, 0), "Position : " + GetVector3String(mainCamT.position), _style);

        UINextLine(startPos.x);
        //-----------------------------------------
        // 3D Main Rotation
        UINextSide();
        GUI.Label(new Rect(_uiPos.x, _uiPos.y, 0, 0), "Rotation : " + GetVector3String(mainCamT.eulerAngles), _style);
    }

    /// <summary>
    /// 카메라 조작기 UI 영역입니다.
    /// 미리 정한 카메라 설정으로 전환하는 버튼을 만듭니다.
    /// </summary>
    /// <param name="startPos">카메라 조작기 영역 시작하는 좌표 </param>
    private void DisplayController(Vector2 startPos)
    {
        _uiPos = startPos;

        GUI.Box(new Rect(_uiPos.x, _uiPos.y,
                           Screen.width * 0.7f, Screen.height * 0.1f),
                           "Controller", _boxStyle);

        //처음 편집을 시작했을 때 보였던 위치의 카메라 위치로 설정합니다.
        UINextLine(startPos.x);
        UINextSide();
        // Buttons are five font sizes wide. Each next button moves right by that width plus the
        // horizontal spacing.
        if (GUI.Button(new Rect(_uiPos.x, _uiPos.y, _style.fontSize * 5, _style.fontSize * 1.5f), "Original",_buttonStyle))
        {
            Camera.main.transform.position = new Vector3(0, 22f, -15.2f);
            Camera.main.transform.eulerAngles = new Vector3(60, 0, 0);

            // Perspective is set explicitly because Setting2 switches the camera to orthographic.
            Camera.main.orthographic = false;
            Camera.main.fieldOfView = 65;
        }

        //지역 설정1 카메라 위치로 변환합니다.
        UINextSide(_style.fontSize * 5);
        if (GUI.Button(new Rect(_uiPos.x, _uiPos.y, _style.fontSize * 5, _style.fontSize * 1.5f), "Setting1",_buttonStyle))
        {
            Camera.main.transform.position = new Vector3(0, 26f, -28f);
            Camera.main.transform.eulerAngles = new Vector3(46, 0, 0);

            Camera.main.orthographic = false;
            Camera.main.fieldOfView = 47;
        }

        //지역 설정2 카메라 위치로 변환합니다.
        UINextSide(_style.fontSize * 5);
        if (GUI.Button(new Rect(_uiPos.x, _uiPos.y, _style.fontSize * 5, _style.fontSize * 1.5f), "Setting2", _buttonStyle))
        {
            Camera.main.transform.position = new Vector3(0, 34f, -31f);
            Camera.main.transform.eulerAngles = new Vector3(45, 0, 0);

            // Switching to orthographic leaves the field of view untouched; only the size is set.
            Camera.main.orthographic = true;
            Camera.main.orthographicSize = 14;
        }
    }
}
