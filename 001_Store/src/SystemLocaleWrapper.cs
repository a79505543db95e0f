/*
 * Returns the toString value of the Java default Locale, for example "en_US", and the fixed value
 * "de" inside the editor.
 */
using UnityEngine;

public class SystemLocaleWrapper : MonoBehaviour {
   
	
	public static string GetPreferredLocale() {
		if(Application.isEditor) {
			return "de";
		}
		using(AndroidJavaClass javaClass = new AndroidJavaClass("java.util.Locale")) {
			using (AndroidJavaObject localeObj = javaClass.CallStatic<AndroidJavaObject>("getDefault")) {
				return localeObj.Call<string>("toString");
			}
		}
    }

}
