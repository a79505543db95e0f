/*
 * Runs a riding area scene. Once the fade from black ends, it shows a first-visit info popup or
 * goes straight to the challenge overview. Starting a challenge tears down any previous run,
 * spawns a fresh horse whose camera replaces the main camera, and instantiates the challenge
 * prefab under the level. The static FindChallenges loads the challenge prefabs from Resources and
 * indexes them by GateChallenge id, so it must run before any prefab lookup. Back either ends the
 * running challenge, sometimes after a banner popup, or leaves for the selection screen of the
 * hall's challenge group.
 */
using UnityEngine;

public class RidingHall : HouseInside
{
    // challenges
    public ChallengeGroup challengeGroup;
    private static string challengePath = "challenges";
    /// <summary>
    /// Indexed by each prefab's GateChallenge id, not by load order, so slots for absent ids stay
    /// null. Stays null until FindChallenges runs, so GetNumChallenges and GetChallengePrefab throw
    /// before then.
    /// </summary>
    private static Object[] prefabs;

    public BoxCollider walkArea;

    // stuff
    public GameObject horsePrefab;
    public string firstVisitLocaId;

    private RidingHorse horse;
    private Camera horseCamera;
    private Camera mainCamera;
    private GateChallenge challenge;

    /// <summary>
    /// Makes InitPopup run once, on the first frame after the fade finishes.
    /// </summary>
    private bool popupInitialized = false;

    // banner
    private static int m_LastChallangeNum;
    public int[] m_BannerAppearAfterChallengesIndex;

    protected override void Start()
    {
        base.Start();

        FlurryHandler.LogEvent("enter_riding_hall");
        mainCamera = Camera.main;

        SupersonicWrapper.LoadInterstitials(false);
    }

    protected void Update()
    {
        // show popup after fade has finished
        if ((popupInitialized == false) && (fadeFromBlackComplete == true))
        {
            popupInitialized = true;
            InitPopup();
        }
    }

    void InitPopup()
    {
        SaveData data = Game.GetSaveData();

        // hasSeenRiding is indexed by the enum's integer value, so the array needs a slot for
        // every ChallengeGroup used.
        if (data.hasSeenRiding[(int)challengeGroup] == false)
        {
            InfoTextPopup popup = InfoTextPopup.ShowPopup();
            popup.Setup(Portrait.Riding, firstVisitLocaId);
            // The overview only opens when the info popup fires this callback.
            popup.callback = ShowChallengeOverview;

            data.hasSeenRiding[(int)challengeGroup] = true;

            // all freeride areas share the first visit info
            if ((challengeGroup == ChallengeGroup.Freeride) ||
                (challengeGroup == ChallengeGroup.FreerideBeach) ||
                (challengeGroup == ChallengeGroup.FreerideWestern) ||
                (challengeGroup == ChallengeGroup.FreerideWinter_Large) ||
                (challengeGroup == ChallengeGroup.Freeride_Mountain) ||
                (challengeGroup == ChallengeGroup.Freeride_Desert))
            {
                // All six freeride groups are marked together, so the info shown in one freeride
                // area is not shown again in the others.
                data.hasSeenRiding[(int)ChallengeGroup.Freeride] = true;
                data.hasSeenRiding[(int)ChallengeGroup.FreerideBeach] = true;
                data.hasSeenRiding[(int)ChallengeGroup.FreerideWestern] = true;
                data.hasSeenRiding[(int)ChallengeGroup.FreerideWinter_Large] = true;
                data.hasSeenRiding[(int)ChallengeGroup.Freeride_Mountain] = true;
                data.hasSeenRiding[(int)ChallengeGroup.Freeride_Desert] = true;
            }
        }
        else
        {
            ShowChallengeOverview();
        }
    }

    public override void OnBack()
    {
        // With no challenge running, back leaves the hall, unless a results popup is open; in that
        // case it returns to the overview.
        if (challenge == null)
        {
            Popup popup = Game.GetMenuController().GetPopup();
            if ((popup != null) && (popup.type == PopupType.ChallengeResults))
            {
                Debug.LogError("TODO: check if this can happen at all...");
                MenuController.ClosePopup();
                Game.GetMenuController().ShowPopup(PopupType.ChallengeOverview, PopupBehavior.ReopenIfAlreadyPresent);
            }
            else
            {
                // only exit hall if challenge itself is closed
                MenuController.ClosePopup();

                // Each group family returns to its own selection screen; any other group shows an
                // interstitial before the farm overview.
                if ((challengeGroup == ChallengeGroup.Freeride) ||
                    (challengeGroup == ChallengeGroup.FreerideBeach) ||
                    (challengeGroup == ChallengeGroup.FreerideWestern) ||
                    (challengeGroup == ChallengeGroup.FreerideWinter_Large) ||
                    (challengeGroup == ChallengeGroup.Freeride_Mountain) ||
                    (challengeGroup == ChallengeGroup.Freeride_Desert))
                {
                    Game.ShowFreerideSelection();
                }
                else if ((challengeGroup == ChallengeGroup.Outdoor) ||
                    (challengeGroup == ChallengeGroup.Outdoor_iApp01) ||
                    (challengeGroup == ChallengeGroup.Outdoor_iApp02))
                {
                    Game.ShowOutdoorSelection();
                }
                else if (challengeGroup == ChallengeGroup.Ridinghall)
                {
                    Game.ShowRidinghallSelection();
                }
                else
                {
                    SupersonicWrapper.ShowInterstitials();
                    Game.ShowFarmOverview();
                }
            }
        }
        else
        {
            // Showing the banner returns early, so the challenge stays alive until back is pressed
            // again; back over the banner ends it.
            MenuController menuController = Game.GetMenuController();
            Popup shown = menuController.GetPopup();
            // Example: banner indices {2, 5} with challenge 5 running. The first back shows the
            // banner and returns. The second back finds the banner shown, closes it and ends the
            // challenge.
            if (ShouldBannerAppear() && (shown == null || shown.type != PopupType.BannerShowjumping))
            {
                menuController.ShowPopup(PopupType.BannerShowjumping);
                return;
            }

            MenuController.ClosePopup();
            OnEndRiding(null);
        }
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        // Turns the main camera back on and the horse camera off, undoing CreateHorse, when the
        // hall is destroyed.
        if (mainCamera != null)
        {
            mainCamera.gameObject.SetActive(true);
        }

        if (horseCamera != null)
        {
            horseCamera.gameObject.SetActive(false);
        }

        // remove challenges when leaving
        if (challenge != null)
        {
            DestroyImmediate(challenge, true);
        }
    }

