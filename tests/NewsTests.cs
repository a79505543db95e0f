/*
 * Tests loading, merging and saving of the news feed, plus the news overlay behind its parental
 * gate. Run gives each test a reset host with its own data folder, locale, an optional server feed
 * file and an optional saved copy. It then loads a level holding the news components and pumps
 * frames until NewsSystem reports ready. Feed and Banner build the text format the parser reads:
 * starred section headers, then pipe-separated lines. Most tests read the result from
 * NewsSystem.entries, numNewNews and the rewritten news.sv. The overlay tests boot the whole game
 * with TestHost and drive it with scripted input commands instead.
 */
using System.IO;
using System.Linq;
using System.Text;
using News;
using UnityEngine;
using Xunit;

/// <summary>News feed (bundled, saved and server copies, merge, new-count, save), the news overlay
/// with its parental gate, and the cross promotion over it.</summary>
public class NewsTests
{
	/// <summary>
	/// Links and banners must already end in a newline, because the next header is appended
	/// straight after them. For example, Feed("010000", "20250101", "en|a|u|1\n", "") gives
	/// "*version\n010000\n*date\n20250101\n*links\n[google]\nen|a|u|1\n*banner\n". For saved copies
	/// the tests pass the date as "date|lang" and give each link an extra last field. In the merge
	/// test that field is 1 for a seen entry and 0 for a new one.
	/// </summary>
	static string Feed(string version, string date, string links, string banners)
	{
		return "*version\n" + version + "\n*date\n" + date + "\n*links\n[google]\n" + links + "*banner\n" + banners;
	}

	// A banner line of a server feed, shown on google only.
	static string Banner(string date, string lang, string app, string pic) { return date + "|" + lang + "|" + app + "|" + pic + "|0|0|0|0|1|0|0\n"; }

	/// <summary>
	/// Keeps the entries' order, so an assertion on this array checks both which entries survived
	/// and the order they come in.
	/// </summary>
	static string[] Apps() { return NewsSystem.entries.Select(e => e.appid).ToArray(); }

	/// <summary>The news objects in a level of their own (as the boot scene holds them), the server
	/// feed served from a folder of its own; runs until the feed is up to date.</summary>
	static string Run(string locale, string serverFeed = null, string saved = null, bool online = true)
	{
		// Each run starts from a reset host and a new data folder, so no news.sv or server file
		// from another test can be picked up.
		EngineHost.Reset();
		string data = TestHost.NewFolder();
		EngineHost.DataPath = data;
		AndroidDevice.Locale = locale;
		string server = Path.Combine(data, "server");
		Directory.CreateDirectory(server);
		if (serverFeed != null) File.WriteAllText(Path.Combine(server, "news.txt"), serverFeed);
		// The saved copy is written as UTF-16, the same encoding the tests use when they read
		// news.sv back.
		if (saved != null) File.WriteAllText(Path.Combine(data, "news.sv"), saved, Encoding.Unicode);
		// Offline, no server feed is fetched, so only the saved or bundled copy decides the
		// entries.
		if (!online) EngineHost.InternetReachability = NetworkReachability.NotReachable;
		NewsSystem.Setup(null, null, null);
		EngineHost.RegisterLevel(0, "news", () =>
		{
			GameObject go = new GameObject("News");
			go.AddComponent<LocaManager>().supportedLocales = new[] { "en", "de" };
			NewsSystem news = go.AddComponent<NewsSystem>();
			news.appid = "app_self";
			news.newsUrl = "file://" + server + "/news.txt";
			news.supportedLocales = new[] { "en", "de" };
			// Every public GUIStyle field of both GUI components gets a fresh GUIStyle, so their
			// drawing code never meets an unset style.
			Component[] gui = { go.AddComponent<ParentalPopup>(), go.AddComponent<NewsGUI>() };
			foreach (Component c in gui)
				foreach (var f in c.GetType().GetFields().Where(f => f.FieldType == typeof(GUIStyle))) f.SetValue(c, new GUIStyle());
		});
		EngineHost.LoadLevel(0);
		// One frame runs the level's startup, then WaitReady pumps until the feed is done.
		EngineHost.Frame();
		WaitReady();
		return data;
	}

	static void WaitReady()
	{
		// Gives the feed at most 20 more frames; if it is still not ready, the assertion fails the
		// test instead of looping forever.
		for (int i = 0; i < 20 && !NewsSystem.IsReady(); i++) EngineHost.Frame();
		Assert.True(NewsSystem.IsReady());
	}

	/// <summary>
	/// The saved copy is used only when both its version and the language after its date match. The
	/// first case matches, the second changes the version and the third the language. When it is
	/// not used, the bundled entries remain, and these include app_ponyranch.
	/// </summary>
	[Theory]
	[InlineData("010000", "20250101|de", true)]
	[InlineData("020000", "20250101|de", false)]
	[InlineData("010000", "20250101|en", false)]
	public void SavedCopyIsUsedOnlyForTheSameVersionAndLanguage(string version, string date, bool used)
	{
		Run("de", saved: Feed(version, date, "de|app_saved|https://games.example/saved|1|1\n", "20250101|de|app_saved|saved.png|0|0\n"), online: false);

		Assert.Equal(used, Apps().SequenceEqual(new[] { "app_saved" }));
		Assert.Equal(!used, Apps().Contains("app_ponyranch"));
	}

