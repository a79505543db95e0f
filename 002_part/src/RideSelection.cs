/*
 * Handles the ride-selection screen, where each icon stands for a level tied to an in-app product.
 * Start fades the music in, clears the selection flag and gives icons of unavailable products
 * their disabled texture. Clicking an available icon loads its level and fades the music out.
 * Clicking an unavailable icon opens the store for that product.
 */
using UnityEngine;

public class RideSelection : HouseInside
{	
	/// <summary>
	/// Static flag that blocks further level loads after the first click until Start runs again.
	/// </summary>
	public static bool levelSelected = false;
	
	protected override void Start()
	{
		base.Start();

		// Fade in music from sleep mode
		MenuController ctrl = Game.GetMenuController();
		ctrl.musicTheme.FadeIn();

		levelSelected = false;
		UpdateButtons();
		FlurryHandler.LogEvent("enter_ride_selection");
	}
	
	public void OnIconClicked( EventInfo _info )
	{
        Debug.Log("clicked icon: " + _info.caller);

		// Get House Data
		House house = _info.caller.GetComponent<House>();

		if( house != null && !levelSelected)
		{
			// Get InAppType
			InAppConnection connection = _info.caller.GetComponent<InAppConnection>();
			bool isAvailable = Game.IsProductAvailable(connection.inAppType);
			if( isAvailable )
			{
                // Load correct level
                Debug.Log("load level: " + house.levelName);
                levelSelected = true;
                Game.LoadLevel(house.levelName);

                // Fade out music
                MenuController ctrl = Game.GetMenuController();
                ctrl.musicTheme.FadeOut();
            }
			else
			{
				// Show store menu
				Store.IngameStoreUI.Show( connection.inAppID );
			}
		}
	}
	
	private void UpdateButtons()
	{
		InAppConnection[] connections = this.GetComponentsInChildren<InAppConnection>();
		for(int i=0;i<connections.Length;i++)
		{
			UIButton button = connections[i].GetComponent<UIButton>();
			bool isAvailable = Game.IsProductAvailable(connections[i].inAppType);
			if( !isAvailable )
			{
				// Unavailable buttons show the disabled texture in every state but are set to
				// Idle, so they stay clickable and lead to the store.
				button.textureIdle = button.textureDisabled;
				button.texturePressed = button.textureDisabled;
				button.textureSelected = button.textureDisabled;
			}
			button.SetState(ButtonState.Idle);
		}
	}
}
