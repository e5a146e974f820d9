/*
 * Forwards vibration, event reporting, store links, timing, level and pause or resume notices to
 * Java code in the Android app. Each public method gets a helper object from the app's
 * PhoneCommonFunction class and calls a Java method by name on it. It also passes the current
 * Unity activity wherever the Java method takes one. Both Java handles are looked up on first use
 * and kept in fields for later calls.
 */
using UnityEngine;

internal class PhonePluginHelper : Singleton<PhonePluginHelper>
{
    AndroidJavaClass myActivityJavaClass;
    AndroidJavaObject myActivityJavaObject;

    AndroidJavaClass myPhoneHelperJaveClass;
    AndroidJavaObject myPhoneHelperJaveObject;
    AndroidJavaObject GetActivityJaveObject()
    {
        myActivityJavaClass = myActivityJavaClass == null ? new AndroidJavaClass("com.unity3d.player.UnityPlayer") : myActivityJavaClass;
        myActivityJavaObject = myActivityJavaObject == null ? (myActivityJavaClass.GetStatic<AndroidJavaObject>("currentActivity")) : myActivityJavaObject;
        return myActivityJavaObject;
    }
    AndroidJavaObject GetPhoneHelperJaveObject()
    {
        // The class name is built from Application.identifier, so the Java helper must sit in the
        // package named by the app identifier.
        myPhoneHelperJaveClass = myPhoneHelperJaveClass == null ? new AndroidJavaClass(Application.identifier + ".PhoneCommonFunction") : myPhoneHelperJaveClass;
        myPhoneHelperJaveObject = myPhoneHelperJaveObject == null ? (myPhoneHelperJaveClass.CallStatic<AndroidJavaObject>("getPhoneCommonFunction")) : myPhoneHelperJaveObject;
        return myPhoneHelperJaveObject;
    }
    public bool isVibrate = true;
    public void OnVibrate(int time = 3, int loop = -1, int iosFeedType = 0)//震动
    {
        // With isVibrate false, no Java call is made.
        if (!isVibrate) return;
        GetPhoneHelperJaveObject().Call("OnVibrator", time, loop, GetActivityJaveObject());
    }
    public void OnPurchase(string item)//打点
    {
        GetPhoneHelperJaveObject().Call("OnPurchase", item);
    }
    public void ToMarket()//跳转市场
    {
        GetPhoneHelperJaveObject().Call("ToGooglePlay", GetActivityJaveObject());
    }
    public void MissionBegin(string str)//开始一个游戏时间统计
    {
        GetPhoneHelperJaveObject().Call("MissionBegin", str);
    }
    public void MissionComplete(string str)//结束一个游戏时间统计
    {
        GetPhoneHelperJaveObject().Call("MissionComplete", str);
    }
    public void SetLevel(int lv)//统计关卡进度
    {
        GetPhoneHelperJaveObject().Call("SetLevel", lv, GetActivityJaveObject());
    }
    public void OnPurchase(string item, int num, double price)//内购打点
    {
        // This overload calls the same Java method name as the one-argument OnPurchase, so the
        // Java side needs a matching three-argument overload.
        GetPhoneHelperJaveObject().Call("OnPurchase", item, num, price);
    }
    public void OnUse(string item, int num = 1)//道具使用打点
    {
        GetPhoneHelperJaveObject().Call("OnUse", item, num);
    }
    public void OnPause()//暂停
    {
        GetPhoneHelperJaveObject().Call("OnPause", GetActivityJaveObject());
    }
    public void OnResume()//返回
    {
        GetPhoneHelperJaveObject().Call("OnResume", GetActivityJaveObject());
    }
}
