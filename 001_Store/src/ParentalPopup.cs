/*
 * A parental gate popup that slides in from the right and lets the news open only after its OK
 * button is held for confirmDuration seconds. Finger events capture one finger that touched OK.
 * Update counts down while that finger stays inside the button and restarts the count when it
 * leaves or lifts. Reaching zero, or tapping close, tells NewsGUI which state to go to and slides
 * the popup out. The component then disables itself, and OnEnable resets it for the next time.
 */
using UnityEngine;

public class ParentalPopup : FingerHelper
{
	public GUIStyle stylePopup;
	public GUIStyle stylePopupClose;
	public GUIStyle stylePopupCounter;
	public GUIStyle stylePopupOk;
	
	private Rect rectPopup;
	private Rect rectPopupClose;
	private Rect rectPopupCounter;
	private Rect rectPopupOk;
	private Rect rectPopupOkAbs;
	
	private string buttonText;
	private string popupText;
	
	/// <summary>
	/// Slide position, from 0 (off screen to the right) to 1 (in place).
	/// </summary>
	private float counter = 0.0f;
	private bool show = true;
	
	/// <summary>
	/// Just under 5 so that the label, (int)confirmCounter + 1, starts at 5 rather than 6 and
	/// counts from 5 down to 1.
	/// </summary>
	public float confirmDuration = 4.9999f;
	private int fingerIndex = -1;
	private float confirmCounter = 99.0f;
	private Vector2 posFinger;
	
	private void Awake()
	{
		confirmCounter = confirmDuration;
	}
	
	// Use this for initialization
	private void Start()
	{
		InitGUI();

		stylePopup.font = FontManager.GetFont(FontType.universal);
		stylePopupCounter.font = FontManager.GetFont(FontType.universal);
		stylePopupOk.font = FontManager.GetFont(FontType.universal);

		popupText = LocaManager.GetString("PARENTAL_INFO");
		buttonText = LocaManager.GetString("PARENTAL_CONFIRM");
	}
	
	private void OnEnable()
	{
		confirmCounter = confirmDuration;
		fingerIndex = -1;
		
		counter = 0.0f;
		show = true;
	}
	
	/// <summary>
	/// Only the first finger that lands on OK is tracked; other fingers are ignored until it lifts.
	/// </summary>
	protected override void OnFingerDown(int _fingerIndex, Vector2 _position)
	{
		if (fingerIndex == -1)
		{
			if (GuiScaling.IsFingerInScaledRect(_position, rectPopupOkAbs) == true)
			{
				fingerIndex = _fingerIndex;
			}
		}
	}
	
	protected override void OnFingerUp(int _fingerIndex, Vector2 _position)
	{
		if (fingerIndex == _fingerIndex)
		{
			confirmCounter = confirmDuration;
			fingerIndex = -1;
		}
	}
	
	protected override void OnFingerHoldDown(int _fingerIndex, Vector2 _position)
	{
		if (fingerIndex == _fingerIndex)
		{
			posFinger = _position;
		}
	}
	
	private void Update()
	{
		UpdateFingers();
		
		if (show == true)
		{
			if (counter < 1.0f)
			{
				// At 2 per second, sliding in or out takes half a second.
				counter = Mathf.Clamp01(counter + 2.0f * Time.deltaTime);
			}
		}
		else
		{
			if (counter > 0.0f)
			{
				counter -= 2.0f * Time.deltaTime;
				if (counter <= 0.0f)
				{
					// Disabling stops Update until the next enable, which resets the popup.
					enabled = false;
				}
			}
		}

		if (fingerIndex >= 0)
		{
			// Uses the latest hold position; leaving the button restarts the full count.
			if (GuiScaling.IsFingerInScaledRect(posFinger, rectPopupOkAbs, true) == true)
			{
				confirmCounter -= Time.deltaTime;
				Debug.Log("in " + confirmCounter);
			}
			else
			{
				confirmCounter = confirmDuration;
				Debug.Log("out " + confirmCounter);
			}
		}
		
		// show keeps this from closing twice while the popup slides out.
		if (confirmCounter <= 0.0f && show == true)
		{
			NewsGUI.OnCloseParentalPopup(News.GuiState.news);
			show = false;
		}
	}
	
	/// <summary>
	/// Uses IMGUI calls, so it must run inside an OnGUI pass.
	/// </summary>
	public void Draw()
	{
		GuiScaling.SetScaling(true);
		
		// Moves from the right edge at counter 0 to the centred x at counter 1.
		float xOffset = rectPopup.x * counter + GuiScaling.scaledWidth * (1.0f - counter);
		
		GUI.BeginGroup(new Rect(xOffset, rectPopup.y, rectPopup.width, rectPopup.height), popupText, stylePopup);
		int depth = GUI.depth;
		GUI.depth = 10;
		
		if (fingerIndex >= 0)
		{
			GUI.Label(rectPopupCounter, "" + ((int)confirmCounter + 1), stylePopupCounter);
		}
		
		if (GUI.Button(rectPopupClose, string.Empty, stylePopupClose) == true && show == true)
		{
			NewsGUI.OnCloseParentalPopup(News.GuiState.start);
			FlurryHandler.LogEvent("CloseParentalPopup");
			show = false;
		}
		
		// The return value is ignored; the press is handled by the finger hold in Update.
		GUI.Button(rectPopupOk, buttonText, stylePopupOk);
		
		GUI.depth = depth;
		GUI.EndGroup();
		
		GuiScaling.SetScaling(false);
	}
	
	private void InitGUI()
	{
		rectPopup = new Rect((GuiScaling.scaledWidth - stylePopup.fixedWidth) * 0.5f - stylePopup.margin.right, (GuiScaling.scaledHeight - stylePopup.fixedHeight) * 0.5f - stylePopup.margin.bottom, stylePopup.fixedWidth, stylePopup.fixedHeight);
		
		rectPopupClose = new Rect(rectPopup.width - stylePopupClose.fixedWidth - stylePopupClose.margin.right, stylePopupClose.margin.top, stylePopupClose.fixedWidth, stylePopupClose.fixedHeight);
		rectPopupCounter = new Rect((rectPopup.width - stylePopupCounter.fixedWidth) * 0.5f - stylePopupClose.margin.right, stylePopupCounter.margin.top, stylePopupCounter.fixedWidth, stylePopupCounter.fixedHeight);
		rectPopupOk = new Rect((rectPopup.width - stylePopupOk.fixedWidth) * 0.5f - stylePopupClose.margin.right, stylePopupOk.margin.top, stylePopupOk.fixedWidth, stylePopupOk.fixedHeight);
		
		// OK button in screen space for the touch test, using the final popup x rather than the
		// sliding one.
		rectPopupOkAbs = new Rect(rectPopupOk.x + rectPopup.x, rectPopupOk.y + rectPopup.y, rectPopupOk.width, rectPopupOk.height);
	}
	
	public void SetTexts(string _popupText, string _buttonText)
	{
		buttonText = _buttonText;
		popupText = _popupText;
	}
	
	public void Hide()
	{
		show = false;
	}
	
}
