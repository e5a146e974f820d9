/*
 * Lazily creates one shared T with its parameterless constructor the first time instance is read.
 */
using UnityEngine;

  //继承需要定义的类类型
  public abstract class Singleton<T> where T : Singleton<T>,new()
  {
	protected static T _instance;
	public static T instance
	{
	  get
	  {
		//判断单例类是否为空
		if (_instance == null)
		{
		  _instance = new T();
		}
		return _instance;
	  }
	}
  }
