/*
 * Builds the scrollable list of challenge slots for the riding hall's current challenge group and
 * starts the chosen challenge. Challenge-pack entries are added only when the free-challenge item
 * is not loaded. Selecting a slot first checks the horse's energy; if there is enough, it records
 * the slot's list position, closes the popup and starts the challenge. The static fields keep the
 * scroll position and the last selection while the group stays the same.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeOverviewPopup : ScrollableList
{
	public ScrollableListElement elementPrefab;
	
	public static int lastChallengeIndex = -1;
	private static ChallengeGroup lastChallengeGroup;
	
	private RidingHall ridingHall;
	
    /// <summary>
    /// When the group differs from the one last shown, scrolling and the remembered index are reset
    /// and base.Awake is skipped; otherwise the base restores the previous list state.
    /// </summary>
    protected override void Awake()
    {
        ridingHall = Game.level.GetComponent<RidingHall>();

        if (lastChallengeGroup != ridingHall.challengeGroup)
        {
            ResetScrolling();
            lastChallengeIndex = -1;
        }
        else
            base.Awake();

        lastChallengeGroup = ridingHall.challengeGroup;
    }

	protected void Start()
	{
        CreateButtons();
	}
	
	private void CreateButtons()
	{
        // collect challenges and create a list
        List<GateChallenge> challenges = new List<GateChallenge>();
        int count = RidingHall.GetNumChallenges();
        for( int i=0; i<count; i++)
        {
            GateChallenge challenge = RidingHall.GetChallenge(i);
            // While the free-challenge item is loaded, only challenges of the hall's own group are
            // listed.
            if (Game.loadInAppItemId == "FreeChallenge")
            {
                if (ridingHall.challengeGroup == challenge.challengeGroup)
                {
                    challenges.Add(challenge);
                }
            }
            else if (ridingHall.challengeGroup == challenge.challengeGroup || IsChallengePack(challenge))
            {
                // add challange
                challenges.Add(challenge);
            }
        }

        // The list index i is the slot's position among the filtered challenges, not the challenge
        // id; the id goes into the listener's userData.
        for( int i =0; i<challenges.Count; i++)
        {
            ChallengeSlot slot = (ChallengeSlot) AddElement(elementPrefab);
            slot.Setup(challenges[i], i);
            EventListener listener = slot.GetComponent<EventListener>();
            listener.target = this.gameObject;
            listener.callback = "OnChallangeSelected";
            // OnChallangeSelected reads this id back from the caller's userData to identify the
            // challenge.
            listener.userData.intData = challenges[i].id;
        }
    }

    /// <summary>
    /// True only in the main riding hall, for challenges in the pack group, and only while the pack
    /// product is available.
    /// </summary>
    private bool IsChallengePack(GateChallenge _challenge)
    {
        return
            ridingHall.challengeGroup == ChallengeGroup.Ridinghall &&
            _challenge.challengeGroup == ChallengeGroup.ChallengePack &&
            Game.IsProductAvailable(InAppType.ChallangePack);
    }

	private void OnChallangeSelected(EventInfo _info)
    {
		int challengeId = _info.caller.userData.intData;
		
		if( !this.HasEnoughEnergy(challengeId) )
		{
			Debug.LogWarning("not allowed to start");

			string text = LocaManager.GetString("LESS_ENERGY");
			// The hall object and the ShowChallengeOverview callback name are passed along with
			// the notification, and the challenge is not started.
			Game.GetMenuController().Notify(text, ridingHall.gameObject, "ShowChallengeOverview");
			return;
		}

        // This stores the list position, which ChallengeSlot compares against to show its arrow
        // and which the results popup receives.
        lastChallengeIndex = _info.caller.GetComponent<ChallengeSlot>().index;
        MenuController.ClosePopup();
		ridingHall.StartChallenge(challengeId);
    }
	
	private bool HasEnoughEnergy( int _challengeId )
	{
		GateChallenge challenge = RidingHall.GetChallenge(_challengeId);
		
		float energyCost = challenge.energyCost;
		float energy = HorseManager.GetHorse().energy;
		
		bool enoughEnergy = energy >= energyCost;
		return enoughEnergy;
	}
}
