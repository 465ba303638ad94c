/*
 * Each frame, places this UI element over a world point one unit from the box transform toward the
 * camera object. That point is taken from the main camera's screen space into the current UI
 * camera's world space.
 */
using UnityEngine;

public class BoxPlayerInfo : MonoBehaviour
{
    const float mDistance = 1;
    public GameObject mCameraObj;
    public Camera mUiCamera;
    public Transform mBoxTransPos;
    float mDis=1.8f;


    void Start () {
	
	}

    void Update()
    {
       
        SetBoxPlayerInfoPos();

    }

    /// <summary>
    /// 调整头像信息位置
    /// </summary>
    public void SetBoxPlayerInfoPos()
    {
        //得到方向向量
        Vector3 normal = mCameraObj.transform.position - mBoxTransPos.position;
        //传入距离，返回方向*distance的向量点
        Vector3 des = mBoxTransPos.position + (normal.normalized * mDistance);

        transform.position = WorldToUI(des);

    }

    /// <summary>
    /// The conversion uses Camera.main and UICamera.currentCamera, not the mCameraObj or mUiCamera
    /// fields.
    /// </summary>
    public static Vector3 WorldToUI(Vector3 _point)
    {
        var screenPos = Camera.main.WorldToScreenPoint(_point);
        var worldPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
        // The depth is zeroed so the result lies on the UI plane whatever depth ScreenToWorldPoint
        // returns.
        worldPos.z = 0f;
        return worldPos;
    }

}
