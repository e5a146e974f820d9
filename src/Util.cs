/*
 * Static helpers for parsing strings with a 0 fallback and for mapping points between screen,
 * world and canvas space. The canvas and camera are cached in static fields on first use by
 * PointTo2D, and curHitTag records the tag hit by the last PointTo3D call.
 */
using UnityEngine;
using UnityEngine.UI;
public class Util
{
    public static GameObject canvas;
    public static Camera camera;

    /// <summary>
    /// Set by PointTo3D: the hit object's tag, or null when the ray hits nothing.
    /// </summary>
    public static string curHitTag;

    //string转int 失败返回0
    public static int String2Int(string str)
    {
        int result;
        if (int.TryParse(str, out result))
        {
            // Both unparsable text and "0" return 0, so callers cannot tell them apart.
            return result;
        }
        else
            return 0;
    }

    public static float String2Float(string str)
    {
        float result;
        if (float.TryParse(str, out result))
        {
            return result;
        }
        else
            return 0;

    }

    //将点击屏幕的点转换成3D坐标
    static public Vector3 PointTo3D(Vector2 position, Camera mcamera, string layerName)
    {
        // Bit mask selecting only the named layer.
        LayerMask mask = 1 << LayerMask.NameToLayer(layerName);
        Ray ray = mcamera.ScreenPointToRay(new Vector3(position.x, position.y, 0));
        //射线长度800
        var isTouch = Physics.Raycast(ray, out var raycastHit, 800, mask);
        if (isTouch)
        {
            curHitTag = raycastHit.transform.tag;
            return raycastHit.point;
        }
        curHitTag = null;
        // A miss returns Vector3.zero, the same as a hit at the world origin; check curHitTag to
        // tell them apart.
        return Vector3.zero;
    }

    //将3D世界的点转化到2D界面的点(RectTransform 的 锚点必须在中心)
    public static Vector3 PointTo2D(Vector3 piont)
    {
        //获取UI相机
        camera = camera == null ? Camera.main : camera;
        Vector3 _tempV3 = camera.WorldToScreenPoint(piont);
        canvas = canvas == null ? GameObject.Find("Canvas") : canvas;
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();
        float width = canvas.GetComponent<RectTransform>().rect.width;
        float height = canvas.GetComponent<RectTransform>().rect.height;
        // Screen pixels to canvas units; e.g. screen 1080x1920, canvas 720x1280 gives ratios of
        // 2/3.
        float ratioX = width / Screen.width;
        float ratioY = height / Screen.height;
        // Shifts the origin to the canvas centre: screen point (540, 960) in that example maps to
        // (0, 0, 0).
        return new Vector3(_tempV3.x * ratioX - width * 0.5f, _tempV3.y * ratioY - height * 0.5f, 0);
    }

    public static Vector3 Get2DpiontScreenCenter()
    {
        return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);

    }

    public static Vector3 Get3DpiontScreenCenter()
    {
        // Looks the camera up by name on every call rather than using the cached field.
        var cameraInGame = GameObject.Find("Main Camera").GetComponent<Camera>();
        Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        Ray ray = cameraInGame.ScreenPointToRay(pos);
        var isTouch = Physics.Raycast(ray, out var raycastHit);
        if (isTouch)
        {
            return raycastHit.point;
        }
        // A miss returns the zero vector.
        return default(Vector3);
    }
}
