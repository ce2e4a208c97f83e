/************************************************************************
 * Tapjoy 데이터 처리(태그 및 카운트)를 통해 분석
 /************************************************************************/

using UnityEngine;
using Pritavel.ADxEvent;

public partial class TapjoyAnalysis : MonoBehaviour
{
    public TapjoyEventType eventType;

    //4. Tapjoiy 초기화
    public void InitTapjoyAnalysis()
    {
        // The handlers are added on each call, so calling this twice subscribes them twice.
        TapjoyUnity.Tapjoy.OnConnectSuccess += Tapjoy_OnConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure += Tapjoy_OnConnectFailure;

        // Connect is asked for only when not yet connected; the handlers above receive its result.
        if (!TapjoyUnity.Tapjoy.IsConnected)
        {
            TapjoyUnity.Tapjoy.Connect();
        }

        // Runs right away, without waiting for the connection result.
        Debug.Log(TapjoyUnity.Tapjoy.GetSupportURL());


    }

    // 성공
    private void Tapjoy_OnConnectSuccess()
    {
    }

    // 실패 
    private void Tapjoy_OnConnectFailure()
    {
    }

    public void OnClickLookAnalysisBtn()
    {
    }
}
