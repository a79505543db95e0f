/*
 * Runs one gate course from start to results. Awake turns GateWrapper placeholders into Gates,
 * collects all gates ordered by name and hides their arrows. Start puts the horse at the first
 * gate, may show a tutorial and keeps a random subset of coin spawn points. Each frame, Update
 * spins and collects coins and advances to the next gate when the current gate reports a pass or a
 * fail, adding a time penalty on a fail. It also starts the lap clock and takes the energy cost on
 * the first gear change, and pauses the horse while a popup is open. After the last gate, the
 * horse is stopped, results, unlocks, statistics and XP are saved, and a coroutine updates
 * achievements before opening the results popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class GateChallenge : MonoBehaviour
{
    public ChallengeGroup challengeGroup;
    public int id;
    public int unlockId; // will unlock the challenge given by that id at the end
    public Texture2D overviewImage;
    public int rewardXP;
    public float targetTimeSeconds;
    public float energyCost;
    public string tutorialLocaId;
	public bool needsUnlock = true;

    // collectible coins
    private static float coinRotationSpeed = 0.6f;
    public Transform[] coins;
    public Transform coinPrefab;

    // private stuff
    private Gate[] gates;
    /// <summary>
    /// Starts at -1 so that the first NextGate selects gate 0.
    /// </summary>
    private int currentGateIndex = -1;
    private Gate currentGate;
    private RidingHorse horse;
    private bool complete = false;
    private int gatesCompleted = 0;
    private int gatesFailed = 0;
    private bool showSecondGate = false;
    private float lapTime = 0;
    private float penaltyTime = 0;
    private bool hasStartedRiding = false;
    /// <summary>
    /// Seconds added to the lap time for each failed gate.
    /// </summary>
    private static float penalty = 2;
    /// <summary>
    /// How many coin spawn points are kept when coins are set up.
    /// </summary>
    private static int numCoins = 2;
    private int coinsCollected;

    private void Awake()
    {
        // Apply replaces each wrapper with a new Gate under the same parent and destroys the
        // wrapper, so this must run before the gates are collected below.
        GateWrapper[] wrappers = GetComponentsInChildren<GateWrapper>();
        for (int i = 0; i < wrappers.Length; i++)
        {
            if (wrappers[i].GetComponent<Gate>() != null)
            {
                // gate component is present, skip
                Debug.Log("GateWrapper skipped because there is still a Gate on it: " +
                    wrappers[i].name);
            }
            else
            {
                wrappers[i].Apply();
            }
        }

        gates = GetComponentsInChildren<Gate>();
        // The course order is the order SortArrayByNames produces, so the gate object names set
        // the sequence.
        BrinozaUtils.SortArrayByNames(gates);

        Debug.Log(BrinozaUtils.ArrayToString(gates));

        // disable arrows
        foreach (Gate gate in gates)
        {
            gate.SetArrowsVisible(false);
        }
    }

    private void Start()
    {
        this.horse = (RidingHorse)FindObjectOfType(typeof(RidingHorse));

        // Selects and enables gate 0; the horse is then placed at that gate and turned to face its
        // direction.
        NextGate();
        horse.transform.position = currentGate.transform.position;
        horse.SetRotation(currentGate.transform.rotation);

        // show tutorial? (only first time)
        if (tutorialLocaId != null && tutorialLocaId != string.Empty)
        {
            SaveData data = Game.GetSaveData();
            RidingChallengeInfo info = data.GetChallengeInfoForCurrentHorse(this.id);
            // The tutorial appears on the first play and again while the best recorded result
            // still has failed gates.
            if (info.numPlayed == 0 || info.best.gatesFailed != 0)
            {
                StartCoroutine(ShowTutorialPopup());
            }
        }

        SetupRandomCoins();
    }

    private void SetupRandomCoins()
    {
        if (coins == null || coins.Length == 0)
            return;

        // Choose x random coins
        List<int> idList = new List<int>();
        for (int i = 0; i < coins.Length; i++)
        {
            idList.Add(i);
        }
        List<Transform> keptCoins = new List<Transform>();
        // Picks without repeats by drawing from a shrinking index list: with 5 spawn points and 2
        // coins, 2 distinct indexes remain chosen; with fewer points than coins all are kept.
        for (int i = 0; i < numCoins && idList.Count > 0; i++)
        {
            int listIdx = Random.Range(0, idList.Count);
            int coinIdx = idList[listIdx];
            keptCoins.Add(coins[coinIdx]);
            idList.RemoveAt(listIdx);
        }

        // Destroy all coins not randomly selected
        for (int i = 0; i < coins.Length; i++)
        {
            bool shouldDelete = true;
            for( int j=0; j<keptCoins.Count; j++)
            {
                if (keptCoins[j] == coins[i])
                {
                    shouldDelete = false;
                    break;
                }
            }

            if (shouldDelete)
            {
                Destroy(coins[i].gameObject);
            }
        }

        // Fill the coin array with only the ones that should be kept
        coins = keptCoins.ToArray();

        // Create coin prefabs
        for (int i = 0; i < coins.Length; i++)
        {
            // Each coin instance becomes a child of its spawn point; CollectCoin later takes child
            // 0 of the spawn point as this instance.
            Transform coinTrans = (Transform) Instantiate(coinPrefab, coins[i].position, coins[i].rotation);
            coinTrans.transform.parent = coins[i];

            Transform particleTrans = coinTrans.Find("particle_collect");
            // The collect particles stay off until the coin is picked up.
            particleTrans.gameObject.SetActive(false);
        }
    }

    private System.Collections.IEnumerator ShowTutorialPopup()
    {
        InfoTextPopup popup = InfoTextPopup.ShowPopup();
        popup.Setup(Portrait.Riding, tutorialLocaId);

        // hide content a bit longer to let the slot cutout animation called in 'ShowPopup'
        // end first. That looks more fluently.
        UIAnimation anim = popup.GetComponentInChildren<UIAnimation>();
        BrinozaUtils.SetActiveRecursively(anim.gameObject, false);

        yield return new WaitForSeconds(0.5f);

        BrinozaUtils.SetActiveRecursively(anim.gameObject, true);
        anim.Reset();
        anim.Show();
    }

    protected void Update()
    {
        // Rotate coins
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].Rotate(Vector3.up, Time.deltaTime * coinRotationSpeed * 360);
        }

        if (complete)
        {
            return;
        }

        CheckCoins();

        // At most one gate is resolved per frame, and NextGate disables it so its own Update stops
        // judging.
        if (currentGate.passedCorrectly)
        {
            Debug.Log("passed correctly: " + currentGate);
            gatesCompleted += 1;
            SoundPlayer.Instance.Play(currentGate.soundPassedGate);
            NextGate();
        }
        else if (currentGate.passedWrong)
        {
            Debug.Log("passed wrong: " + currentGate);
            // Each fail adds 2 s: two failed gates with a 50 s clock give a stored time of 54 s.
            this.penaltyTime += penalty;
            this.StartCoroutine(BlinkPenaltyText());
            gatesFailed += 1;
            SoundPlayer.Instance.Play(currentGate.soundFailedGate);
            NextGate();
        }
        else
        {
            // Start stopwatch?
            if (!hasStartedRiding && horse.gearSlider.currentSliderValue != horse.gearSlider.startValue)
            {
                Debug.Log("start laptime counting because horse has moved");
                hasStartedRiding = true;

                // Remove challenge cost once gates start
                Horse horseData = HorseManager.GetHorse();
                horseData.energy -= energyCost;
                Game.Save();
            }

            // Update jump button
            bool canJump = currentGate is JumpGate && ((JumpGate)currentGate).CanJumpNow();
            horse.jumpButton.SetState(canJump ? ButtonState.Idle : ButtonState.Disabled);

            // Update stopwatch
            bool hasPopup = Game.GetMenuController().GetPopup() != null;
            if (!hasPopup)
            {
                if (hasStartedRiding)
                {
                    // deltaTime already includes timeScale, so the clock follows game time.
                    lapTime += Time.deltaTime;

                    horse.timeText.SetText(BrinozaUtils.GetFormattedTime(lapTime));
                    if (penaltyTime > 0)
                    {
                        // Formatted as "00.000": a penalty of 4 s shows "+04.000".
                        horse.penaltyText.SetText("+" + penaltyTime.ToString("00.000"));
                    }
                }
            }

            horse.enabled = !hasPopup;
        }
    }

    private void NextGate()
    {
        if (currentGate != null)
        {
            currentGate.SetArrowsVisible(false);
            currentGate.enabled = false;
        }

        // With three gates, finishing index 2 makes 3 fail this test, so the challenge completes.
        if (currentGateIndex + 1 < gates.Length)
        {
            SetGateActive(currentGateIndex + 1);
        }
        else
        {
            complete = true;
            OnChallengeCompleted();
        }
    }

    private void SetGateActive(int _index)
    {
        currentGateIndex = _index;
        currentGate = gates[currentGateIndex];
        Debug.Log("SetGateActive: " + currentGate);

        currentGate.SetArrowsVisible(true);
        currentGate.enabled = true;

        if (showSecondGate && currentGateIndex + 1 < gates.Length)
        {
            Gate secondGate = gates[currentGateIndex + 1];
            secondGate.SetArrowsVisible(true);
        }

        // An empty message id clears the gate text; any other id is shown as localized text.
        if (currentGate.messageLocaId == string.Empty)
        {
            horse.gateMessage.SetText(string.Empty);
        }
        else
        {
            horse.gateMessage.SetLocalizedText(currentGate.messageLocaId);
        }
    }

    private void OnChallengeCompleted()
    {
        currentGate.SetArrowsVisible(false);
        currentGateIndex = -1;
        currentGate = null;
        horse.gateMessage.SetText(string.Empty);
        horse.Stop();
        horse.enabled = false;
        horse.gearIndicator.enabled = false;
        horse.gearSlider.enabled = false;
        BrinozaUtils.SetActiveRecursively(horse.horseUi, false);

        SaveData data = Game.GetSaveData();
        RidingChallengeInfo info = data.GetChallengeInfoForCurrentHorse(this.id);

        // Update last result
        info.numPlayed += 1;

        // Completing more gates always wins; on equal gate counts, the lower total of clock plus
        // penalty wins. Against a best of 5 gates in 40 s, a run of 5 gates with 36 s plus 2 s
        // penalty (38 s) replaces it.
        bool betterByCount = gatesCompleted > info.best.gatesCompleted;
        bool betterByTime = gatesCompleted == info.best.gatesCompleted &&
            lapTime + penaltyTime < info.best.laptime;

        if (betterByCount || betterByTime)
        {
            info.best.gatesCompleted = gatesCompleted;
            info.best.gatesFailed = gatesFailed;
            info.best.laptime = lapTime + penaltyTime;
        }

        info.last.gatesCompleted = gatesCompleted;
        info.last.gatesFailed = gatesFailed;
        info.last.laptime = lapTime + penaltyTime;

        // Unlock next challenge
        if (unlockId != -1)
            data.UnlockChallenge(unlockId);

        // The three freeride groups also add the distance to the freeride-only statistic.
        bool isFreeride = this.challengeGroup == ChallengeGroup.Freeride || this.challengeGroup == ChallengeGroup.FreerideBeach || this.challengeGroup == ChallengeGroup.FreerideWestern;

        BaseAchievementData aData = HorseManager.GetCurrentHorseAchievementData();
        aData.numCorrectGates += gatesCompleted;
        aData.travelledDistance += horse.travelledDistance;
        if( isFreeride )
            aData.travelledDistanceFreeride += horse.travelledDistance;

        // Award xp
        int xp = XP.CalculateXp(info.last, this);
        data.AddXp(xp);

        // Check unlocked achievements according to new riding stats
        StartCoroutine(CheckAchievements());
    }

    private System.Collections.IEnumerator CheckAchievements()
    {
        // Don't react to "update" events anymore
        this.enabled = false;

        AchievementSystem system = AchievementSystem.GetInstance();
        // The results popup opens only after the achievement update has finished.
        yield return StartCoroutine(system.UpdateAchievements(true));

        ShowResults();

        InfoTextPopup.ShowAchievementsIfRequired();
    }

    private void ShowResults()
    {
        MenuController ctrl = Game.GetMenuController();
        ctrl.ShowPopup(PopupType.ChallengeResults, PopupBehavior.ReopenIfAlreadyPresent);
        Popup popup = ctrl.GetPopup();
        ChallengeResultsPopup resultsPopup = popup.GetComponent<ChallengeResultsPopup>();
        // Passes the list position stored by the overview popup when the challenge was chosen; it
        // is -1 if no slot was chosen since the last group change.
        resultsPopup.SetChallenge(this, ChallengeOverviewPopup.lastChallengeIndex);
    }

    public Gate GetCurrentGate()
    {
        return currentGate;
    }

    /// <summary>
    /// JumpButton polls this every frame to decide whether to show itself.
    /// </summary>
    public bool HasJumpGate()
    {
        for (int i = 0; i < gates.Length; i++)
        {
            if (gates[i] is JumpGate)
            {
                return true;
            }
        }
        return false;
    }

    private void CheckCoins()
    {
        for (int i = 0; i < coins.Length; i++)
        {
            // Check distance to coin and gather
            Transform coin = coins[i];
            // Collected coins are deactivated in CollectCoin, so this check keeps a coin from
            // being counted twice.
            if (coin == null || !coin.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 diff = horse.transform.position - coin.transform.position;
            // A squared distance of 1.4 means the horse must come within about 1.18 units of the
            // coin.
            if (diff.sqrMagnitude <= 1.4f)
            {
                Debug.Log("coin collected: " + coin);
				
				// Update game stats
                Game.GetSaveData().AddMoney(1);
                Game.GetSaveData().achievementData.numCollectedCoins++;		
				Game.Save();

				coinsCollected++;
				
                // Play animation
                StartCoroutine(CollectCoin(coin));
            }
        }
    }

    private System.Collections.IEnumerator CollectCoin(Transform _coin)
    {
        // Play sound
        SoundPlayer.Instance.Play(ESound.RidingGotStar);

        // Start particles
        Transform coinInstance = _coin.GetChild(0);
        Debug.Log("coinInstance: " + coinInstance);
        Transform particleTrans = coinInstance.Find("particle_collect");
        particleTrans.parent = transform; // new parent so it keeps emitting
        particleTrans.gameObject.SetActive(true);
        BrinozaUtils.SetActiveRecursively(_coin.gameObject, false);

        // The detached particles are hidden two seconds after the pickup.
        yield return new WaitForSeconds(2);

        // Hide particles
        BrinozaUtils.SetActiveRecursively(particleTrans.gameObject, false);
    }

    private System.Collections.IEnumerator BlinkPenaltyText()
    {
        horse.penaltyText.enabled = false;
        // Starting from off, the five toggles go on, off, on, off, on at 0.5 s intervals, about
        // 2.5 s in all; the text then stays on.
        for (int i = 0; i < 5; i++)
        {
            horse.penaltyText.enabled = !horse.penaltyText.enabled;
            yield return new WaitForSeconds(0.5f);
        }
        horse.penaltyText.enabled = true;
    }
}
