/*
 * Appends a banner element built from bannerPrefab to the scrollable list and fills it at once.
 */
using UnityEngine;

public class AdScrollableList : ScrollableList
{
	public AdScrollableListElement bannerPrefab;

	public void AddNewsBanner()
	{
	    if (AdScrollableListElement.NewsTextureAvailable())
		{
			AdScrollableListElement banner = AddElement( bannerPrefab ) as AdScrollableListElement;
			banner.Populate();
		}
	}
}
