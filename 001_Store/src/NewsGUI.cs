/*
 * Draws two start buttons that slide onto and off the screen and a full-screen, scrollable list of
 * news banners that fades in over a dark background. The static state, changed only through
 * SetState, drives everything: Update moves the button slide counter and the overlay alpha toward
 * the values that state asks for and computes the scroll offset, and OnGUI draws from those
 * values. A start-button press records clickTarget and either calls NewsSystem.callbackRequest or
 * calls OnGetFocus directly, which then acts on the recorded target. Finger moves from
 * FingerHelper feed the inertial scrolling.
 */
using UnityEngine;
using News;

public class NewsGUI : FingerHelper 
{
	// for public use
	public float bgAlpha = 0.7f;
	public float fadeTime = 0.6f;
	public float buttonFadeDelay = 1f;
	public float dampingFactor = 1f;
	public float sensitivity = 1.8f;
	public float smooth = 0.8f;
	public float btnPosSpeed = 2f;
	
	public bool animate = true;
	
	public GUIStyle styleBtnStart;
	public GUIStyle styleCounterStart;
	public GUIStyle styleBtnStartFacebook;
	public GUIStyle styleBtnBack;
	public GUIStyle styleBtnFacebook;
	public GUIStyle styleBannerTitle;
	public Texture2D texBG;
	public Texture2D texBannerEmpty;
	public GUIStyle styleBtnLink;
	
	// for internal use
	private ClickTarget clickTarget;
	
	public string urlFbApp;
	public string urlFbBrowser;
	
	/// <summary>
	/// Index of the entry OnGetFocus opens for a link target.
	/// </summary>
	private int clickedIndex = -1;
	
	private float scrolling;
	
	private Rect rectBtnExit;
	private Rect rectBtnFacebookNews;
	private Rect rectBG;	
	private Rect rectBannerEmpty = new Rect(0f, 0f, 768f,256f);
	
	private float btnFadeOutTimeMax;
	/// <summary>
	/// Slide position of the start buttons: 1 is fully shown, 0 or below is off screen, and values
	/// further below zero count down the delay before the component disables itself.
	/// </summary>
	private float counterBtnPos = -2f;
	private float speed;
	/// <summary>
	/// Overlay opacity from 0 to 1; the overlay is drawn only while it is above 0.
	/// </summary>
	private float alpha = 0f;
	private float bannerHeight;
	
	private bool scrollingActive = false;
	
	/// <summary>
	/// Scroll step in scaled units applied each frame, kept after the finger lifts to give inertia.
	/// </summary>
	private float delta;
	/// <summary>
	/// Factor from 1 down to 0 that fades the inertial scroll step once no finger is moving.
	/// </summary>
	private float damping;
	
	private string textBtnStd;
	private string textBtnParental;
	private string textBannerTitle;
	
	private static ParentalPopup parentalPopup;
	
	public static bool hide = false;

	public Rect rectBtnStart { get; private set; }
	public Rect rectCounterStart { get; private set; }
	public Rect rectBtnStartFacebook { get; private set; }
	
	public static GuiState state { get; private set; }
	
	public	static NewsGUI instance { get; private set; }

	//---------------------------------------------------------------------------
	public void Awake()
	{
		instance = this;

		parentalPopup = (ParentalPopup) this.GetComponent( typeof(ParentalPopup) );
		parentalPopup.enabled = false;

		alpha = 0;
		state = GuiState.off;
		
		// With the default fadeTime of 0.6 the overlay takes 0.6 seconds to fade fully in or out;
		// a non-positive fadeTime falls back to one second.
		speed = (fadeTime > 0f) ? 1f / fadeTime : 1f;
		
		// Lower bound for the slide counter. With the defaults, -1 - 1 = -2, multiplied in Update
		// by btnPosSpeed 2 gives -4, so the counter runs from 1 to -4 in 2.5 seconds: 0.5 seconds
		// of sliding and 2 seconds of waiting.
		btnFadeOutTimeMax = -1f - buttonFadeDelay;
		
		// Without a preset height each banner row takes the fixed height of the link button style.
		if(bannerHeight <= 0f) {
			bannerHeight = styleBtnLink.fixedHeight;
		}

		// The start-button rects read GuiScaling sizes, so those must already be computed when
		// this runs.
		InitGUI();
	}

