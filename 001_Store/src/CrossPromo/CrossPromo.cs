using UnityEngine;
using News;

namespace CrossPromo
{
    /// <summary>
    /// Cross promotion front end over the news system, which already has the start button, the
    /// banner list, the parental gate, the refresh interval and the save file: the options are
    /// handed on to NewsSystem and NewsGUI, and the news focus and click callbacks are routed to
    /// the option callbacks. Fonts and texts come from FontManager and LocaManager in the news
    /// GUI itself (the same loca ids), and the locale from the system locale.
    /// </summary>
    public static class CrossPromo
    {
        private static Options options;
        private static bool hasFocus;
        private static bool setUp;
        private static bool gatePending;
        private static ClickTarget lastClick;
        private static LockFocus previousLock;
        private static OnButtonClick previousClick;

        public static void Init(Options _options)
        {
            options = _options;
            if (NewsSystem.instance == null || NewsGUI.instance == null)
            {
                return;
            }

            NewsSystem.instance.appid = options.id;
            NewsSystem.instance.refreshInterval = options.refreshInterval;
            // The save file stays NewsSystem's own (news.sv), which its Start has read already.
            NewsGUI.instance.urlFbBrowser = options.urlFacebookBrowser;
            NewsGUI.instance.urlFbApp = options.urlFacebookApp;

            // What was set up before (NewsWrapper's input lock and click sound) still runs.
            if (setUp == false)
            {
                previousLock = NewsSystem.callbackLock;
                previousClick = NewsSystem.callbackClick;
                setUp = true;
            }
            NewsSystem.Setup(OnRequest, OnLock, OnClick);
        }

        /// <summary>
        /// hide takes the news off the screen, start shows the start button, full opens the news.
        /// Without a news system in the scene nothing happens (as in Init).
        /// </summary>
        public static void SetState(State _state)
        {
            if (NewsSystem.instance == null || NewsGUI.instance == null)
            {
                return;
            }

            if (_state == State.hide)
            {
                NewsSystem.Deactivate();
            }
            else
            {
                NewsSystem.Activate(_state == State.full);
            }
        }

        /// <summary>
        /// Loads a random news banner; gives its texture (null until loaded) and link and returns
        /// its app id, or null while the feed is not ready or empty.
        /// </summary>
        public static string LoadSingleBanner(ref Texture2D _texture, ref string _link)
        {
            if (NewsSystem.IsReady() == false || NewsSystem.entries.Count == 0)
            {
                return null;
            }

            NewsSystem.LoadSingleBanner(-1);
            NewsEntry entry = NewsSystem.GetSingleBanner();
            _texture = entry.banner.texture.texture;
            _link = entry.link;
            return entry.appid;
        }

        // A start or facebook button was pressed: ask for the screen first.
        private static void OnRequest()
        {
            hasFocus = true;
            if (options.requestFocusCallback != null)
            {
                options.requestFocusCallback(OnFocus);
            }
            else
            {
                OnFocus();
            }
        }

        private static void OnFocus()
        {
            if (options.parentalMode)
            {
                // The pressed target opens once the gate is passed (OnLock).
                gatePending = true;
                NewsGUI.SetState(GuiState.popup);
            }
            else
            {
                NewsGUI.OnGetFocus();
            }

            // A target that opens nothing (the facebook link) gives the screen straight back.
            if (NewsGUI.state != GuiState.news && NewsGUI.state != GuiState.popup)
            {
                OnLock(false);
            }
        }

        private static void OnLock(bool _lock)
        {
            if (previousLock != null)
            {
                previousLock(_lock);
            }

            // The gate leaves its popup for the news when passed, for the start button when
            // cancelled. Passed, the pressed target opens; one that is not the news gives the
            // screen back.
            if (gatePending && NewsGUI.state != GuiState.popup)
            {
                gatePending = false;
                if (NewsGUI.state == GuiState.news)
                {
                    NewsGUI.OnGetFocus();
                    if (lastClick != ClickTarget.news)
                    {
                        NewsGUI.SetState(GuiState.start);
                    }
                }
            }

            if (_lock == false && hasFocus)
            {
                hasFocus = false;
                if (options.releaseFocusCallback != null)
                {
                    options.releaseFocusCallback();
                }
            }
        }

        private static void OnClick(ClickTarget _target)
        {
            lastClick = _target;
            if (previousClick != null)
            {
                previousClick(_target);
            }

            if (options.onButtonClickCallback != null)
            {
                options.onButtonClickCallback();
            }
        }
    }
}
