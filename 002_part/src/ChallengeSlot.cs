/*
 * Displays one challenge in a list: its number, overview image and a button state that depends on
 * whether the challenge is unlocked. Unlocked slots also show energy icons, the selection arrow, a
 * time, stars and a medal. With showHighscore set, the slot presents the best result. Without it,
 * as on the results popup, it shows the last result and the last time, and stars and medal can
 * appear one after another with sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeSlot : ScrollableListElement
{
	public UITextField numberText;
	public UITextField timeText;
	public UIElement medal;
    public UIElement energyGood;
    public UIElement energyBad;
    public UITexture overview;
	public UITextField lastTimeText;
    public UIElement arrow;
    public bool showHighscore = true;
    public bool showStarsDelayedAndWithSound = false;
    public UIElement timeIcon;

	private GateChallenge challenge;
    /// <summary>
    /// Position in the list; shown as index + 1 and compared with
    /// ChallengeOverviewPopup.lastChallengeIndex.
    /// </summary>
    public int index;
	
	public void Setup( GateChallenge _challenge, int _index )
	{
		this.challenge = _challenge;
        this.index = _index;
        Populate();
	}

    public override void Populate()
    {
        SaveData data = Game.GetSaveData();
        RidingChallengeInfo info = data.GetChallengeInfoForCurrentHorse(challenge.id);

        numberText.SetText((index+1).ToString());

        overview.texture = challenge.overviewImage;

        bool isLocked = this.IsLocked();
        UIButton button = GetComponent<UIButton>();
        button.SetState(isLocked ? ButtonState.Disabled : ButtonState.Idle);
        // A locked slot shows only its number and overview image; the root is reactivated after
        // the recursive hide so the slot stays in the list, and an inactive slot stays inactive.
        if (isLocked)
        {
            bool wasShown = this.gameObject.activeInHierarchy;
            BrinozaUtils.SetActiveRecursively(gameObject, false);
            gameObject.SetActive(true);
            numberText.gameObject.SetActive(true);
            overview.gameObject.SetActive(true);
            gameObject.SetActive(wasShown);
            return;
        }

		// Set Energy icons
        bool hasEnergy = HorseManager.GetHorse().energy >= challenge.energyCost;
		energyGood.gameObject.SetActive( hasEnergy );
		energyBad.gameObject.SetActive( !hasEnergy );
		
		// Show arrow?
		int lastChallengeIndex = ChallengeOverviewPopup.lastChallengeIndex;
		// The arrow stays only on the slot last selected in the overview and only in highscore
		// mode; this code never reactivates it.
		if( this.index != lastChallengeIndex || !this.showHighscore )
		{
			BrinozaUtils.SetActiveRecursively(arrow.gameObject, false);
		}
		
		// Show content
        bool wasActive = this.gameObject.activeInHierarchy;
        gameObject.SetActive(true);
        ShowResult(info);
        gameObject.SetActive(wasActive);
    }

    private bool IsLocked()
    {
        SaveData data = Game.GetSaveData();
        bool isUnlocked = data.IsChallengeUnlocked(challenge);
        return !isUnlocked;
    }

    public override void SetOffset(Vector2 _offset)
    {
        GetComponent<UIElement>().offset = _offset;
    }

    private void ShowResult(RidingChallengeInfo _info)
    {
        // Select results to show
        RidingResult result = this.showHighscore ? _info.best : _info.last;
        float time = _info.best.laptime;
        // Times above 100000 seconds are shown as 0.
        if (time > 100000)
        {
            time = 0;
        }

        // If local highscore and it's still at 99:59:59.999 (time never played) then show 
        // the target time instead.
        if (!this.showHighscore && time > challenge.targetTimeSeconds)
        {
            // For example, a target of 60 s with a best time of 75 s displays 60 s.
            time = challenge.targetTimeSeconds;
        }

        timeText.SetText(BrinozaUtils.GetFormattedTime(time));

        // Medal / Stars
        float delay = this.showStarsDelayedAndWithSound ? 1 : 0;
        StartCoroutine(ShowStarsAndMedal(result, delay));

        // Show last time
        if (this.showHighscore)
        {
            BrinozaUtils.SetActiveRecursively(lastTimeText.gameObject, false);
            BrinozaUtils.SetActiveRecursively(timeIcon.gameObject, false);
        }
        else
        {
            ShowLastTime();
        }
    }

    /// <summary>
    /// Used only in last-result mode; it shows the most recent lap time, again with times above
    /// 100000 shown as 0.
    /// </summary>
    private void ShowLastTime()
    {
        BrinozaUtils.SetActiveRecursively(lastTimeText.gameObject, true);

        SaveData data = Game.GetSaveData();
        RidingChallengeInfo info = data.GetChallengeInfoForCurrentHorse(challenge.id);
        float time = info.last.laptime;
        if (time > 100000)
        {
            time = 0;
        }
        lastTimeText.SetText(BrinozaUtils.GetFormattedTime(time));

        // Highlight in red when last time got worse
        if (info.last.laptime > info.best.laptime)
        {
            // The color is only set to red here, never set back.
            lastTimeText.fontColor = Color.red;
        }
    }

    /// <summary>
    /// Hides the children named star1 to star3 and the medal, then reveals as many stars as
    /// XP.CalculateStars returns. With a delay of 1 and two stars, star1 appears at 1 s and star2
    /// at 2 s. Nothing happens at 3 s, and a medal, if earned, appears at 4 s.
    /// </summary>
    private System.Collections.IEnumerator ShowStarsAndMedal(RidingResult _result, 
        float _delay)
    {
        // Hide all
        for (int i = 1; i <= 3; i++)
        {
            // Lookup is by child name, so the slot prefab needs children named exactly star1,
            // star2 and star3.
            Transform starTrans = transform.Find("star" + i);
            starTrans.gameObject.SetActive(false);
        }
        medal.gameObject.SetActive(false);

        int numStars = XP.CalculateStars(_result);
        for (int i = 1; i <= 3; i++)
        {
            if (_delay > 0)
            {
                yield return new WaitForSeconds(_delay);
            }

            Transform starTrans = transform.Find("star" + i);
            if (i <= numStars)
            {
                starTrans.gameObject.SetActive(true);
                if (_delay > 0)
                {
                    SoundPlayer.Instance.Play(ESound.RidingGotStar);
                }
            }
        }

        if (_delay > 0)
        {
            yield return new WaitForSeconds(_delay);
        }

        bool hasMedal = XP.HasMedal(_result, challenge);
        if (hasMedal)
        {
            medal.gameObject.SetActive(true);
            if (_delay > 0)
                SoundPlayer.Instance.Play(ESound.RidingGotMedal);
        }
    }
}
