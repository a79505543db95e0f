// Stand-in for the engine's Android Java bridge (AndroidJavaClass/AndroidJavaObject, AndroidJNI):
// a device stand-in that answers the Java calls this game makes, configured in AndroidDevice.
// Any other class or call throws an AndroidJavaException naming it; raw JNI is not available.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Settings and observable state of the stand-in Android device.</summary>
	public static class AndroidDevice
	{
		public const string StoragePermission = "android.permission.WRITE_EXTERNAL_STORAGE";
		public static string Locale = "en_US";
		public const int VersionCode = 1;
		public const string PackageName = "com.example.game";
		public static bool StoragePermissionGranted;
		/// <summary>Button the user presses in the rate dialog: 0 remind later, 1 rate now, 2 never.</summary>
		public static int RateDialogButton;
		/// <summary>"title: message" of the last dialog shown, null if none.</summary>
		public static string LastDialog;
		public static int SettingsOpened;

		const string Activity = "com.unity3d.player.UnityPlayerActivity";
		const string Requester = "de.draralio.permissiontest.PermissionRequester";
		const string RateDialog = "com.brinoza.tools.AndroidRateMyApp";
		static readonly HashSet<string> classes = new HashSet<string> { "com.unity3d.player.UnityPlayer", "java.util.Locale", Requester, RateDialog };

		/// <summary>A fresh device with the default settings.</summary>
		public static void Reset()
		{
			Locale = "en_US";
			StoragePermissionGranted = false; RateDialogButton = 0; LastDialog = null; SettingsOpened = 0;
		}

		internal static void CheckClass(string className)
		{
			if (!classes.Contains(className)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		internal static object Answer(AndroidJavaObject self, string member, object[] args)
		{
			switch (self.className + "." + member)
			{
				case "java.util.Locale.getDefault": return AndroidJavaObject.Of("java.util.Locale", Locale);
				case "java.util.Locale.toString": return self.value;
				case "com.unity3d.player.UnityPlayer.currentActivity": return AndroidJavaObject.Of(Activity);
				case Activity + ".getPackageName": return PackageName;
				case Activity + ".getPackageManager": return AndroidJavaObject.Of("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.getPackageInfo":
					if ((string)args[0] != PackageName) throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
					return AndroidJavaObject.Of("android.content.pm.PackageInfo");
				case "android.content.pm.PackageInfo.versionCode": return VersionCode;
				case Requester + ".hasPermission": return (string)args[1] == StoragePermission && StoragePermissionGranted;
				case Requester + ".requestPermission":
					// The user grants the permission in the system prompt.
					if ((string)args[1] == StoragePermission) StoragePermissionGranted = true;
					return null;
				case Requester + ".goToSettings": SettingsOpened++; return null;
				case Requester + ".showAlertDialog":
					// The user reads the dialog and presses its button.
					ShowDialog((string)args[1], (string)args[2], (string)args[3], (string)args[4], "0");
					return null;
				case RateDialog + ".<init>": return null;
				case RateDialog + ".SetMembers": self.value = args; return null;
				case RateDialog + ".ShowRateDialog":
					var m = (object[])self.value;
					ShowDialog((string)m[1], (string)m[2], (string)m[0], "OnRateMyAppButtonResult", RateDialogButton.ToString());
					// "Rate now" opens the store page the plug-in was given.
					if (RateDialogButton == 1) Application.OpenURL((string)m[6]);
					return null;
			}
			throw new AndroidJavaException("device stand-in does not answer " + self.className + "." + member);
		}

		static void ShowDialog(string title, string message, string receiver, string method, string button)
		{
			LastDialog = title + ": " + message;
			GameObject go = GameObject.Find(receiver);
			if (go == null) Debug.LogWarning("UnitySendMessage: object " + receiver + " not found");
			else go.SendMessage(method, button);
		}
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal string className;
		internal object value;

		protected AndroidJavaObject() { }

		public AndroidJavaObject(string className, params object[] args)
		{
			AndroidDevice.CheckClass(className);
			this.className = className;
			AndroidDevice.Answer(this, "<init>", args);
		}

		internal static AndroidJavaObject Of(string className, object value = null) { return new AndroidJavaObject { className = className, value = value }; }

		public void Call(string methodName, params object[] args) { AndroidDevice.Answer(this, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)AndroidDevice.Answer(this, methodName, args); }
		public T Get<T>(string fieldName) { return (T)AndroidDevice.Answer(this, fieldName, null); }
		/// <summary>
		/// Static and instance calls share one lookup by class and member here, so CallStatic still
		/// answers an instance method; Unity looks up a static Java method and fails when there is
		/// none.
		/// </summary>
		public void CallStatic(string methodName, params object[] args) { AndroidDevice.Answer(this, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)AndroidDevice.Answer(this, methodName, args); }
		public T GetStatic<T>(string fieldName) { return (T)AndroidDevice.Answer(this, fieldName, null); }
		public IntPtr GetRawObject() { throw new AndroidJavaException("device stand-in has no raw JNI object for " + className); }
		public IntPtr GetRawClass() { throw new AndroidJavaException("device stand-in has no raw JNI class for " + className); }
		/// <summary>
		/// Does nothing here, unlike Unity, where Dispose releases the Java reference the object
		/// holds.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { AndroidDevice.CheckClass(className); this.className = className; }
	}

	/// <summary>
	/// Empty in this stub; Unity's jvalue overlays the JNI value fields such as z, i, j, f, d and
	/// l.
	/// </summary>
	public struct jvalue { }

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { throw new AndroidJavaException("device stand-in has no JNI: GetMethodID " + methodName); }
		public static jvalue[] CreateJNIArgArray(object[] args) { throw new AndroidJavaException("device stand-in has no JNI: CreateJNIArgArray"); }
	}

	public static class AndroidJNI
	{
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw new AndroidJavaException("device stand-in has no JNI: CallObjectMethod"); }
	}
}
