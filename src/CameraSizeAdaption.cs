/*
 * Scales the camera's vertical field of view by the screen's height/width ratio against 16:9, so
 * 2340×1080 turns 60° into about 73°.
 */
using UnityEngine;


public class CameraSizeAdaption : MonoBehaviour
{
    private void Awake()
    {
        Camera camera = GetComponent<Camera>();
        float w = Screen.width;
        float h = (Screen.height / w);
        camera.fieldOfView = h / (16 / 9f) * camera.fieldOfView;

    }
}
