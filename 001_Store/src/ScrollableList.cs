using UnityEngine;
using System.Collections.Generic;

public abstract class ScrollableListElement : MonoBehaviour
{
	public abstract void Populate();
	public abstract void SetOffset( Vector2 _offset );
	
	public virtual void SetVisible( bool _visible )
	{
		BrinozaUtils.SetActiveRecursively( gameObject, _visible );
	}
}

public class ScrollableList : MonoBehaviour
{
	public UIElement container;
	public int elementOffset = -160;
	public bool verticalScrolling;
	public float sensitivity = 1.8f;
	public float emptySlotsAtStart;
	public float emptySlotsAtEnd = 2.0f;
	public int borderY;
	public int borderX;
	public bool changeCamClipPlanes = true;
	
	private float delta;
	private int numVisibleElements;
	private int visibleSlots = -1;
	
	// default size - screens that differ will be scaled accordingly
	private Vector2 targetSize = new Vector2( 1024.0f, 768.0f );
	
	protected float scroll;
	
	protected List<ScrollableListElement> buttons = new List<ScrollableListElement>();

	protected ScrollableListElement AddElement( ScrollableListElement _prefab )
	{
		ScrollableListElement element = Instantiate( _prefab );
		
		element.transform.parent = container.transform;
		
		int index = buttons.Count;
		
		// The index prefix keeps instance names unique and in insertion order.
		element.name = index.ToString() + element.name;
		
		// Elements start hidden. Update shows and populates the ones that fall within the visible
		// slots.
		element.SetVisible( false );
		
		Vector2 offset = Vector2.zero;
		if ( verticalScrolling)
			offset.y = index * elementOffset - emptySlotsAtStart * elementOffset; // this slightly shifts the whole list
		else
			offset.x = index * elementOffset + emptySlotsAtStart * elementOffset; // this slightly shifts the whole list
		
		element.SetOffset( offset );

		buttons.Add( element );
		
		// The scroll limit in Update depends on this count, so it has to track every added
		// element.
		numVisibleElements = buttons.Count;
		
		return element;
	}
	
	protected void OnEnable()
	{
		// Subscribe to all the delegates of interest
		FingerGestures.OnFingerDragMove += OnDragMove;
	}
	
	protected void OnDisable()
	{
		// Unsubscribe when the script is disabled or destroyed to avoid "MissingReferenceException"
		FingerGestures.OnFingerDragMove -= OnDragMove;

		// Clearing delta stops leftover momentum from carrying over when the list is enabled
		// again.
		delta = 0;
	}
	
	protected void ClearList()
	{
		// The list is emptied first so Update never touches elements that are being destroyed.
		buttons.Clear();
		BrinozaUtils.DestroyChildren( container.transform );
	}
	
	private void OnDragMove( int _fingerIndex, Vector2 _fingerPos, Vector2 _delta )
	{	
		// Only the axis along the scroll direction is used. Each drag event replaces delta rather
		// than adding to it.
		delta = ( verticalScrolling ) ? _delta.y : _delta.x;	
		delta *= sensitivity;
	}
	
	protected virtual float GetScale()
	{
		float widthRatio = Screen.width / targetSize.x;
		float heightRatio = Screen.height / targetSize.y;
		
		// we need to have everything visible, so we want to use the smaller ratio for scaling ( for landscape, this is height )
		return Mathf.Min( widthRatio, heightRatio );
	}
	
	protected void Update()
	{	
		float scale = GetScale();
		
		// slow down (finger no longer moving) and add mouse input on pc
		delta *= 0.98f;
		// The threshold is in unscaled units, so the same finger speed stops at the same point on
		// every screen size.
		if ( Mathf.Abs( delta / scale ) < 0.5f )
		{
			delta = 0;
		}
		
		float target = scroll + delta/scale;
		
		// interpolate - makes movement smoother
		float t = 0.8f;
		// Each frame moves 20% of the way toward the target, which acts as exponential smoothing.
		scroll = scroll * t + target * (1.0f - t);
		
		// if the list is not scrable, this will be 0
		float lowerLimit = -elementOffset * (numVisibleElements + emptySlotsAtEnd + emptySlotsAtStart);
		
		if ( verticalScrolling )
		{
			// For vertical lists the minimum of lowerLimit minus the 768 target height is applied
			// before the floor of 0, so a list shorter than one screen always settles at 0.
			scroll = Mathf.Min( lowerLimit - targetSize.y, scroll );
			scroll = Mathf.Max( 0, scroll );
		}
		else
		{
			// Horizontal scroll runs negative. It is held between lowerLimit plus the 1024 target
			// width and 0.
			scroll = Mathf.Max( lowerLimit + targetSize.x, scroll );
			scroll = Mathf.Min( 0, scroll );
		}
		
		float effectiveElementOffset = Mathf.Abs(elementOffset);
		
		if ( verticalScrolling)
		{
			container.offset.y = Mathf.Floor( scroll );
			visibleSlots = Mathf.CeilToInt( (Screen.height/scale - borderY)/effectiveElementOffset );
		}
		else 
		{
			container.offset.x = Mathf.Floor( scroll );
			visibleSlots = Mathf.CeilToInt( (Screen.width/scale - borderX)/effectiveElementOffset );
		}
		
		// Example: scroll -480, slot size 160 and one empty start slot give firstVisible 3 - 1 =
		// 2.
		int firstVisible = Mathf.FloorToInt( Mathf.Abs(scroll)/effectiveElementOffset - emptySlotsAtStart );
		int lastVisible = firstVisible + visibleSlots;
		
		// nice list way
		for ( int i=0; i < buttons.Count; i++ )
		{
			// Elements outside the slot window are deactivated. They are populated only the first
			// time they become active again, so Populate runs lazily on scroll-in.
			if ( (i < firstVisible) || (i > lastVisible) )
			{
				// not visible
				buttons[i].SetVisible(false);
			}
			else
			{
				if ( !buttons[i].gameObject.activeInHierarchy )
				{
					// activate it
					buttons[i].SetVisible(true);
					// populate it (lazy)
					buttons[i].Populate();
				}
			}
		}
	}
	
	protected virtual void Awake()
	{
		ClipCameraPlanes();
		
		// The scroll position is restored per list name, so two lists sharing a name share one
		// stored position.
		scroll = PlayerPrefs.GetFloat( name + "_scrollBackup" );
	}
	
	protected virtual void OnDestroy()
	{
		UndoClip();
		
		PlayerPrefs.SetFloat( name + "_scrollBackup", scroll );
	}
	
	protected void ClipCameraPlanes()
	{
		if ( changeCamClipPlanes && Camera.main != null )
		{
			PlayerPrefs.SetFloat( name + "_farClipBackup", Camera.main.farClipPlane );
			// Setting the far plane just past the near plane hides 3D scene geometry while the
			// list is shown. The original value is kept in PlayerPrefs so UndoClip can restore it.
			Camera.main.farClipPlane = Camera.main.nearClipPlane + 0.001f;
		}	
	}
	
	protected void UndoClip()
	{
		if ( changeCamClipPlanes && Camera.main != null )
		{
			Camera.main.farClipPlane = PlayerPrefs.GetFloat( name + "_farClipBackup" );
		}
	}
	
	protected void ResetScrolling()
	{	
		scroll = 0.0f;
		
		if ( changeCamClipPlanes )
		{
			PlayerPrefs.SetFloat( name + "_scrollBackup", 0.0f );
		}
	}
}
