/*
 * Tests sound and the smaller services, each in a tiny level built by Level<T>. That level holds a
 * main camera, a Game object with LocaManager and FlurryHandler, and one object with the component
 * under test. T is configured before it wakes, and one frame has run before it is returned. Log
 * captures console output for the analytics and ad tests. QualityName reads the private static
 * level field of QualitySettings by reflection. The Job tests instead boot the whole game through
 * TestHost and drive it with scripted commands.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestHost;

/// <summary>Sound (effects, music, ambience) and the smaller services: rate-my-app, online tester,
/// quality setter, XML reader and the UI kit's buttons and focus.</summary>
public class ServicesTests
{
	/// <summary>A level holding one object with component T, set up before it wakes; the first
	/// frame has run.</summary>
	static T Level<T>(System.Action<T> setup = null, string data = null) where T : Component
	{
		EngineHost.Reset();
		// Passing the same data folder again lets what was stored under it survive the Reset; the
		// rate test relies on this for its start count.
		EngineHost.DataPath = data ?? NewFolder();
		T result = null;
		EngineHost.RegisterLevel(0, "test", () =>
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			GameObject game = new GameObject("Game");
			game.AddComponent<LocaManager>().supportedLocales = new[] { "en" };
			game.AddComponent<FlurryHandler>();
			result = new GameObject(typeof(T).Name).AddComponent<T>();
			setup?.Invoke(result);
		});
		EngineHost.LoadLevel(0);
		EngineHost.Frame();
		return result;
	}

	/// <summary>What the action writes to standard output (the engine stand-in's log lines).</summary>
	static string Log(System.Action action)
	{
		// The original writer is restored in finally, so a failing action still sends later output
		// back to the console.
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try { action(); }
		finally { System.Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>
	/// The private static level is used as an index into QualitySettings.names, to give the level's
	/// name.
	/// </summary>
	static string QualityName() { return QualitySettings.names[(int)typeof(QualitySettings).GetField("level", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)]; }

	/// <summary>
	/// A mono clip at 1000 samples per second, so seconds × 1000 samples; for example 30 s gives
	/// 30000 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds = 30f) { return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false); }

	// --- sound ---

	[Fact]
	public void MusicFadesWithScaledTimeAndStopsWhenFadedOut()
	{
		MusicTheme music = Level<MusicTheme>(m => m.music = Clip("theme"));
		AudioSource source = music.GetComponentInChildren<AudioSource>();

		// About half volume after 39 frames. Holding there at time scale 0 shows the fade runs on
		// scaled time; 60 more frames at normal speed reach full volume.
		music.FadeIn();
		EngineHost.RunFrames(39);
		Assert.InRange(source.volume, 0.49f, 0.51f);
		Time.timeScale = 0f;
		EngineHost.RunFrames(30);
		Assert.InRange(source.volume, 0.49f, 0.51f);
		Time.timeScale = 1f;
		EngineHost.RunFrames(60);
		Assert.Equal(1f, source.volume);

		// After fading out to 0, the source must also stop playing.
		music.FadeOut();
		EngineHost.RunFrames(80);
		Assert.Equal(0f, source.volume);
		Assert.False(source.isPlaying);
	}

	[Theory]
	[InlineData(7f, 7f, "first")]
	[InlineData(12f, 12f, "second")]
	[InlineData(50f, 50f, "default")]
	public void AmbienceCrossFadesIntoTheFirstAreaHoldingTheCamera(float x, float z, string clip)
	{
		AtmoSoundPlayer atmo = Level<AtmoSoundPlayer>(a =>
		{
			a.defaultAtmo = Clip("default");
			a.soundAreas.Add(new AtmoSoundArea { rects = new List<Rect> { new Rect(0, 0, 10, 10) }, clip = Clip("first") });
			a.soundAreas.Add(new AtmoSoundArea { rects = new List<Rect> { new Rect(5, 5, 10, 10) }, clip = Clip("second") });
		});
		Camera.main.transform.position = new Vector3(x, 10f, z);

		atmo.SetActive(true);
		EngineHost.RunFrames(90);

		// After 90 frames the cross-fade has finished: exactly one source is still playing, at
		// full volume.
		AudioSource[] playing = atmo.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).ToArray();
		Assert.Equal(clip, playing.Single().clip.name);
		Assert.Equal(1f, playing[0].volume);
	}

	// --- services ---

	[Theory]
	[InlineData(0, 0)]
	[InlineData(1, 999)]
	public void RatePromptComesAfterNStartsAndTheAnswerSetsTheCounting(int button, int countAfter)
	{
		string data = NewFolder();
		// Each pass loads a new level in the same data folder, so RateMyApp counts three starts
		// and asks only on the third. The answer sets the stored count: 0 for button 0 and 999 for
		// button 1.
		for (int start = 1; start <= 3; start++)
		{
			Level<RateMyApp>(r => { r.showRatePopupAfterNStarts = 3; r.name = "RateMyApp"; AndroidDevice.RateDialogButton = button; }, data);
			Assert.Equal(start == 3, AndroidDevice.LastDialog == "Rate this game: Do you like the game? Please rate it!");
		}

		Assert.Equal(countAfter, PlayerPrefs.GetInt("RateMyAppStarts"));
	}

	[Fact]
	public void RateTesterButtonAsksAndTakesTheAnswerItself()
	{
		Level<RateMyApp>(r => AndroidDevice.RateDialogButton = 2);
		new GameObject("RateMyAppPluginTester").AddComponent<RateMyAppPluginTester>();
		EngineHost.Frame();

		// The click hits the tester's button. With answer 2, the count of 1 from the single level
		// start stays as it is.
		EngineHost.GuiClick(new Vector2(300, 225));
		EngineHost.Frame();
		Assert.StartsWith("Rate this game", AndroidDevice.LastDialog);
		Assert.Equal(1, PlayerPrefs.GetInt("RateMyAppStarts"));
	}

	/// <summary>Registers with the online tester from its Awake, after a callback that removes
	/// itself when called.</summary>
	class OnlineListener : MonoBehaviour
	{
		internal readonly List<bool> calls = new List<bool>();

		void Awake()
		{
			// The first callback removes itself from inside its own call. The second, registered
			// after it, must still receive every change.
			OnlineStateChangeDelegate once = null;
			once = online => OnlineTester.RemoveCallback(once);
			OnlineTester.AddCallback(once);
			OnlineTester.AddCallback(calls.Add);
		}
	}

	[Fact]
	public void OnlineCallbacksAndConditionalObjectsFollowReachabilityChangesOnly()
	{
		GameObject shown = null;
		OnlineListener listener = null;
		Level<OnlineTester>(t =>
		{
			shown = new GameObject("OnlineOnly");
			ConditionalActive conditional = t.gameObject.AddComponent<ConditionalActive>();
			conditional.type = ConditionalActiveType.online;
			conditional.objects = new[] { shown };
			listener = t.gameObject.AddComponent<OnlineListener>();
		});
		List<bool> calls = listener.calls;

		EngineHost.RunFrames(3);
		Assert.True(shown.activeSelf);
		EngineHost.InternetReachability = NetworkReachability.NotReachable;
		EngineHost.RunFrames(3);
		Assert.False(shown.activeSelf);
		EngineHost.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		EngineHost.RunFrames(3);

		// Nothing is reported at startup, only one call per reachability change, and the
		// self-removing callback does not stop calls.Add from getting both.
		Assert.Equal(new[] { false, true }, calls);
	}

	[Theory]
	[InlineData(640, 480, "low")]
	[InlineData(1024, 768, "medium")]
	[InlineData(1280, 720, "high")]
	public void QualityLevelFollowsTheScreenSize(int width, int height, string level)
	{
		EngineHost.Reset();
		EngineHost.ScreenWidth = width;
		EngineHost.ScreenHeight = height;
		// QualitySetter sets the level as soon as it is added, with no frame run. 640×480 gives
		// low, 1024×768 medium and 1280×720 high.
		new GameObject("QualitySetter").AddComponent<QualitySetter>();

		Assert.Equal(level, QualityName());
	}

	[Fact]
	public void XmlReaderAnswersAttributeTextAndListPaths()
	{
		XMLFileReader reader = new GameObject("Reader").AddComponent<XMLFileReader>();
		XMLNode node = reader.GetXMLFromTextAsset(new TextAsset("<root kind='horses'><item>Pony</item><item>Mustang</item></root>"));

		// A path alternates element name and index, separated by '>'. It ends in @name for an
		// attribute or in _text for the element's text.
		Assert.Equal("horses", node.GetValue("root>0>@kind"));
		Assert.Equal("Mustang", node.GetValue("root>0>item>1>_text"));
		Assert.Equal(2, node.GetNodeList("root>0>item").Count);
		// GetXMLFromFile loads the named resource, here the English localisation file.
		Assert.Equal("en", reader.GetXMLFromFile("xml/loca_en").GetValue("language>0>@id"));
	}

	// --- UI kit ---

	public class Receiver : MonoBehaviour
	{
		public EventInfo info;
		public void OnClicked(EventInfo _info) { info = _info; }
	}

	[Fact]
	public void ButtonClickReachesItsListenerUnlessDisabled()
	{
		Receiver receiver = Level<Receiver>();
		GameObject go = new GameObject("Button");
		// The button sits at (100, 100) with a 200×100 texture. The same point, inside it, is
		// clicked both times, so only the button state differs between the two clicks.
		go.AddComponent<UIElement>().position = new Vector2(100, 100);
		UIButton button = go.AddComponent<UIButton>();
		button.textureIdle = new Texture2D(200, 100);
		EventListener listener = go.AddComponent<EventListener>();
		listener.target = receiver.gameObject;
		listener.callback = "OnClicked";
		// The listener calls the named method on its target. The EventInfo it passes carries the
		// listener as caller and this userData.
		listener.userData.intData = 7;
		EngineHost.Frame();

		button.SetState(ButtonState.Disabled);
		EngineHost.GuiClick(new Vector2(200, 618));
		EngineHost.Frame();
		Assert.Null(receiver.info);

		button.SetState(ButtonState.Idle);
		EngineHost.GuiClick(new Vector2(200, 618));
		EngineHost.Frame();
		Assert.Same(listener, receiver.info.caller);
		Assert.Equal(7, receiver.info.userData.intData);
	}

	class Handler : IFocusHandler
	{
		public int focused;
		public void OnGetFocus() { focused++; }
	}

	[Fact]
	public void FocusGoesToEqualOrHigherPriorityAndNotWhileLocked()
	{
		Handler camera = new Handler(), popup = new Handler();
		// While locked, a request is dropped rather than queued: unlocking does not deliver it.
		FocusManager.SetLocked(true);
		FocusManager.RequestFocus(camera, FocusPriority.CameraMovement);
		Assert.Equal(0, camera.focused);
		FocusManager.SetLocked(false);

		FocusManager.RequestFocus(camera, FocusPriority.CameraMovement);
		FocusManager.RequestFocus(popup, FocusPriority.UIObject);
		// The popup's UIObject request takes focus from the camera. The camera's later
		// InteractiveObject request does not take it back, so that priority ranks lower.
		FocusManager.RequestFocus(camera, FocusPriority.InteractiveObject);
		Assert.Equal(1, camera.focused);
		Assert.Equal(1, popup.focused);

		// Releasing the popup leaves nobody focused; the camera has to ask again.
		FocusManager.ReleaseFocus(popup);
		Assert.True(FocusManager.IsFocusEmpty());
		FocusManager.RequestFocus(camera, FocusPriority.CameraMovement);
		Assert.Equal(2, camera.focused);
		// The camera is released at the end so that FocusManager's focus is empty again for other
		// tests.
		FocusManager.ReleaseFocus(camera);
	}

	// --- jobs from the start program ---

	static AudioSource[] Playing(string root)
	{
		// Sources that are playing anywhere under the objects with this name.
		return EngineHost.SceneObjects.Where(g => g.name == root).SelectMany(g => g.GetComponentsInChildren<AudioSource>()).Where(s => s.isPlaying).ToArray();
	}

	[Fact]
	public void JobSoundEffectsAmbienceAndMute()
	{
		Boot();
		// The news back button's click sound plays on the main camera's AudioSource.
		Run("wait 2", "gui 512 738", "hold 512 314 5.5", "gui 992 32"); // the news back button clicks
		Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);
		Run("wait 1", "click PlayButton", "click Slot1Button", "wait 3", "click ContinueButton");
		Assert.Equal("FarmAtmo", Playing("Atmo").Single().clip.name);
		// Dragging moves the camera into the stable's sound area, and the ambience switches clips
		// there.
		Run("drag 300 400 900 400", "wait 2"); // the camera moves over the stable's sound area
		Assert.Equal("StableAtmo", Playing("Atmo").Single().clip.name);

		Run("click OptionsButton", "click MuteSoundButton", "click CloseOptionsButton");
		Assert.Empty(Playing("Atmo"));
		// Mute still holds after going home: the back button stays silent and the farm ambience
		// does not come back.
		Run("click HomeButton", "wait 3", "gui 512 738", "hold 512 314 5.5", "gui 992 32");
		Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);
		Run("wait 1", "click PlayButton", "click Slot1Button", "wait 3");
		Assert.Empty(Playing("Atmo"));
	}

	[Fact]
	public void JobServicesCountStartsLogOnceAndFollowTheNetwork()
	{
		string data = NewFolder();
		// Both boots share one data folder, so the start count and what is logged once carry over
		// to the second boot.
		for (int boot = 1; boot <= 2; boot++)
		{
			Boot(data);
			// The play button's custom event is logged only on the first boot.
			Assert.Equal(boot == 1, Log(() => Run("click PlayButton")).Contains("AdjustIo: custom event StartScreen_PlayButton"));
		}

		Assert.Equal(2, PlayerPrefs.GetInt("RateMyAppStarts"));
		// The second start is also reported as an analytics event with starts "2".
		Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "ratemyapp" && (string)e.Value["starts"] == "2");
		Assert.Equal("medium", QualityName());
		Assert.True(OnlineTester.online);
		EngineHost.InternetReachability = NetworkReachability.NotReachable;
		// One frame is enough for OnlineTester.online to follow a reachability change.
		Run("frames 1");
		Assert.False(OnlineTester.online);
	}

	// --- gestures, input axes, ads, riding effects ---

	public class FingerCounter : FGComponent
	{
		public List<int> counts = new List<int>();
		protected override void OnUpdate(FingerGestures.IFingerList touches) { counts.Add(touches.Count); }
	}

	public class TwoFingers : MultiFingerGestureRecognizer { protected override int GetRequiredFingerCount() { return 2; } }

	[Fact]
	public void GestureComponentsGetTheFingersAfterEachUpdateWhileEnabledAndRecognizersSizeTheirFingersAtStart()
	{
		FingerCounter counter = Level<FingerCounter>(c => c.gameObject.AddComponent<FingerGestures>());
		TwoFingers pinch = counter.gameObject.AddComponent<TwoFingers>();
		// Counts from the setup frames are cleared, so only the down and up frames below are
		// recorded.
		counter.counts.Clear();
		EngineHost.PointerDown(new Vector2(100, 100));
		EngineHost.Frame();
		EngineHost.PointerUp();
		EngineHost.Frame();
		counter.enabled = false;
		EngineHost.Frame();

		// One finger while down and none after the pointer is lifted. The frame run while disabled
		// adds nothing.
		Assert.Equal(new[] { 1, 0 }, counter.counts);
		// Finger index 1 is valid even though only one finger was ever down, and its start
		// position is zero.
		Assert.Equal(Vector2.zero, pinch.GetStartPosition(1));
	}

	static void Drag(params float[] xs)
	{
		// The first x is only the press; each later x is a move followed by a frame. All points
		// lie at y 384.
		EngineHost.PointerDown(new Vector2(xs[0], 384));
		EngineHost.Frame();
		foreach (float x in xs.Skip(1)) { EngineHost.PointerMove(new Vector2(x, 384)); EngineHost.Frame(); }
	}

	[Fact]
	public void DragAndTiltAxesGiveSteeringDeltas()
	{
		// The tracking area is the left half of the screen in normalized coordinates.
		VirtualAxis drag = Level<VirtualAxis>(v => { v.gameObject.AddComponent<FingerGestures>(); v.trackingArea = new Rect(0, 0, 0.5f, 1); });
		AccelerometerAxis tilt = drag.gameObject.AddComponent<AccelerometerAxis>();
		EngineHost.Acceleration = new Vector3(0.5f, 0, -1);

		// Tracking starts at 200, not at the press at 100. From 200 to 456 is 256 pixels, which
		// the assertion expects as 0.25 of the screen width.
		Drag(100, 200, 456);	// tracked from where it first moved
		Assert.Equal(0.25f, drag.GetDelta().x, 4);
		// A new press at 700, without a release first, lies outside the area and gives no delta.
		Drag(700);				// out of the area
		Assert.Equal(Vector2.zero, drag.GetDelta());
		EngineHost.PointerUp();
		// A drag that starts outside the area stays untracked even though it moves.
		Drag(700, 800, 900);	// starts outside the area
		Assert.Equal(Vector2.zero, drag.GetDelta());

		Assert.Equal(0.045f, tilt.GetDelta().x, 4);	// tilt x sensitivity, damped
		// A held arrow key gives a fixed −0.1 in place of the tilt.
		EngineHost.PressKey(KeyCode.LeftArrow);
		EngineHost.Frame();
		Assert.Equal(-0.1f, tilt.GetDelta().x);
	}

	[Fact]
	public void AdmobShowsOnlyWhileActiveAndEveryShowGrantsTheRequestedReward()
	{
		Level<AdmobWrapper>();
		string log = Log(() =>
		{
			AdmobWrapper.ShowIntertitial();
			AdmobWrapper.DeactivateAdmob(true);
			AdmobWrapper.ShowIntertitial();
		});
		// Exactly one "inactive nr.1" line and no "nr.2": the call after DeactivateAdmob(true)
		// writes no second line.
		Assert.Equal(1, log.Split('\n').Count(l => l.Contains("ShowIntertitial() - inactive nr.1")));
		Assert.DoesNotContain("nr.2", log);

		List<string> calls = new List<string>();
		// The loaded handler shows the ad at once, as usual.
		AdmobWrapper.RewardBasedAdRequest(() => { calls.Add("loaded"); AdmobWrapper.ShowAdd(); }, (type, amount) => calls.Add(type + amount));
		AdmobWrapper.ShowAdd();
		Assert.Equal(new[] { "loaded", "Energie25", "Energie25" }, calls);
	}

	[Fact]
	public void JobRideSteersByTiltSwaysAndItsGaitAndTumbleSoundsFollowTheMute()
	{
		Boot();
		Run("wait 1", "click PlayButton", "click Slot1Button", "wait 3", "click ContinueButton");
		Tap("RidingHallBuilding");
		Run("wait 4", "click ContinueButton", "wait 1", "click 0ChallengeSlot(Clone)", "wait 1", "click ContinueButton", "frames 2");
		RidingHorse horse = Object.FindObjectOfType<RidingHorse>();
		Transform camera = horse.transform.Find("HorseCamera");

		Run("key UpArrow", "frames 1");
		Assert.True(horse.audioSrc.isPlaying);
		// Tilting to the right turns the horse right within the checked yaw range. The camera's
		// height leaves 2.2, which shows the ride sways it.
		Run("tilt 1 0 -1", "wait 1");
		Assert.InRange(horse.transform.eulerAngles.y, 20f, 180f);	// turned right
		Assert.NotEqual(2.2f, camera.localPosition.y, 3);

		JumpGate gate = Object.FindObjectOfType<JumpGate>();
		// Sound is muted before the gate is missed: the gate still fails, but its tumble sound
		// must not play.
		Game.MuteSound(true);
		foreach (float z in new[] { 15f, 31f, 36f })	// past the gate before, then into the landing zone without a jump
		{
			horse.transform.position = new Vector3(0, 0, z);
			Run("frames 2");
		}
		Assert.True(gate.passedWrong);
		Assert.False(gate.tumbleSound.isPlaying);
	}
}
