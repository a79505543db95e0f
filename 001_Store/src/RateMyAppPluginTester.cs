/*
 * Draws a test button that opens the RateMyApp popup with this object's name as receiver, then
 * shows each result string sent back; an empty result hides the button.
 */
using UnityEngine;

public class RateMyAppPluginTester: MonoBehaviour
{
    string message = "click to show rate popup";
    
    public void OnRateMyAppButtonResult(string _message)
    {
        message = _message;
    }

    protected void OnGUI()
    {
        if(!string.IsNullOrEmpty(message)) {
            if(GUI.Button(new Rect(100, 200, 400, 50), "rate my app status: " + message)) {
                RateMyApp rateMyApp = (RateMyApp) FindObjectOfType(typeof(RateMyApp));
                rateMyApp.ShowReviewPopup("RateMyAppPluginTester");
            }
        }
    }
}