	/// <summary>
	/// The two dates bracket the bundled feed's date: a server feed from the same day is ignored,
	/// one from a day later replaces the bundled entries.
	/// </summary>
	[Theory]
	[InlineData("20240101", false)]
	[InlineData("20240102", true)]
	public void ServerFeedReplacesTheBundledOneOnlyWhenStrictlyNewer(string date, bool used)
	{
		Run("en", Feed("010000", date, "en|app_new|https://games.example/new|1\n", Banner(date, "en", "app_new", "new.png")));

		Assert.Equal(used, Apps().SequenceEqual(new[] { "app_new" }));
	}

	[Fact]
	public void EntriesWhoseBannerIsNotShownOnThisPlatformAreDropped()
	{
		// app_b's banner has a 0 where Banner writes its 1, so app_b is left out.
		Run("en", Feed("010000", "20250101", "en|app_a|https://games.example/a|2\nen|app_b|https://games.example/b|1\n",
			Banner("20250101", "en", "app_a", "a.png") + "20250101|en|app_b|b.png|0|1|1|1|0|1|1\n"));

		Assert.Equal(new[] { "app_a" }, Apps());
	}

	[Fact]
	public void BannerAndLinkInTheSystemLanguageWinOverEnglish()
	{
		// The German banner replaces an older-dated English one and is not replaced by a newer one.
		Run("de", Feed("010000", "20250101", "en|app_a|https://games.example/a|1\nde|app_a|https://games.example/a_de|1\n",
			Banner("5", "en", "app_a", "a_en.png") + Banner("3", "de", "app_a", "a_de.png") + Banner("9", "en", "app_a", "a_en9.png")));

		// The English and German links for app_a become one entry, so Single holds.
		NewsEntry entry = NewsSystem.entries.Single();
		Assert.Equal("a_de.png", entry.banner.picName);
		Assert.Equal("https://games.example/a_de", entry.link);
	}

	[Fact]
	public void MergeKeepsTheSeenStateAndCountsOnlyNewEntries()
	{
		// The saved copy already holds app_a with seen flag 1. The newer server feed adds app_b,
		// so after the merge only app_b counts as new, and the rewritten file keeps app_a's flag 1
		// and stores app_b with 0.
		string data = Run("en",
			Feed("010000", "20240701", "en|app_a|https://games.example/a|2\nen|app_b|https://games.example/b|1\n",
				Banner("20240601", "en", "app_a", "a.png") + Banner("20240701", "en", "app_b", "b.png")),
			Feed("010000", "20240601|en", "en|app_a|https://games.example/a|2|1\n", "20240601|en|app_a|a.png|0|0\n"));

		Assert.Equal(new[] { "app_a", "app_b" }, Apps());
		Assert.Equal(1, NewsSystem.numNewNews);
		Assert.False(NewsSystem.entries[0].IsNew());
		string saved = File.ReadAllText(Path.Combine(data, "news.sv"), Encoding.Unicode);
		Assert.Contains("en|app_a|https://games.example/a|2|1\n", saved);
		Assert.Contains("en|app_b|https://games.example/b|1|0\n", saved);
	}

	[Fact]
	public void ALocalizedEntryKeepsItsSeenStateWhenTheFeedAlsoHasItInEnglish()
	{
		// The saved German app_a matches the German link and banner in the new feed, so the
		// English line does not turn it into a new entry again.
		Run("de",
			Feed("010000", "20240701", "en|app_a|https://games.example/a|1\nde|app_a|https://games.example/a_de|1\n", Banner("20240601", "de", "app_a", "a_de.png")),
			Feed("010000", "20240601|de", "de|app_a|https://games.example/a_de|1|1\n", "20240601|de|app_a|a_de.png|0|0\n"));

		Assert.Equal(new[] { "app_a" }, Apps());
		Assert.Equal(0, NewsSystem.numNewNews);
	}

	[Fact]
	public void ABannerLineWithoutFlagsIsRead()
	{
		// This banner line has only one field after the picture name instead of the six that
		// Banner writes.
		Run("en", Feed("010000", "20250101", "en|app_a|https://games.example/a|1\n", "20250101|en|app_a|a.png|0\n"));

		Assert.Equal(new[] { "app_a" }, Apps());
	}

