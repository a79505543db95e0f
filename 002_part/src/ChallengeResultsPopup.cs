/*
 * Shows the outcome of a finished challenge in one freshly created slot set to the last-result
 * mode, with delayed stars and sound. The slot's energy icons are hidden. The in-game UI is
 * reactivated and refreshed, and a random tip is displayed. Going back either opens the
 * showjumping banner or ends the riding session directly.
 */
using UnityEngine;

public class ChallengeResultsPopup : MonoBehaviour
{
	public ChallengeSlot slotPrefab;
	public Transform slotContainer;
	public int numRandomTips = 4;
	private ChallengeSlot slot;
	
	public void SetChallenge( GateChallenge _challenge, int _index )
	{
		slot = Instantiate(slotPrefab);
		slot.transform.parent = slotContainer;
		// These flags must be set before Setup, because Setup calls Populate, which reads them.
		slot.showHighscore = false;
        slot.showStarsDelayedAndWithSound = true;
		slot.Setup(_challenge, _index);
        BrinozaUtils.SetActiveRecursively(slot.energyBad.gameObject, false);
        BrinozaUtils.SetActiveRecursively(slot.energyGood.gameObject, false);		
		
		// The IngameUI may have been disabled by a popup start, now reset it and 
		// update it to the current energy.
		IngameUI ingameUI = Game.GetMenuController().uiIngame.GetComponent<IngameUI>();
		BrinozaUtils.SetActiveRecursively(ingameUI.gameObject, true);
		ingameUI.Update();
		
		InfoTextPopup infoTextPopup = GetComponentInChildren<InfoTextPopup>();
        // The integer Random.Range excludes its upper bound, so numRandomTips = 4 picks TIP_1 to
        // TIP_3.
        int randomTipIndex = Random.Range(1, numRandomTips);
        infoTextPopup.Setup(Portrait.Riding, "TIP_" + randomTipIndex);
    }

    public void BackToChallengeOverview( EventInfo _info )
    {
        RidingHall hall = Game.level.GetComponent<RidingHall>();

        // show ride banner?
        if (hall.ShouldBannerAppear())
        {
            MenuController ctrl = Game.GetMenuController();
            ctrl.ShowPopup(PopupType.BannerShowjumping);
        }
        else
        {
            hall.OnEndRiding(null); // will work with any state
        }
    }
}