    public static void FindChallenges()
    {
        // Each asset in the challenges folder is cast directly to GameObject, so only prefabs may
        // live there.
        Object[] challanges = Resources.LoadAll(challengePath);
        // The array is sized by asset count but filled by id, so ids must lie in 0..count-1. With
        // three prefabs the ids must be 0, 1 and 2; a duplicate id overwrites the earlier entry.
        prefabs = new Object[challanges.Length];
        for (int i = 0; i < challanges.Length; i++)
        {
            GateChallenge challenge = ((GameObject)challanges[i]).GetComponent<GateChallenge>();
            if (challenge == null)
            {
                Debug.LogError("challenge has no GateChallange component attached: " + challanges[i]);
            }
            else
            {
                prefabs[challenge.id] = challanges[i];
            }
        }
    }

    public void StartChallenge(int _index)
    {
        // Stored first so that ShouldBannerAppear refers to this challenge when back is later
        // pressed.
        m_LastChallangeNum = _index;

        // cleanup
        DestroyChallenge();

        // cleanup textureammo
        Resources.UnloadUnusedAssets();

        // DestroyChallenge has already removed the previous horse, so each run starts with a fresh
        // horse before the challenge prefab is instantiated.
        CreateHorse();

        // challenge
        GameObject challengePrefab = GetChallengePrefab(_index);
        // _index is a GateChallenge id, the key FindChallenges used to store the prefab.
        GameObject instance = Instantiate(challengePrefab);

        challenge = instance.GetComponent<GateChallenge>();
        challenge.transform.parent = Game.level.transform;
    }

    void CreateHorse()
    {
        // horse
        GameObject instance = Instantiate(horsePrefab);
        instance.transform.parent = Game.level.transform;

        // RemoveHorse destroys the parent of the RidingHorse object, so in the prefab RidingHorse
        // must sit one level below the spawned root, not on the root itself.
        horse = instance.GetComponentInChildren<RidingHorse>();
        horseCamera = horse.GetComponentInChildren<Camera>();
        // The horse camera stays in place of the main camera until RemoveHorse or OnDestroy
        // switches back.
        horseCamera.gameObject.SetActive(true);

        horse.walkArea = walkArea;

        mainCamera.gameObject.SetActive(false);
    }

    void RemoveHorse()
    {
        if (horse != null)
        {
            DestroyImmediate(horse.gameObject.transform.parent.gameObject, true);
        }
        horse = null;
        horseCamera = null;

        mainCamera.gameObject.SetActive(true);
    }

    public GateChallenge GetChallange()
    {
        return challenge;
    }
    
    public static GameObject GetChallengePrefab(int _index)
    {
        // Gives null for an id that no prefab claimed; an index outside the array throws.
        return prefabs[_index] as GameObject;
    }

    public static int GetNumChallenges()
    {
        // Counts array slots, including empty ones for absent ids.
        return prefabs.Length;
    }

    public void ShowChallengeOverview()
    {
        MenuController.ClosePopup();
        Game.GetMenuController().ShowPopup(PopupType.ChallengeOverview, PopupBehavior.ReopenIfAlreadyPresent);
    }

    public void OnEndRiding(EventInfo _info)
    {
        // Used as a UI callback; the event info is ignored.
        DestroyChallenge();
        ShowChallengeOverview();
    }

    void DestroyChallenge()
    {
        // cleanup
        if (challenge != null)
        {
            // Destroys the whole challenge object. The horse is removed through RemoveHorse even
            // when no challenge was running.
            DestroyImmediate(challenge.gameObject, true);
        }

        challenge = null;
        RemoveHorse();
    }

    public static GateChallenge GetChallenge(int _id)
    {
        GameObject challengeObj = GetChallengePrefab(_id);
        if (challengeObj == null)
        {
            Debug.LogError("challenge is null: " + _id);
            return null;
        }

        // Returns the component on the prefab asset itself, not on a live instance.
        GateChallenge challenge = challengeObj.GetComponent<GateChallenge>();
        return challenge;
    }

    public bool ShouldBannerAppear()
    {
        // With no indices configured, the banner never appears.
        if (m_BannerAppearAfterChallengesIndex == null)
        {
            return false;
        }

        foreach (int index in m_BannerAppearAfterChallengesIndex)
        {
            if (index == m_LastChallangeNum)
            {
                return true;
            }
        }

        return false;
    }
}
