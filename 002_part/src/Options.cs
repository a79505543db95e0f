/*
 * Drives the options screen: mute toggles, contact and privacy links, credits and a build-number
 * label. The first instance becomes the static m_Instance used by OpenOptions and isOpened, and
 * any later instance destroys its own component. Start lays out the three top buttons in equal
 * slots, swaps the mute sprites to match the saved mute state and closes the screen. Opening and
 * closing the screen also hides or shows the menu, the store start button and the cross-promo
 * overlay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

	public class Options : MonoBehaviour
	{
		public Button m_MuteMusic;
		public Button m_MuteSound;		
		public Button m_Contact;
		public Button m_Legal;
		public Button m_Credits;
		public RectTransform m_BackgroundRect;
		public float m_ButtonBorder;
		public Sprite m_MuteMusic2ndStateNormal;
		public Sprite m_MuteMusic2ndStatePressed;
		public Sprite m_MuteSound2ndStateNormal;
		public Sprite m_MuteSound2ndStatePressed;
		public GameObject m_CreditsScreen;
		public Text m_Buildnumber;

		static Options m_Instance = null;

		public void Start()
		{
			if (m_Instance == null)
			{
				m_Instance = this;
				CloseOptions();
				m_Buildnumber.text = Application.version + " " + getBuildVersion();

				if (!Game.isMusicMuted()) {
					// The inspector sprites are the starting look; one swap here flips the button
					// to the other pair when music is not muted.
					SwitchMusic();
				}
				if (!Game.isSoundMuted()) {
					SwitchSound();
				}

				Button[] buttons = new Button[]{m_MuteMusic, m_MuteSound, m_Contact};
				string locaText = LocaManager.GetString ("BUTTON_PRIVACY");
				// Non-breaking spaces stop the privacy label from wrapping at its spaces.
				locaText = locaText.Replace (' ', '\u00A0');
				m_Legal.GetComponentInChildren<Text> (true).text = locaText;

				// Divides the background width, minus both borders, into equal slots and centres
				// each button in one. For example, width 600, border 30 and three buttons give 180
				// per slot, with centres at -180, 0 and 180.
				float buttonWidth = (m_BackgroundRect.rect.width - m_ButtonBorder * 2) / buttons.Length;
				float pos = - m_BackgroundRect.rect.width / 2 + m_ButtonBorder + buttonWidth - buttonWidth / 2;
				foreach (Button b in buttons)
				{
					RectTransform r = b.GetComponent<RectTransform>();
					Vector2 anchors = r.anchoredPosition;
					anchors.x = pos;
					r.anchoredPosition = anchors;
					pos += buttonWidth;
				}
				m_Credits.GetComponentInChildren<Text>(true).text = LocaManager.GetString("BUTTON_CREDITS");
			} 
			else
			{
				UnityEngine.GameObject.Destroy(this);
			}
		}
			

		/// <summary>
		/// Reads the Android package versionCode through AndroidJavaClass; HouseSelection compares
		/// the result with the save's lastSaveVersion.
		/// </summary>
		public static string getBuildVersion() {
	
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");

			string packageName = activity.Call<string>("getPackageName");
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);

			return packageInfo.Get<int>("versionCode").ToString();
		}


		public static void OpenOptions()
		{	
			// Uses the static instance, so Start must have run on an Options object first.
			m_Instance.gameObject.SetActive(true);
			m_Instance.CloseCredits();
			Game.GetMenuController().Hide(true);
			Store.IngameStoreUI.ShowStartButton(false);
			CrossPromoWrapper.Show(false);
		}


		public void CloseOptions()
		{
			// Acts on m_Instance rather than on this component.
			m_Instance.gameObject.SetActive(false);
			Game.GetMenuController().Hide(false);
			Store.IngameStoreUI.ShowStartButton(true);
			CrossPromoWrapper.Show(true);
		}


		public void OpenCredits()
		{
			m_CreditsScreen.SetActive(true);
		}


		public void CloseCredits()
		{
			m_CreditsScreen.SetActive(false);
		}


		public static bool isOpened()
		{
			if (m_Instance == null) {
				return false;
			}
			return m_Instance.gameObject.activeSelf;
		}

		
		public void OpenContact()
		{		
			string email  = "support@publisher.example";
			// The subject is written with %20 for each space because it goes straight into the
			// mailto link.
			string subject = "HorseWorld%203D";
			subject += "%20Google";
			subject += "%20Free";
			subject += "%20"+Application.version;
			string body    = "";
			
			Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
		}


		public void OpenLegal()
		{
			// The locale "de" gets the German privacy page, and every other locale gets the
			// English one.
			if (LocaManager.GetLocale() == "de") {
				Application.OpenURL("http://www.publisher.example/de/datenschutz/");
			} else {
				Application.OpenURL("http://www.publisher.example/en/privacy-policy/");			
			}
		}

		
		public void ToggleMusic()
		{			
			Game.MuteMusic(!Game.isMusicMuted());
			SwitchMusic();
		}


		public void ToggleSound()
		{			
			Game.MuteSound(!Game.isSoundMuted());
			SwitchSound();
		}

		void SwitchMusic()
		{
			// Swaps the current normal and pressed sprites with the stored second pair, so each
			// call toggles between the two looks; the highlighted sprite follows the normal one.
			Sprite tempNormal = m_MuteMusic.GetComponent<Image>().sprite;
			Sprite tempPressed = m_MuteMusic.spriteState.pressedSprite;
			
			SpriteState sp = m_MuteMusic.spriteState;
			
			m_MuteMusic.GetComponent<Image>().sprite = m_MuteMusic2ndStateNormal;
			sp.highlightedSprite = m_MuteMusic2ndStateNormal;
			sp.pressedSprite = m_MuteMusic2ndStatePressed;		
			
			m_MuteMusic.spriteState = sp;
			
			m_MuteMusic2ndStateNormal = tempNormal;
			m_MuteMusic2ndStatePressed = tempPressed;
		}


		void SwitchSound()
		{
			// Performs the same swap as SwitchMusic, for the sound button.
			Sprite tempNormal = m_MuteSound.GetComponent<Image>().sprite;
			Sprite tempPressed = m_MuteSound.spriteState.pressedSprite;
			
			SpriteState sp = m_MuteSound.spriteState;
			
			m_MuteSound.GetComponent<Image>().sprite = m_MuteSound2ndStateNormal;
			sp.highlightedSprite = m_MuteSound2ndStateNormal;
			sp.pressedSprite = m_MuteSound2ndStatePressed;		
			
			m_MuteSound.spriteState = sp;
			
			m_MuteSound2ndStateNormal = tempNormal;
			m_MuteSound2ndStatePressed = tempPressed;
		}
	}
