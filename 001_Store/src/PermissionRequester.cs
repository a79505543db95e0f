/*
 * Forwards permission checks, permission requests, a jump to the app settings and an alert dialog
 * to static methods of an Android Java class, each time passing the current Unity activity as
 * first argument. Every call builds its class and activity handles afresh and disposes them
 * through using blocks, so nothing is kept between calls; these calls only work in an Android
 * player.
 */
using UnityEngine;
public class PermissionRequester:MonoBehaviour
{

    public static bool hasPermission(string _permission)
    {
        using (AndroidJavaClass cls_PermissionRequester = new AndroidJavaClass("de.draralio.permissiontest.PermissionRequester"))
        {
            using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                object[] args = {activity, _permission};
                // The Java method's boolean is returned directly as the answer for the given
                // permission name.
                return cls_PermissionRequester.CallStatic<bool> ("hasPermission", args);
            }               
        }
    }

    public static void requestPermission(string _permission)
    {
        using (AndroidJavaClass cls_PermissionRequester = new AndroidJavaClass("de.draralio.permissiontest.PermissionRequester"))
        {
            using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                object[] args = {activity, _permission};
                // Only starts the request; nothing here waits for or returns the user's decision.
                cls_PermissionRequester.CallStatic ("requestPermission", args);
            }               
        }
    }

    public static void goToSettings()
    {
        using (AndroidJavaClass cls_PermissionRequester = new AndroidJavaClass("de.draralio.permissiontest.PermissionRequester"))
        {
            using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                object[] args = {activity};
                cls_PermissionRequester.CallStatic ("goToSettings", args);
            }               
        }
    }

    public static void showAlertDialog(string _title, string _message, string _gameobject, string _function)
    {
        using (AndroidJavaClass cls_PermissionRequester = new AndroidJavaClass("de.draralio.permissiontest.PermissionRequester"))
        {
            using (var activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The GameObject and method names go to the Java side unchanged, together with the
                // title and message.
                object[] args = {activity, _title, _message, _gameobject, _function};
                cls_PermissionRequester.CallStatic ("showAlertDialog", args);
            }               
        }
    }
}