	public void Start ()
	{
		// Given in real pixels and one pixel larger on every side, since the background is drawn
		// before the scaling matrix is set.
		rectBG = new Rect(-1f, -1f, GuiScaling.realWidth + 2f, GuiScaling.realHeight + 2f);
		rectBtnExit = new Rect(GuiScaling.scaledWidth - styleBtnBack.fixedWidth - styleBtnBack.margin.right,
			styleBtnBack.margin.top,
			styleBtnBack.fixedWidth,
			styleBtnBack.fixedHeight);	
		rectBtnFacebookNews = new Rect(GuiScaling.scaledWidth - styleBtnFacebook.fixedWidth - styleBtnFacebook.margin.right,
			GuiScaling.scaledHeight - styleBtnFacebook.fixedHeight - styleBtnFacebook.margin.bottom,
			styleBtnFacebook.fixedWidth,
			styleBtnFacebook.fixedHeight);	
			
		styleBtnStart.font = FontManager.GetFont( FontType.bold );
		styleCounterStart.font = FontManager.GetFont( FontType.counter );
		styleBannerTitle.font = FontManager.GetFont( FontType.universal );
		
		textBtnStd = LocaManager.GetString( "BUTTON_NEWS" );
		textBtnParental = LocaManager.GetString( "PARENTAL_BUTTON" );
		textBannerTitle = LocaManager.GetString( "NEWS_HEADER" );
	}
	
	private void OnDisable()
	{
		scrollingActive = false;
	}

	//---------------------------------------------------------------------------
	protected override void OnFingerMove(int _fingerIndex, Vector2 _position, Vector2 _delta )
	{
		scrollingActive = true;
		// The sign is inverted and the value divided by the scale factor so the list follows the
		// finger in scaled units; damping is reset so the full step applies while dragging.
		delta = -_delta.y / GuiScaling.factor;

		damping = 1f;
	} 
	protected override void OnFingerUp( int _fingerIndex, Vector2 _position )
	{
		scrollingActive = false;
	}
	
	//---------------------------------------------------------------------------
	private void Update()
	{
		UpdateFingers();

		if(animate) {
			// standard button fade in / fade out
			if(counterBtnPos > btnFadeOutTimeMax * btnPosSpeed && state != GuiState.start) {
				counterBtnPos -= btnPosSpeed * Time.deltaTime;
				
				if(counterBtnPos <= btnFadeOutTimeMax * btnPosSpeed) {
					instance.enabled = (state != GuiState.off);
					counterBtnPos = btnFadeOutTimeMax * btnPosSpeed;
				}
			} else if(counterBtnPos < (1f) && state == GuiState.start) {
				counterBtnPos = Mathf.Clamp(counterBtnPos + btnPosSpeed * Time.deltaTime, btnFadeOutTimeMax, 1f );	
			}
		} else {
			// Without animation the buttons jump straight to hidden or shown.
			bool hideButtons = (state == GuiState.off) || state == GuiState.news;
			counterBtnPos = (hideButtons) ? 0f : 1f;
		}
		// news fade in / fade out

		if(state == GuiState.news && alpha < 1f) {
			alpha += Time.deltaTime * speed;
			
			if(alpha > 1f) {
				alpha = 1f;
			}
		} else if(state != GuiState.news && alpha > 0f) {
			alpha -= Time.deltaTime * speed;
			
			if(alpha < 0f) {
				alpha = 0f;
			}
		}
		
		if(state == GuiState.news) {	
			// Total content height: all banner rows, a margin above and below each row (one more
			// margin than rows), plus the title. For 5 rows of 256 with margins 10 and 10 and a
			// 60-high title with top margin 20 this is 1280 + 120 + 80 = 1480.
			float height = bannerHeight * NewsSystem.entries.Count + (styleBtnLink.margin.top + styleBtnLink.margin.bottom) * (NewsSystem.entries.Count+1) + styleBannerTitle.margin.top + styleBannerTitle.fixedHeight;
			
			// Short content is centered vertically; otherwise the offset is clamped so the list
			// neither leaves a gap at the top nor scrolls past its end, e.g. between -712 and 0
			// for 1480 on a 768-high scaled screen.
			if(height  < GuiScaling.scaledHeight) {
				scrolling = (GuiScaling.scaledHeight - height) * 0.5f;
			} else {
				scrolling = Mathf.Clamp(scrolling + delta * damping, -(height - GuiScaling.scaledHeight) ,0);	
			}
			
			// Steps under one unit are dropped; larger steps fade at dampingFactor per second once
			// the finger is lifted, so with the default 1 the scrolling stops within a second.
			if(Mathf.Abs(delta) < 1f) {
				delta = 0f;
			} else if(!scrollingActive) {
				damping = Mathf.Clamp01(damping - Time.deltaTime * dampingFactor);
			}
		}
	}
	
