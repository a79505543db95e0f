/*
 * Keeps a list of news entries about other apps, each with a banner image, for a news GUI.
 * UpdateData parses feed text from a saved file, a bundled resource or a server download into the
 * static entries and banners lists. FinishUpdate then pairs banners with shared textures, drops
 * entries without a banner, counts the new ones and writes the save file. Update drives a state
 * machine from feed loaded to up to date. Activate refreshes the feed or reloads images, and
 * Deactivate releases them. All state is static, so Awake must run before any static member is
 * used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace News
{
	public class NewsSystem : MonoBehaviour
	{
		// The insteance that should be used to call named coroutines.
		[HideInInspector]
		public static NewsSystem instance = null;
		
		public Mode editorMode;
		
		/// <summary>
		/// LoadImage builds image URLs by replacing "news.txt" in this URL with the banner file
		/// name.
		/// </summary>
		public string newsUrl = "http://news.example/dev/mydog/";
		/// <summary>
		/// Entries and banners whose app id equals this one are skipped while parsing.
		/// </summary>
		public string appid = null;
		public string[] supportedLocales = new string[] { "en", "de", "fr", "it", "es", "cn", "ja", "ru", "pt", "pl" };
		public string standardLocale = "en";
		/// <summary>
		/// Seconds spent in up to date before Activate reloads the feed. At zero or below the
		/// counter never grows, so with the default -1 every Activate in up to date refreshes,
		/// since 0 &gt; -1.
		/// </summary>
		public float refreshInterval = -1.0f;
		public string saveFileName = "news.sv";
		/// <summary>
		/// Must equal the version line of a feed exactly or UpdateData rejects it; SaveNews writes
		/// it back.
		/// </summary>
		public string version = "010000";
		
		// The number of new news
		public static int numNewNews { get; protected set; }
		/// <summary>
		/// One BannerInfo per app id, kept across updates and changed in place by AddBanner.
		/// </summary>
		public static List<BannerInfo> banners { get; protected set; }
		/// <summary>
		/// Textures shared by banners with equal date and picture name; FinishUpdate rebuilds this
		/// list.
		/// </summary>
		public static List<BannerTexture> bannerTextures { get; protected set; }
		public static List<NewsEntry> entries { get; protected set; }
		public static Mode mode { get; protected set; }
		public static RequestFocus callbackRequest { get; protected set; }
		public static LockFocus callbackLock { get; protected set; }
		public static OnButtonClick callbackClick { get; protected set; }
		
		private static bool forceOffline = false;
		
		/// <summary>
		/// Seconds spent in up to date since the last load finished.
		/// </summary>
		private static float updateCounter = 0.0f;
		private static string systemLangid = null;
		/// <summary>
		/// Date of the feed now in use; a feed is only taken when its date is larger.
		/// </summary>
		private static int dateNews = 0;
		private static State state = State.init;
		/// <summary>
		/// While set, entries added by UpdateEntryList are marked new whatever their source; set by
		/// CreateNews when there is no save file, and by OnNewsShown.
		/// </summary>
		private static bool allNewsAreNew = false;
		
		/// <summary>
		/// Steps in order: loading the feed, feed loaded, loading banner images, images loaded, up
		/// to date; coroutines and Update move the state forward.
		/// </summary>
		private enum State
		{
			init = 0,
			loadServerList,
			serverListLoaded,
			loadBanner,
			bannerLoaded,
			upToDate
		}
		
		/// <summary>
		/// Stores the host's callbacks; callbackClick is checked for null before each use.
		/// </summary>
		public static void Setup(RequestFocus _callbackRequest, LockFocus _callbackLock, OnButtonClick _callbackClick)
		{
			Debug.Log("NewsSystem: Setup NewsSystem");
			
			callbackRequest = _callbackRequest;
			callbackLock = _callbackLock;
			callbackClick = _callbackClick;
		}
		
		/// <summary>
		/// Creates the empty lists that the static methods use and keeps the object across scene
		/// loads so its coroutines keep running.
		/// </summary>
		void Awake()
		{
			instance = this;
			
			entries = new List<NewsEntry>();
			banners = new List<BannerInfo>();
			bannerTextures = new List<BannerTexture>();
			
			DontDestroyOnLoad(this);

			forceOffline = false;
		}
		
		void Start()
		{
			updateCounter = instance.refreshInterval + 1.0f;
			
			if (string.IsNullOrEmpty(appid) == true)
			{
				Debug.LogError("NewsSystem: missing app id!");
			}

			// get system language
			systemLangid = SystemLocaleWrapper.GetPreferredLocale();
			
			// Any Chinese locale maps to cn, which the split below leaves unchanged; a bare jp
			// becomes ja.
			if (systemLangid.Contains("zh") == true)
			{
				systemLangid = "cn";
			}
			else if (systemLangid.CompareTo("jp") == 0)
			{
				systemLangid = "ja";
			}
			// The device gives the locale with its country (de_AT); its language part is compared.
			systemLangid = systemLangid.Split('_')[0];
			
			// Example: de_AT becomes de, which is in the list; sv_SE becomes sv, which is not, so
			// standardLocale is used.
			bool supported = false;
			foreach (string langid in supportedLocales)
			{
				if (langid.CompareTo(systemLangid) == 0)
				{
					supported = true;
					break;
				}
			}
			
			if (supported == false)
			{
				// use backup langid
				systemLangid = standardLocale;
			}

			// Mode picks the platform block in the feed and the banner show flags; here it is
			// always google.
			mode = Mode.google;
			CreateNews();
		}
		
		void Update()
		{
			// Only three states act here; the loading states wait for their coroutines to set the
			// next one.
			switch (state)
			{
			case State.serverListLoaded:
				// FinishUpdate runs once per loaded feed. Images load only while the news GUI is
				// on; otherwise the step is skipped and the textures stay empty until Activate
				// loads them.
				state = State.loadBanner;
				FinishUpdate();
				if (NewsGUI.state != GuiState.off)
				{
					StartCoroutine(LoadImages());
				}
				else
				{
					state = State.bannerLoaded;
				}
				break;
			case State.bannerLoaded:
				// reset update counter, wait for next turn
				updateCounter = 0.0f;
				
				state = State.upToDate;
				break;
			case State.upToDate:
				// check when to reload the newsfeed
				if (refreshInterval > 0.0f)
				{
					updateCounter += Time.deltaTime;
				}
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Builds the first lists from the saved feed if it parses and matches the language, else
		/// from the bundled feed, then downloads the server feed unless offline. The offline and
		/// online paths both end at serverListLoaded, where Update finishes the update.
		/// </summary>
		private void CreateNews()
		{
			Debug.Log("NewsSystem: CreateNews");
			
			// let the class init
			state = State.init;
			dateNews = 0;
			entries = new List<NewsEntry>();
			numNewNews = 0;
			
			bool supported = false;
			
			if (FileWrapper.Exists(GetPath(saveFileName)) == true)
			{
				string data;
				using (StreamReader file = new StreamReader(GetPath(saveFileName), Encoding.Unicode))
				{
					data = file.ReadToEnd();
				}
				
				// A save file exists, so only entries whose saved flag is 0 start as new.
				allNewsAreNew = false;
				supported = UpdateData(data, BannerSource.saved);
			}
			else
			{
				// No save file, so every entry loaded below is marked new.
				allNewsAreNew = true;
			}
			
			// no supported news feed was saved before - load backup news feed
			if (supported == false)
			{
				// Reset again because a saved feed may have set dateNews before failing, and the
				// bundled feed must have a larger date.
				dateNews = 0;
				entries = new List<NewsEntry>();
				
				// Bundled feed at Resources/news_cache/news, the last fallback.
				TextAsset text = Resources.Load("news_cache/news") as TextAsset;
				UpdateData(text.text, BannerSource.resource);
			}
			
			if (forceOffline == true || Application.internetReachability == NetworkReachability.NotReachable)
			{
				state = State.serverListLoaded;
			}
			else
			{
				state = State.loadServerList;
				
				StartCoroutine(GetNewsFromServer());
			}
			
			// From here on, an added entry is marked new only when it comes from the server or
			// carries a saved new flag, until OnNewsShown sets the flag.
			allNewsAreNew = false;
		}
		
		/// <summary>
		/// Writes the current lists in the feed format that UpdateData reads, in UTF-16 as
		/// CreateNews reads it. Each entry gets its new flag appended and each banner gets its
		/// source as a sixth field.
		/// </summary>
		private static void SaveNews()
		{
			string filename = GetPath(instance.saveFileName);
			
			Debug.Log("NewsSystem: SaveNews");
			
			// delete savegame
			FileWrapper.Delete(filename);
			
			if (entries == null || entries.Count <= 0)
			{
				return;
			}
			
			// generate savegame string
			using (StreamWriter file = new StreamWriter(filename, false, Encoding.Unicode))
			{
				file.Write("*version\n");
				file.Write(instance.version + "\n");
				
				file.Write("*date\n");
				file.Write(dateNews.ToString() + "|" + systemLangid + "\n");
				
				file.Write("*links\n");
				switch (mode)
				{
				case Mode.amazon:
					file.Write("[amazon]\n");
					break;
				case Mode.google:
					file.Write("[google]\n");
					break;
				case Mode.samsung:
					file.Write("[samsung]\n");
					break;
				case Mode.windows:
					file.Write("[windows]\n");
					break;
				case Mode.windowsPhone:
					file.Write("[windowsPhone]\n");
					break;
				case Mode.ios:
				default:
					file.Write("[ios]\n");
					break;
				}
				foreach (NewsEntry entry in entries)
				{
					// Fields: language|app id|link|priority|flag, where 0 marks the entry as still
					// new; UpdateData reads the flag from the fifth field.
					file.Write(entry.langid + "|" + entry.appid + "|" + entry.link + "|" + entry.priority + "|" + (entry.IsNew() == true ? "0" : "1") + "\n");
				}
				
				file.Write("*banner\n");
				foreach (BannerInfo banner in banners)
				{
					// Six fields per line, which UpdateData reads as date|language|app
					// id|picture|position|source.
					file.Write(banner.texture.date.ToString() + "|" + banner.langid + "|" + banner.appid + "|" + banner.picName + "|" + banner.position.ToString() + "|");
					switch (banner.texture.source)
					{
					case BannerSource.resource:
						file.Write("0\n");
						break;
					// A saved banner is loaded from the local PNG next time; a server banner whose
					// image was not downloaded yet stays a server banner (2).
					case BannerSource.saved:
						file.Write("1\n");
						break;
					case BannerSource.server:
						file.Write("2\n");
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Called when the list is displayed. Does nothing when no entry is new; otherwise it
		/// clears and saves all new flags, and marks entries added by later updates as new.
		/// </summary>
		public static void OnNewsShown()
		{
			// remove all flags for new news
			if (numNewNews > 0)
			{
				numNewNews = 0;
				foreach (NewsEntry entry in entries)
				{
					entry.SetOld();
				}
				SaveNews();
				allNewsAreNew = true;
			}
		}
		
		/// <summary>
		/// On a download error the feed is skipped, but the state still moves to serverListLoaded,
		/// so FinishUpdate runs on the current lists.
		/// </summary>
		private static System.Collections.IEnumerator GetNewsFromServer()
		{
			Debug.Log("NewsSystem: GetNewsFromServer start");
			
			WWW www = new WWW(instance.newsUrl);
			yield return www;
			
			if (string.IsNullOrEmpty(www.error) == true)
			{
				// A feed rejected for its version or date changes nothing.
				UpdateData(www.text, BannerSource.server);
			}
			
			Debug.Log("NewsSystem: GetNewsFromServer finished");
			
			state = State.serverListLoaded;
		}

		private static System.Collections.IEnumerator LoadImages()
		{
			Debug.Log("NewsSystem: LoadImages start");
			
			// Images load one after another; bannerLoaded is set only after all of them. A copy is
			// walked, since a reload finishing meanwhile changes the list.
			foreach (BannerTexture entry in bannerTextures.ToArray())
			{
				yield return instance.StartCoroutine(LoadImage(entry));
			}
			
			Debug.Log("NewsSystem: LoadImages finished");
			
			state = State.bannerLoaded;
		}

		/// <summary>
		/// Does nothing when the texture is already loaded. Fills it from Resources, the local PNG
		/// copy or the server, depending on source. It falls back from server to local file to
		/// Resources and sets source to what was used. A downloaded image is stored as PNG next to
		/// the save file.
		/// </summary>
		public static System.Collections.IEnumerator LoadImage(BannerTexture _banner)
		{
			if (_banner.texture == null)
			{
				// A name with a directory part or invalid characters is never used as a file path;
				// such a banner is read from Resources.
				if (_banner.source != BannerSource.resource && IsPlainFileName(_banner.picName) == false)
				{
					Debug.LogError("NewsSystem: invalid banner file name " + _banner.picName);
					_banner.source = BannerSource.resource;
				}

				// A local file with exactly this name is removed whenever the banner is not to be
				// read from disk.
				if (_banner.source != BannerSource.saved && IsPlainFileName(_banner.picName) == true)
				{
					try
					{
						FileWrapper.Delete(GetPath(_banner.picName));
					}
					catch (Exception ex)
					{
						Debug.Log("delete saved banner " + GetPath(_banner.picName) + "\nexception: " + ex.ToString());
					}
				}

				switch (_banner.source)
				{
				case BannerSource.resource:
					// Resources paths carry no extension, so pic.png or pic.jpg both load
					// news_cache/pic.
					string name = _banner.picName.Replace(".png", string.Empty);
					name = name.Replace(".jpg", string.Empty);
					_banner.texture = Resources.Load("news_cache/" + name) as Texture2D;
					break;
				case BannerSource.saved:
					// Local copies are always PNG, because downloads are re-encoded that way.
					WWW www = new WWW("file://" + GetPath(_banner.picName.Replace(".jpg", ".png")));
					yield return www;
					if (string.IsNullOrEmpty(www.error) == true)
					{
						_banner.texture = www.texture;
					}
					else
					{
						name = _banner.picName.Replace(".png", string.Empty);
						name = name.Replace(".jpg", string.Empty);
						_banner.texture = Resources.Load("news_cache/" + name) as Texture2D;
						
						_banner.source = BannerSource.resource;
					}
					break;
				case BannerSource.server:
					// Example: for a feed URL ending in news.txt and picture a.jpg, a.jpg is
					// fetched from the same folder.
					www = new WWW(instance.newsUrl.Replace("news.txt", _banner.picName));
					yield return www;

					if (string.IsNullOrEmpty(www.error) == true)
					{
						_banner.texture = www.texture;
						
						// Stored under the .png name, which the saved case looks for.
						string savePath = GetPath(_banner.picName.Replace(".jpg", ".png"));
						byte[] data = _banner.texture.EncodeToPNG();
						FileWrapper.WriteAllBytes(savePath, data);
						
						// Becomes saved, so SaveNews writes 1 and the next start reads the local
						// copy.
						_banner.source = BannerSource.saved;
					}
					else
					{
						Debug.LogError(www.error);
						
						www = new WWW("file://" + GetPath(_banner.picName.Replace(".jpg", ".png")));
						yield return www;
						if (string.IsNullOrEmpty(www.error) == true)
						{
							_banner.texture = www.texture;
						}
						else
						{
							name = _banner.picName.Replace(".png", string.Empty);
							name = name.Replace(".jpg", string.Empty);
							_banner.texture = Resources.Load("news_cache/" + name) as Texture2D;
							
							_banner.source = BannerSource.resource;
						}
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// True only for a bare file name: not empty, not . or .., no invalid or separator
		/// characters, and nothing that Path.GetFileName would strip. b.png passes; a/b.png and
		/// ..\b.png fail.
		/// </summary>
		private static bool IsPlainFileName(string _name)
		{
			if (string.IsNullOrEmpty(_name) == true || _name == "." || _name == "..")
			{
				return false;
			}
			if (_name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || _name.IndexOf('/') >= 0 || _name.IndexOf('\\') >= 0)
			{
				return false;
			}
			return Path.GetFileName(_name) == _name;
		}
		
		/// <summary>
		/// Parses feed text into the entry and banner lists and returns whether it was accepted.
		/// The text splits on '*' into version, date, links and banner sections, in that order
		/// after whatever precedes the first '*'. Lines that are empty or start with '/' are
		/// skipped. A rejection for version, language or date happens before any list changes.
		/// </summary>
		private static bool UpdateData(string _data, BannerSource _source)
		{
			Debug.Log("NewsSystem: UpdateData (" + _source + ")");
			
			if (string.IsNullOrEmpty(_data) == true || _data.Length < 5)
			{
				Debug.LogError("NewsSystem: empty data");
				return false;
			}
			
			// Removing \r lets files with Windows line ends split on \n alone.
			_data = _data.Replace("\r", string.Empty);
			
			string[] section = _data.Split('*');
			if (section.Length < 4)
			{
				Debug.LogError("NewsSystem: missing sections in list from " + _source);
				return false;
			}

			string[] lines;

			// read version
			lines = section[1].Split('\n');
			if (lines[0].CompareTo("version") != 0)
			{
				Debug.LogError("NewsSystem: section \"version\" error!");
				return false;
			}
			for (int i = 1; i < lines.Length; i++)
			{
				if (string.IsNullOrEmpty(lines[i]) == true || lines[i][0] == '/')
				{
					continue;
				}
				// The first real line must equal version as text, so 010000 and 10000 differ.
				if (lines[i].CompareTo(instance.version) != 0)
				{
					Debug.LogError("NewsSystem: wrong version!");
					return false;
				}
				break;
			}

			// read date
			lines = section[2].Split('\n');
			if (lines[0].CompareTo("date") != 0)
			{
				Debug.LogError("NewsSystem: section \"date\" error!");
				return false;
			}
			int date = 0;
			for (int i = 1; i < lines.Length; i++)
			{
				if (string.IsNullOrEmpty(lines[i]) == true || lines[i][0] == '/')
				{
					continue;
				}
				// A line is either date|language, as SaveNews writes it, or a bare date. A saved
				// feed for another language returns false, so CreateNews falls back to the bundled
				// feed.
				string[] strings = lines[i].Split('|');
				if (strings.Length > 1)
				{
					if (string.IsNullOrEmpty(strings[0]) == true || systemLangid.CompareTo(strings[1]) != 0)
					{
						return false;
					}
					else
					{
						date = Convert.ToInt32(strings[0]);
					}
				}
				else
				{
					date = Convert.ToInt32(lines[i]);
				}
				// Only a strictly newer feed is taken: with dateNews 20, a feed dated 20 returns
				// false.
				if (date <= dateNews)
				{
					return false;
				}
				break;
			}
			dateNews = date;
			
			// read links
			string[] subsections = section[3].Split('[');
			string[] subsection = null;
			foreach (string sub in subsections)
			{
				subsection = sub.Split(']');
				if (subsection.Length < 2)
				{
					continue;
				}
				// The loop stops at the block for the current mode; every other block leaves
				// subsection null.
				if (mode == Mode.ios && subsection[0].CompareTo("ios") == 0)
				{
					break;
				}
				else if (mode == Mode.amazon && subsection[0].CompareTo("amazon") == 0)
				{
					break;
				}
				else if (mode == Mode.google && subsection[0].CompareTo("google") == 0)
				{
					break;
				}
				else if (mode == Mode.samsung && subsection[0].CompareTo("samsung") == 0)
				{
					break;
				}
				else if (mode == Mode.windows && subsection[0].CompareTo("windows") == 0)
				{
					break;
				}
				else if (mode == Mode.windowsPhone && subsection[0].CompareTo("windowsPhone") == 0)
				{
					break;
				}
				
				subsection = null;
			}
			
			if (subsection == null || subsection.Length < 2)
			{
				Debug.Log("NewsSystem: platform not in news list");
				return false;
			}

			lines = subsection[1].Split('\n');
			List<NewsEntry> entriesNew = new List<NewsEntry>();
			// First pass takes English entries, second the system language. A localized one
			// replaces the English entry of the same app in the new list, so UpdateEntryList
			// updates the live entry in place. A priority of 0 or less hides an entry.
			foreach (string line in lines)
			{
				if (string.IsNullOrEmpty(line) == true || line[0] == '/')
				{
					continue;
				}
				string[] strings = line.Split('|');
				if (strings.Length < 4)
				{
					continue;
				}
				// The app never lists itself.
				if (strings[1].CompareTo(instance.appid) == 0)
				{
					continue;
				}
				int priority = Convert.ToInt32(strings[3]);
				if (strings[0].CompareTo("en") == 0 && priority > 0)
				{
					NewsEntry entry = new NewsEntry("en", strings[1], strings[2], priority);
					if (_source == BannerSource.saved)
					{
						// Only saved data carries the new flag, in the fifth field; 0 means new.
						entry.isNew = strings[4][0] == '0';
					}
					entriesNew.Add(entry);
				}
			}
			
			if (systemLangid.CompareTo("en") != 0)
			{
				foreach (string line in lines)
				{
					string[] strings = line.Split('|');
					if (strings.Length < 4)
					{
						continue;
					}
					if (strings[1].CompareTo(instance.appid) == 0)
					{
						continue;
					}
					if (strings[0].CompareTo(systemLangid) == 0)
					{
						// The English entry of the same app is removed first, so a localized line
						// with priority 0 hides the app even when an English line exists.
						foreach (NewsEntry check in entriesNew)
						{
							if (strings[1].CompareTo(check.appid) == 0)
							{
								entriesNew.Remove(check);
								break;
							}
						}
						int priority = Convert.ToInt32(strings[3]);
						if (priority > 0)
						{
							NewsEntry entry = new NewsEntry(systemLangid, strings[1], strings[2], priority);
							if (_source == BannerSource.saved)
							{
								entry.isNew = strings[4][0] == '0';
							}
							entriesNew.Add(entry);
						}
					}
				}
			}
			
			UpdateEntryList(entriesNew, _source);
			
			// read banners
			lines = section[4].Split('\n');
			// The header line has a single field and is skipped by the field count check below.
			if (lines[0].CompareTo("banner") != 0)
			{
				Debug.LogError("NewsSystem: section \"banner\" error!");
				return false;
			}
			foreach (string line in lines)
			{
				if (string.IsNullOrEmpty(line) == true || line[0] == '/')
				{
					continue;
				}
				string[] strings = line.Split('|');
				if (strings.Length < 5)
				{
					continue;
				}
				if (strings[2].CompareTo(instance.appid) == 0)
				{
					continue;
				}
				// Only the system language and English are kept; AddBanner prefers the system
				// language.
				if (strings[1].CompareTo(systemLangid) != 0 && strings[1].CompareTo("en") != 0)
				{
					continue;
				}
				
				BannerSource source = _source;
				// More than six fields: 5 to 10 are show flags for ios, amazon, samsung, google,
				// windows and windowsPhone, and the source stays that of the feed. Six fields: the
				// last is the source flag written by SaveNews. Five fields: no flags, the source
				// stays that of the feed.
				if (strings.Length > 6)
				{
					if (mode == Mode.ios && strings[5][0] != '1')
					{
						continue;
					}
					if (mode == Mode.amazon && strings[6][0] != '1')
					{
						continue;
					}
					if (mode == Mode.samsung && strings[7][0] != '1')
					{
						continue;
					}
					if (mode == Mode.google && strings[8][0] != '1')
					{
						continue;
					}
					if (mode == Mode.windows && (strings.Length <= 9 || strings[9][0] != '1'))
					{
						continue;
					}
					if (mode == Mode.windowsPhone && (strings.Length <= 10 || strings[10][0] != '1'))
					{
						continue;
					}
				}
				else if(strings.Length == 6 && strings[5][0] == '0')
				{
					source = BannerSource.resource;
				}
				else if(strings.Length == 6 && strings[5][0] == '1')
				{
					source = BannerSource.saved;
				}
				else if(strings.Length == 6 && strings[5][0] == '2')
				{
					source = BannerSource.server;
				}
				
				// Fields are date|language|app id|picture|position; a date or position that is not
				// a number makes Convert.ToInt32 throw FormatException.
				AddBanner(strings[1], strings[2], Convert.ToInt32(strings[0]), strings[3], Convert.ToInt32(strings[4]), source);
			}
			
			return true;
		}
		
		/// <summary>
		/// Merges the parsed entries into entries by app id, keeping the existing objects and their
		/// new flags. An app in both lists is updated only when its language or link changed. An
		/// app only in the new list is added, and an app missing from it is removed.
		/// </summary>
		private static void UpdateEntryList(List<NewsEntry> _entriesNew, BannerSource _source)
		{
			foreach (NewsEntry entry in entries)
			{
				entry.used = false;
			}
			
			foreach (NewsEntry entry in _entriesNew)
			{
				bool found = false;
				foreach (NewsEntry check in entries)
				{
					if (entry.appid.CompareTo(check.appid) == 0)
					{
						found = true;
						check.used = true;
						if (entry.langid.CompareTo(check.langid) != 0 || entry.link.CompareTo(check.link) != 0)
						{
							check.UpdateEntry(entry.langid, entry.link, entry.priority);
							break;
						}
					}
				}
				
				if (found == false)
				{
					if (entry.isNew == false)
					{
						// A new entry is marked new when it came from the server or allNewsAreNew
						// is set, unless its saved flag already did so.
						entry.isNew = (_source == BannerSource.server || allNewsAreNew == true);
					}
					entry.used = true;
					entries.Add(entry);
				}
			}
			
			// Walking backwards keeps indices valid while removing.
			for (int i = entries.Count - 1; i >= 0; --i)
			{
				if (entries[i].used == false)
				{
					entries.RemoveAt(i);
				}
			}
		}
		
		/// <summary>
		/// Runs once per loaded feed, from Update. It links each banner to a texture with the same
		/// date and picture, reusing existing ones so loaded images are kept, creates missing
		/// textures with the banner's source and drops unused ones. It then sorts entries, attaches
		/// each entry's banner by app id, removes entries without one, recounts the new entries and
		/// saves.
		/// </summary>
		private static void FinishUpdate()
		{
			Debug.Log("NewsSystem: FinishUpdate");
			
			foreach (BannerTexture banner in bannerTextures)
			{
				banner.used = false;
			}
			foreach (BannerInfo banner in banners)
			{
				banner.texture = null;
				
				foreach (BannerTexture check in bannerTextures)
				{
					if (banner.date == check.date && banner.picName.CompareTo(check.picName) == 0)
					{
						check.used = true;
						banner.texture = check;
						break;
					}
				}
				
				if (banner.texture == null)
				{
					banner.texture = new BannerTexture(banner.date, banner.picName, banner.source);
					bannerTextures.Add(banner.texture);
				}
			}
			for (int i = bannerTextures.Count - 1; i >= 0; --i)
			{
				if (bannerTextures[i].used == false)
				{
					bannerTextures.RemoveAt(i);
				}
			}
			
			// Sorted before banners are attached, so the indices used by LoadSingleBanner follow
			// NewsEntry.Compare order.
			entries.Sort(NewsEntry.Compare);
			
			for (int i = entries.Count - 1; i >= 0; --i)
			{
				entries[i].banner = null;
				
				foreach (BannerInfo banner in banners)
				{
					if (entries[i].appid.CompareTo(banner.appid) == 0)
					{
						entries[i].banner = banner;
						break;
					}
				}
				
				if (entries[i].banner == null)
				{
					Debug.LogError("NewsSystem: entry without banner!");
					entries.RemoveAt(i);
				}
			}
			
			numNewNews = 0;
			foreach (NewsEntry entry in entries)
			{
				if (entry.IsNew() == true)
				{
					++numNewNews;
				}
			}
			
			SaveNews();
		}
		
		/// <summary>
		/// In the editor files go to a Savegames folder beside Assets; on devices they go to the
		/// persistent data folder.
		/// </summary>
		public static string GetPath(string fileName)
		{
			if (Application.isEditor == true)
			{
				return Application.dataPath + "/../Savegames/" + fileName;
			}
			else
			{
				return Application.persistentDataPath + "/" + fileName;
			}
		}
		
		/// <summary>
		/// True only after a loaded feed has been finished and its image step has ended.
		/// </summary>
		public static bool IsReady()
		{
			return (state == State.upToDate);
		}

		/// <summary>
		/// Reloads from the server only. It is ignored while offline or while an update is running,
		/// so at most one download runs at a time.
		/// </summary>
		public static void Refresh()
		{
			if (forceOffline == false && Application.internetReachability != NetworkReachability.NotReachable && state == State.upToDate)
			{
				state = State.loadServerList;
				
				instance.StartCoroutine(GetNewsFromServer());
			}
		}
		
		/// <summary>
		/// Keeps one banner per app id. A banner in the system language is not replaced by one in
		/// another language, and one in the same language is replaced only by a newer date. Example
		/// with system language de: a stored de dated 5 ignores an en dated 9; a stored en dated 5
		/// takes a de dated 3; a stored de dated 5 takes a de dated 7.
		/// </summary>
		private static void AddBanner(string _langid, string _appid, int _date, string _picName, int _position, BannerSource _source)
		{
			foreach (BannerInfo banner in banners)
			{
				if (banner.appid.CompareTo(_appid) == 0)
				{
					if (banner.langid.CompareTo(systemLangid) == 0 && _langid.CompareTo(systemLangid) != 0)
					{
						return;
					}
					if (banner.date >= _date && banner.langid.CompareTo(_langid) == 0)
					{
						return;
					}
					banner.langid = _langid;
					banner.Update(_date, _picName, _position, _source);
					return;
				}
			}
			banners.Add(new BannerInfo(_langid, _appid, _date, _picName, _position, _source));
		}
		
		#region NEWS_INTERFACE

		/// <summary>
		/// Index into entries of the banner chosen by LoadSingleBanner, or -1 when none is chosen.
		/// </summary>
		private static int singleBannerIndex = -1;

		/// <summary>
		/// Called when the news screen opens. In up to date it reloads the feed once
		/// refreshInterval has passed, and otherwise reloads released textures. _show true opens
		/// the list and clears the new flags; false puts the GUI in its start state.
		/// </summary>
		public static void Activate(bool _show)
		{
			if (state == State.upToDate)
			{
				if (updateCounter > instance.refreshInterval)
				{
					Refresh();
				}
				else
				{
					instance.StartCoroutine(LoadImages());
				}
			}
			if (_show == true)
			{
				OnNewsShown();
				FlurryHandler.LogEvent("ShowNews");
				
				if (callbackClick != null)
				{
					callbackClick(ClickTarget.news);
				}
				
				NewsGUI.SetState(GuiState.news);
			}
			else
			{
				NewsGUI.SetState(GuiState.start);
			}
			Debug.Log("NewsSystem: Activate NewsSystem");
		}
		
		/// <summary>
		/// Hides the GUI and frees the textures, which Activate loads again.
		/// </summary>
		public static void Deactivate()
		{
			Debug.Log("NewsSystem: Deactivate NewsSystem");
			NewsGUI.SetState(GuiState.off);
			ReleaseImages();
		}
		
		public static void OnGetFocus()
		{
			NewsGUI.OnGetFocus();
		}
		
		/// <summary>
		/// Only drops the references; UnloadUnusedAssets then lets Unity free assets that are no
		/// longer referenced.
		/// </summary>
		public static void ReleaseImages()
		{
			if (bannerTextures == null)
			{
				return;
			}
			
			Debug.Log("NewsSystem: ReleaseImages");
			foreach (BannerTexture banner in bannerTextures)
			{
				banner.texture = null;
			}
			singleBannerIndex = -1;
			Resources.UnloadUnusedAssets();
		}
		
		/// <summary>
		/// A negative index picks a random entry; Random.Range with ints excludes the upper bound,
		/// so 3 entries give 0 to 2. An index past the end does nothing. Each entry needs the
		/// banner that FinishUpdate gave it.
		/// </summary>
		public static void LoadSingleBanner(int _index)
		{
			if (entries == null || _index >= entries.Count || entries.Count < 1)
			{
				return;
			}
			singleBannerIndex = (_index < 0) ? UnityEngine.Random.Range(0, entries.Count) : _index;
			instance.StartCoroutine(LoadImage(entries[singleBannerIndex].banner.texture));
		}
		
		/// <summary>
		/// Null until LoadSingleBanner chooses an entry, and again after ReleaseImages; the texture
		/// may still be loading.
		/// </summary>
		public static NewsEntry GetSingleBanner()
		{
			if (singleBannerIndex < 0)
			{
				return null;
			}
			return entries[singleBannerIndex];
		}
		
		#endregion
	}
}
