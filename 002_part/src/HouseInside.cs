using UnityEngine;

/// <summary>
/// A level entered from the farm: the camera starts at startCamera, the flags tell IngameUI which
/// buttons and bars to show, and back returns to the farm unless a level overrides OnBack.
/// </summary>
public class HouseInside : Level {
	public CameraTarget startCamera;
	public bool showBackToFarmButton = true;
	public bool showMainMenuButton = false;
	public bool showProgressBars = true;

	protected override void Start() {
		base.Start();
		if(startCamera != null) {
			CameraControl.GetInstance().InstantlySetTarget(startCamera);
		}
	}

	public virtual void OnBack() {
		Game.ShowFarmOverview();
	}
}