	//---------------------------------------------------------------------------
	private void OnGUI() 
	{
		if(hide) {
			return;
		}
		
		if(counterBtnPos > 0f) 
		{
			GuiScaling.SetScaling(true);

			Rect rect = new Rect(rectBtnStart);
			// The news button drops below its place by up to its height plus 50 as the counter
			// falls, and the counter label is shown only once the button is fully in.
			rect.y += (1f - counterBtnPos) * (rectBtnStart.height + 50f);
			
			if( GUI.Button(rect, textBtnStd, styleBtnStart) ) {
				clickTarget = ClickTarget.news;
				if(News.NewsSystem.callbackRequest != null) {
					News.NewsSystem.callbackRequest();
				} else {
					OnGetFocus();
				}
			}
			
			if(NewsSystem.numNewNews > 0 && counterBtnPos > 0.99f) {
				GUI.Label(rectCounterStart, NewsSystem.numNewNews.ToString(), styleCounterStart );			
			}
		
			rect = new Rect(rectBtnStartFacebook);
			// The Facebook start button slides the other way, up off the top edge.
			rect.y -= (1f - counterBtnPos) * (rectBtnStartFacebook.height + 50f);
				
			if(GUI.Button(rect, string.Empty, styleBtnStartFacebook)) {

				clickTarget = ClickTarget.facebook;
				if(News.NewsSystem.callbackRequest != null) {
					News.NewsSystem.callbackRequest();
				} else {
					OnGetFocus();
				}
			}
			
			GuiScaling.SetScaling(false);
		}

		if(alpha > 0f) 
		{
			GUI.depth = 0;
				
			GUI.color = new Color(0, 0, 0, alpha * bgAlpha);
			// The dark background is drawn in real pixels and scaled by bgAlpha, so at full fade
			// it is 70% opaque with the default.
			GUI.DrawTexture( rectBG, texBG );

			GUI.color = new Color(1, 1, 1, alpha);
			GuiScaling.SetScaling(true);
			float x = (GuiScaling.scaledWidth - 768f) * 0.5f + styleBtnLink.margin.left;
			string text = string.Empty;
			
			Rect rect = new Rect((GuiScaling.scaledWidth - styleBannerTitle.fixedWidth) * 0.5f, styleBannerTitle.margin.top + scrolling, styleBannerTitle.fixedWidth, styleBannerTitle.fixedHeight);
				
			GUI.Label( rect, textBannerTitle, styleBannerTitle);
		
			float y = scrolling + styleBannerTitle.margin.top + styleBannerTitle.fixedHeight;
			for(int i=0; i<NewsSystem.entries.Count; ++i) {

				// Each row is a 768-wide clipping group centered on the scaled screen; the banner
				// rect inside it can be larger than the group, so only part of the image shows.
				GUI.BeginGroup(new Rect(x, y + bannerHeight * i + (float)styleBtnLink.margin.bottom * (i + 1), 768f, bannerHeight));

				if(NewsSystem.entries[i].banner.texture.texture != null) {
					// The shared link style is changed for every row, so each button takes the
					// size and image of its own banner; rows without a loaded texture show a
					// placeholder and the app id.
					styleBtnLink.normal.background = NewsSystem.entries[i].banner.texture.texture;
					styleBtnLink.fixedWidth = NewsSystem.entries[i].banner.rect.width;
					styleBtnLink.fixedHeight = NewsSystem.entries[i].banner.rect.height;
					text = string.Empty;
					rect = NewsSystem.entries[i].banner.rect;
				} else {
					styleBtnLink.normal.background = texBannerEmpty;
					styleBtnLink.fixedWidth = 768f;
					styleBtnLink.fixedHeight = 256f;
					text = NewsSystem.entries[i].appid;
					rect = rectBannerEmpty;
				}
				
				// Clicks count only in the news state and while no drag is in progress, so a
				// fading list or a scroll does not open a link.
				if(GUI.Button(rect, text, styleBtnLink) && state == GuiState.news && scrollingActive == false ) {
					
					Application.OpenURL(NewsSystem.entries[i].link);
					if(News.NewsSystem.callbackClick != null) {
						News.NewsSystem.callbackClick(ClickTarget.link);
					}
				}

				GUI.EndGroup();
			}
			
			GUI.depth = 0;
			// Closing returns to the start state, which slides the start buttons back in while the
			// overlay fades out.
			if( GUI.Button( rectBtnExit, string.Empty, styleBtnBack) && state == GuiState.news) {
				SetState( GuiState.start );
				if(News.NewsSystem.callbackClick != null) {
					News.NewsSystem.callbackClick(ClickTarget.close);
				}
			}
			
			if( GUI.Button( rectBtnFacebookNews, string.Empty, styleBtnFacebook) && state == GuiState.news ) {
				NewsGUI.ShowFacebook();
				if(News.NewsSystem.callbackClick != null) {
					News.NewsSystem.callbackClick(ClickTarget.facebook);
				}
			}

			GuiScaling.SetScaling(false);
			GUI.color = Color.white;	
		}
		
		if(parentalPopup.enabled == true) { parentalPopup.Draw(); }
	}
	
