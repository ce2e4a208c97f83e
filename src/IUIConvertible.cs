//***********************************************************
// 광고 제거 여부에 따라 UI 위치를 바꾸는 화면
//***********************************************************
public interface IUIConvertible
{
	bool IsUIPositionChanged { get; set; }
	bool IsNoADs { get; }

	void ChangeUIPosition();
}
