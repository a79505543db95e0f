/*
 * Data holders for the news list: a NewsEntry holds a link and priority and points to a
 * BannerInfo, which describes the picture and its layout rect and points to a BannerTexture
 * holding the loaded image. Each Update method sets isNew and clears the child reference, so the
 * child has to be attached again afterwards. The constructors clear isNew after calling Update, so
 * a freshly created object counts as not new while an updated one counts as new.
 */
using UnityEngine;

namespace News
{
	public class BannerTexture
	{
		public	int date;
		public 	string picName;
		public	Texture2D texture;
		public	BannerSource source;
		public 	bool used;
	
		public	BannerTexture( int _date, string _picName, BannerSource _source)
		{
			date = _date;
			picName = _picName;
			source = _source;
			used = true;
		}
	}

	public class BannerInfo
	{
		public	string langid;
		public	string appid;
		public int date;
		public	string picName;
		public	int position;
		public	Rect rect;

		public	BannerTexture texture;
		public	BannerSource source;
		public	bool isNew;
		public	bool available;
		
		public BannerInfo( string _langid, string _appid, int _date, string _picName, int _position, BannerSource _source )
		{
			langid = _langid;
			appid = _appid;
			Update(_date, _picName, _position, _source );
			isNew = false;
		}
		
		public void Update( int _date, string _picName, int _position, BannerSource _source) 
		{
			texture = null;
			position = _position;
			picName = _picName;
			source = _source;
			date = _date;
			
			isNew = true;
			
			// Position 0 uses a single 768x256 banner; any other position uses a 1024x1024 image
			// moved up by 256 per step past the first, e.g. position 3 gives y = -512, so a
			// clipping group shows a different band of it.
			if(position == 0) {
				rect = new Rect(0, 0, 768.0f, 256.0f);
			} else {
				rect = new Rect(0, -256 * (_position-1), 1024.0f, 1024.0f);				
			}
		}
	}
	
	public class NewsEntry
	{
		public string langid;
		public string appid;
		public string link;
		
		public	BannerInfo banner;
		public	int priority;
		
		public	bool isNew;
    	public	bool used;
    
		public NewsEntry( string _langid, string _appid, string _link, int _priority )
		{
			appid = _appid;
			
			UpdateEntry( _langid, _link, _priority);
			
			isNew = false;
		}
		
		public void UpdateEntry( string _langid, string _link, int _priority )
		{
			isNew = true;
			
			langid = _langid;
			link = _link;
			priority = _priority;
			
			banner = null;
		}
		
		/// <summary>
		/// Sorts by descending priority: Compare on priorities 5 and 2 returns -1, so the entry
		/// with 5 comes first.
		/// </summary>
		public static int Compare( NewsEntry _a, NewsEntry _b)
		{
			if(_a.priority == _b.priority) {
				return 0;
			} else {
				return (_a.priority < _b.priority) ? 1 : -1;
			}
		}
		
		public	bool IsNew()
		{
			// An entry counts as new when either it or its banner was updated.
			return (isNew || banner.isNew);
		}
		
		public	void SetOld()
		{
			isNew = false;
			banner.isNew = false;				
		}
		
		public	void OnShown()
		{
			isNew = false;
			banner.isNew = false;	
		}
	}
}
