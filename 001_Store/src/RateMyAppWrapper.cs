/*
 * Drives a native Android rate-this-app dialog through a Java helper object that is built from
 * Unity's current activity. SetITunesURL and SetLocalizedStrings keep the URL and dialog texts in
 * static fields. AskForReview then passes these, with the name of the GameObject to call back, to
 * the Java object and shows the dialog. In the editor, all three public methods only log a
 * warning.
 */
using UnityEngine;

public class RateMyAppWrapper {
    private static AndroidJavaObject javaObject;
    private static string url;
    private static string windowTitle;
    private static string windowMessage;
    private static string windowButtonRemind;
    private static string windowButtonRateNow;
    private static string windowButtonIgnore;

    /// <summary>
    /// The static field keeps the object once it is created, so each AskForReview after the first
    /// logs this warning and reuses the existing object.
    /// </summary>
    private static void InitJavaObject() {
        if(javaObject != null) {
            Debug.LogWarning("AndroidRateMyApp java object already initialized... skipping");
            return;
        }

        string className = "com.brinoza.tools.AndroidRateMyApp";
        // Both Java handles are disposed once construction is done, and the helper gets the
        // activity at creation.
        using(AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using(AndroidJavaObject activity = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity")) {
		        javaObject = new AndroidJavaObject(className, activity);
            }
        }
    }

    public static void AskForReview(string _callbackObjectName) {
        if(Application.isEditor) {
            Debug.LogWarning("review dialog should be shown now (this is supported only on ios device)");
            return;
        }

        InitJavaObject();
        // Any field that was not set beforehand is passed as null.
        javaObject.Call("SetMembers", _callbackObjectName, windowTitle, windowMessage, windowButtonRemind, windowButtonRateNow, windowButtonIgnore, url);
        javaObject.Call("ShowRateDialog");
    }

    /**
     * this function MUST be called before AskForReview()
     * or the review dialog will not have strings and itunes id set
     */
    public static void SetITunesURL(string _url) {
        if(Application.isEditor) {
            Debug.LogWarning("cannot send itunes url to obj-c in editor)");
            return;
        }

        url = _url;
    }

    /**
     * this function MUST be called before AskForReview()
     * or the review dialog will not have strings and itunes id set
     */
    public static void SetLocalizedStrings(
        string _windowTitle, 
        string _windowMessage, 
        string _windowButtonRemind, 
        string _windowButtonRateNow, 
        string _windowButtonIgnore)
    {
        if(Application.isEditor) {
            Debug.LogWarning("cannot send loca strings to obj-c in editor)");
            return;
        }

        windowTitle = _windowTitle;
        windowMessage = _windowMessage;
        windowButtonRemind = _windowButtonRemind;
        windowButtonRateNow = _windowButtonRateNow;
        windowButtonIgnore = _windowButtonIgnore;
    }
}
