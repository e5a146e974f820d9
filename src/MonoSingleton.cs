/*
 * Lazily resolves a MonoBehaviour singleton. It reuses the GameObject named after T, or creates
 * one that survives scene loads, then gets or adds the T component. Only a newly created object is
 * passed to DontDestroyOnLoad; an object found by name stays with its scene.
 */
using UnityEngine;

//继承需要定义的类类型
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T _instance;
    public static T instance
    {
        get
        {
            //判断单例类是否为空
            if (_instance == null)
            {
                //单例类名转化为一个GameObject的游戏物体
                GameObject obj = GameObject.Find(typeof(T).Name);
                //GameObject的游戏物体为空则创建
                if (obj == null)
                {
                    obj = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(obj);
                }

                _instance = obj.GetComponent<T>();
                if (_instance == null)
                {
                    _instance = obj.AddComponent<T>();
                }
                _instance.transform.localPosition = Vector3.zero;
            }
            return _instance;
        }
    }
}