	//---------------------------------------------------------------------------
	public static void OnGetFocus()
	{
		switch( instance.clickTarget ) {
			case ClickTarget.link:
				Application.OpenURL(NewsSystem.entries[instance.clickedIndex].link);
				if(News.NewsSystem.callbackClick != null){
					News.NewsSystem.callbackClick(ClickTarget.link);
				}

				FlurryHandler.LogEvent("NewsClicked");
			break;
			
				case ClickTarget.facebook:
				ShowFacebook();
				if(News.NewsSystem.callbackClick != null){
					News.NewsSystem.callbackClick(ClickTarget.facebook);
				}
			break;
			
				case ClickTarget.news:
				// The news case activates the news system before switching state so the list is
				// prepared when the overlay starts to fade in.
				NewsSystem.Activate( true );		
				SetState( GuiState.news );				
			break;
		}
	}
	
	//------------------------------------------------------------------------------
	public static void DrawStartButtons()
	{

	}

	//------------------------------------------------------------------------------
	public static void SetState( GuiState _state )
	{
		// Setting the current state again does nothing, so no callback runs twice.
		if(state == _state) {
			return;
		}

		state = _state;
		
		if(state == GuiState.news) {
			if(instance.alpha == 0) {
				// A tiny nonzero alpha makes OnGUI draw the overlay in the same frame and makes
				// NewsVisible report true at once.
				instance.alpha = 0.0001f;
			}
		} else if(state == GuiState.popup) {
			FlurryHandler.LogEvent("ParentalPopup");
			parentalPopup.enabled = true;
		}
		
		if(state != GuiState.off) {
			// The component may have switched itself off after a fade-out, so it is switched on
			// again for any visible state.
			instance.enabled = true;
		}

		if (NewsSystem.callbackLock != null)
			NewsSystem.callbackLock (((state == GuiState.news) || (state == GuiState.popup)));
		else Debug.Log ("NewsSystem: no callbackLock set");
	}

	public static bool NewsVisible()
	{
		return (state == GuiState.news && instance.alpha > 0);
	}
	
	public static void ShowFacebook()
	{
		Debug.Log("loading facebook link directly in browser on android");
		Application.OpenURL( instance.urlFbBrowser );

		FlurryHandler.LogEvent("FacebookButton");
	}
	
	private void InitGUI()
	{
		// The news start button sits centered on the bottom edge, its counter is offset from it by
		// the counter style's margins, and the Facebook start button sits in the top-right corner.
		rectBtnStart = new Rect(
			(GuiScaling.scaledWidth - styleBtnStart.fixedWidth) * 0.5f, 
			GuiScaling.scaledHeight - styleBtnStart.fixedHeight, 
			styleBtnStart.fixedWidth,
			styleBtnStart.fixedHeight);

		rectCounterStart = new Rect(rectBtnStart.x + styleCounterStart.margin.left, 
			rectBtnStart.y + styleCounterStart.margin.top, 
			styleCounterStart.fixedWidth, 
			styleCounterStart.fixedHeight);
		
		rectBtnStartFacebook = new Rect(GuiScaling.scaledWidth - styleBtnStartFacebook.fixedWidth - styleBtnStartFacebook.margin.right,
			styleBtnStartFacebook.margin.top, 
			styleBtnStartFacebook.fixedWidth, 
			styleBtnStartFacebook.fixedHeight);
	}

	public static void OnCloseParentalPopup( GuiState _state )
	{
		// Also when closed from outside (the back key), the popup slides out and switches off.
		parentalPopup.Hide();
		SetState( _state );
	}
}