	[Fact]
	public void AServerBannerSavedBeforeItsImageLoadedIsFetchedAfterARestart()
	{
		string feed = Feed("010000", "20250101", "en|app_a|https://games.example/a|1\n", Banner("20250101", "en", "app_a", "a.png"));
		// No a.png exists in the server folder during the first run, so news.sv is saved while the
		// banner has no texture yet.
		string saved = File.ReadAllText(Path.Combine(Run("en", feed), "news.sv"), Encoding.Unicode);	// the overlay stayed closed

		// The restart reads the saved copy. The picture is only written after that, and Activate
		// plus the frames below must fetch it.
		string data = Run("en", feed, saved);
		File.WriteAllBytes(Path.Combine(data, "server", "a.png"), new Texture2D(768, 256).EncodeToPNG());
		NewsSystem.Activate(false);
		EngineHost.Frame();
		WaitReady();
		Assert.NotNull(NewsSystem.entries.Single().banner.texture.texture);
	}

	[Fact]
	public void TheFacebookStartButtonOpensItsLinkOnceTheGateIsPassed()
	{
		// The booted game's feed starts with three new entries. Opening the link leaves the state
		// at start and the count at 3, so this button does not open the news overlay or mark
		// anything seen.
		TestHost.Boot();
		TestHost.Run("wait 2", "gui 990 30", "hold 512 314 5.5", "wait 1");
		Assert.Equal("http://www.publisher.example/facebook/", EngineHost.OpenedUrls.Last());
		Assert.Equal(GuiState.start, NewsGUI.state);
		Assert.Equal(3, NewsSystem.numNewNews);
	}

	// --- job: feed from this machine, overlay behind the parental gate, restart with the saved copy ---

	[Fact]
	public void JobFeedOverlayAndSavedCopy()
	{
		// The server folder is created only after the first boot, so that boot uses the bundled
		// feed.
		string data = TestHost.NewFolder(), server = Path.Combine(data, "server"); // where the host's newsUrl points
		// The locale "de_AT" is answered with the German banner, so the region part does not keep
		// the language from matching.
		TestHost.Boot(data, "de_AT");
		WaitReady();
		Assert.Equal(new[] { "app_ponyranch", "app_dogpark", "app_catvilla" }, Apps()); // bundled, German banner for the pony ranch
		Assert.Equal("banner_ponyranch_de.png", NewsSystem.entries[0].banner.picName);

		Directory.CreateDirectory(server);
		// The new feed has a German link for app_zoo and an entry for app_horseworld that does not
		// show up in the entries afterwards.
		File.WriteAllText(Path.Combine(server, "news.txt"), Feed("010000", "20250301",
			"en|app_farmfun|https://games.example/farmfun|2\nen|app_zoo|https://games.example/zoo|1\nde|app_zoo|https://games.example/zoo_de|1\nen|app_horseworld|https://games.example/self|9\n",
			Banner("20250301", "en", "app_farmfun", "farmfun.png") + Banner("20250301", "de", "app_zoo", "zoo_de.png") + Banner("20250301", "en", "app_horseworld", "self.png")));
		// Only these two pictures are written; self.png never exists.
		foreach (string png in new[] { "farmfun.png", "zoo_de.png" }) File.WriteAllBytes(Path.Combine(server, png), new Texture2D(768, 256).EncodeToPNG());
		// Refresh reloads from the server, so the feed is not ready until the frames below finish.
		NewsSystem.Refresh();
		EngineHost.Frame();
		WaitReady();
		Assert.Equal(new[] { "app_farmfun", "app_zoo" }, Apps());
		Assert.Equal(2, NewsSystem.numNewNews);
		// The banner picture is copied into the data folder; the restart below loads it from there
		// as BannerSource.saved.
		Assert.True(File.Exists(Path.Combine(data, "zoo_de.png")));

		// Escape cancels the gate, and the unchanged count shows that a cancelled gate leaves the
		// entries unseen.
		TestHost.Run("wait 2", "gui 512 738", "key Escape", "wait 1"); // the start button opens the parental gate, cancelled
		Assert.Equal(2, NewsSystem.numNewNews);
		TestHost.Run("gui 512 738");
		Assert.Equal(GuiState.popup, NewsGUI.state);
		// Passing the gate opens the overlay, and that marks every entry seen, so the count drops
		// to 0.
		TestHost.Run("hold 512 314 5.5", "wait 1"); // hold the OK button
		Assert.Equal(GuiState.news, NewsGUI.state);
		Assert.Equal(0, NewsSystem.numNewNews);
		TestHost.Run("gui 512 271"); // the first banner
		Assert.Equal("https://games.example/farmfun", EngineHost.OpenedUrls.Last());
		TestHost.Run("gui 992 32"); // back
		Assert.Equal(GuiState.start, NewsGUI.state);

		// With the server feed gone, the second boot can only take the entries from the saved
		// copy. Its locale "de" has the same language, so that copy is accepted and keeps the seen
		// state.
		File.Delete(Path.Combine(server, "news.txt"));
		TestHost.Boot(data, "de");
		WaitReady();
		Assert.Equal(new[] { "app_farmfun", "app_zoo" }, Apps());
		Assert.Equal(0, NewsSystem.numNewNews);
		Assert.Equal(BannerSource.saved, NewsSystem.entries[1].banner.texture.source);
		Assert.NotNull(NewsSystem.entries[1].banner.texture.texture);
	}
}
