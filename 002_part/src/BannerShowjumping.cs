/*
 * Backs a banner popup with two actions. One button opens a stored link in the browser; closing
 * the popup also ends the current riding session in the riding hall.
 */
using UnityEngine;

public class BannerShowjumping : MonoBehaviour
{
    public string
        m_LinkApple;
    public string
        m_LinkGoogle;
    public string
        m_LinkAmazon;

	public void OpenLink ()
    {
        Application.OpenURL(this.m_LinkGoogle);
    }

    public void OnClosePopup()
    {
        MenuController.ClosePopup();

        RidingHall rh = Game.level.GetComponent<RidingHall>();
        rh.OnEndRiding(null); // will work with any state
    }
}
