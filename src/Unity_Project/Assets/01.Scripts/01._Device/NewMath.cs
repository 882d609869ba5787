/*
 * Maps points from the sensor area given to SetMathConfig onto a 1080 by 1920 screen: with area x
 * 100 and width 200, x 150 gives 270. A zero width or height gives no finite result.
 */
using System;
using System.Net.Json;
using UnityEngine;

// 센서 영역 (센서 설정) -> 화면 1080 x 1920
public class NewMath : Singleton<NewMath>
{
    float _fX, _fY, _fWidth, _fHeight;

    public void SetMathConfig(JsonObject jsonObject)
    {
        _fX = Convert.ToSingle(jsonObject["x"].GetValue());
        _fY = Convert.ToSingle(jsonObject["y"].GetValue());
        _fWidth = Convert.ToSingle(jsonObject["width"].GetValue());
        _fHeight = Convert.ToSingle(jsonObject["height"].GetValue());
    }

    public Vector3 GetPosition(Vector3 vector3)
    {
        return new Vector3((vector3.x - _fX) * 1080f / _fWidth, (vector3.y - _fY) * 1920f / _fHeight, 0);
    }
}
