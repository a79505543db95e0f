using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// Settings CrossPromoWrapper hands to CrossPromo.Init.
    /// </summary>
    public class Options
    {
        public PlatformID platform;
        /// <summary>
        /// This app's id; the feed never lists it.
        /// </summary>
        public string id;
        /// <summary>
        /// Opening the news first needs the parental gate.
        /// </summary>
        public bool parentalMode;

        public Font fontStartButton;
        public Font fontStartButtonCounter;
        public Font fontTitleBanner;
        public Font fontParentPopup;
        public Font fontParentButton;
        public Font fontParentCounter;

        public string textStartButton;
        public string textTitleBanner;
        public string textParentPopup;
        public string textParentButton;

        /// <summary>
        /// Seconds before the feed is fetched again.
        /// </summary>
        public float refreshInterval;
        public string language;

        /// <summary>
        /// Asked when the news wants the screen; it calls the callback it gets once the focus is given.
        /// </summary>
        public RequestFocusDelegate requestFocusCallback;
        /// <summary>
        /// Called when the news gives the screen back.
        /// </summary>
        public ReleaseFocusDelegate releaseFocusCallback;
        public StandardDelegate onButtonClickCallback;

        public string urlFacebookBrowser;
        public string urlFacebookApp;

        public bool fadeMode;
        public string pathSaveFile;
    }
}
