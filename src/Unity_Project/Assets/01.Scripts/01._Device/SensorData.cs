using UnityEngine;

// 사격 센서 : 이 기기의 마우스/터치 입력을 센서 영역에서 화면 좌표로 변환
public class SensorData : Singleton<SensorData>
{
    public delegate void OnCallbackTouch(float _fX, float _fY, bool show);
    event OnCallbackTouch CallbackTouchEnded = null;

    public void OnCallbackTouchEnded(OnCallbackTouch onCallbackTouch)
    {
        CallbackTouchEnded = onCallbackTouch;
    }

    void Start()
    {
        // 입력 준비 완료 : 연결 안됨 이미지 숨김
        Singleton<ConnectPanel>.Instance.IsHide = true;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && CallbackTouchEnded != null)
        {
            Vector3 vector3 = Singleton<NewMath>.Instance.GetPosition(Input.mousePosition);
            CallbackTouchEnded(vector3.x, vector3.y, true);
        }
    }
}
