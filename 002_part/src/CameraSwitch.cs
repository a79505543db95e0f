/*
 * Shows one camera of the list at a time and switches to the next one on request. Start enables
 * only camera 0 for one frame, then turns all cameras back on before activating the chosen one.
 * Each switch also logs an event, refreshes render distances and shows the rider mesh only for
 * camera index 1.
 */
using UnityEngine;
using System.Collections;

public class CameraSwitch : MonoBehaviour
{
	public Camera[] cameras;
	
	/// <summary>
	/// Static, so the chosen view carries over to later instances, for example when a level is
	/// reloaded.
	/// </summary>
	private static int activeCamIndex = 0;
	
	protected IEnumerator Start()
	{
        // disable all cameras except [0]
        for( int i=1; i<cameras.Length; i++)
        {
            cameras[i].enabled = false;
        }
        yield return new WaitForEndOfFrame();
        for( int i=1; i<cameras.Length; i++)
        {
            cameras[i].enabled = true;
        }
		UpdateCam();
	}

    private void UpdateCam()
    {
        // disable camera
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].gameObject.SetActive(false);
        }

        // reset cam index
        if (activeCamIndex >= cameras.Length)
            activeCamIndex = 0;

		// Log the event
		FlurryHandler.LogEvent("CameraSwitch", "Camera", (activeCamIndex == 0) ? "FirstPerson" : "Follow");
		
        // get next cam
        Camera nextCam = cameras[activeCamIndex];
        nextCam.gameObject.SetActive(true);

        Game.SetRenderDistances();
        
        // enable rider mesh for "follow horse" cam
        RidingHorse horse = (RidingHorse) FindObjectOfType( typeof( RidingHorse ) );
        if( horse != null )
        {
            horse.SetRiderEnabled( activeCamIndex == 1 );
        }
    }

    public void OnNextCam( EventInfo _info )
    {
        activeCamIndex += 1;
        UpdateCam();
    }
}
