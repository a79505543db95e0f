/*
 * Runs one stroking or cleaning minigame on the horse, set up by SetGameType from a
 * MinigameVariation chosen by type. Drag events from FingerGestures ask FocusManager for focus.
 * Once OnGetFocus has run, moves over the hitbox root add screen-normalized distance to
 * strokeDistance. That progress drives the progress bar, a static model animation and, with
 * scratchFeetHack, the horse's clean animation. Reaching maxStroke calls OnGameFinished, which
 * records the play, grants energy and XP, and either shows the energy-full popup or waits for the
 * achievement update before asking the Stable to stop stroking. SetGameType must run before the
 * first Update or drag event, since both read currentVariation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class StrokeMinigame :MonoBehaviour, IFocusHandler {

    //----- overrides -----
    public bool DEBUG;


    //----- references -----
    public UIProgressBar progressBar;
    public UIButton infoButton;


    //----- declarations -----
    public MinigameVariation[] gameVariations;
    /// <summary>
    /// Chosen by SetGameType and read by the input, sound, cooldown and finish logic.
    /// </summary>
    public MinigameVariation currentVariation;
    private ParticleSystem strokeEffect;
    private UIElement brushImage;
    private GameObject fingerFollowingModel;
    private Animation staticModelAni;
    private AnimationQueue horseAnimQueue;
    private Animation horseAni;
    private GameObject hitboxesAndCameras;

    /// <summary>
    /// The objects named by the variation; they are the only collider objects left active after
    /// setup.
    /// </summary>
    private GameObject[] hitboxes;
    /// <summary>
    /// The object named "hitboxes"; a raycast hit counts as over the animal only when it returns
    /// exactly this object.
    /// </summary>
    private GameObject hitboxParent;
    /// <summary>
    /// True between OnGetFocus and the release in OnDragEnd or OnDestroy, so focus is released only
    /// once.
    /// </summary>
    private bool hasFocus =false;
    /// <summary>
    /// Set by OnGetFocus and cleared only in OnDestroy; OnDragMove checks this flag, not hasFocus.
    /// </summary>
    private bool gameActive = false;

    /// <summary>
    /// Ring buffer of the 20 most recent per-frame drag magnitudes; frames without movement write
    /// 0.
    /// </summary>
    private float[] fingerDeltas = new float[20];
    /// <summary>
    /// Next slot to write; wraps to 0 after the last slot.
    /// </summary>
    private int lastFingerIndex = 0;
    /// <summary>
    /// Set by OnDragMove and cleared at the end of each Update, so it marks whether the finger
    /// moved during the current frame.
    /// </summary>
    private bool fingerMoved = false;

    /// <summary>
    /// Sum of normalized drag magnitudes over the hitbox; the game ends when it reaches the
    /// variation's maxStroke.
    /// </summary>
    private float strokeDistance = 0;

    /// <summary>
    /// Name under which the variation's clip is added to the static model; it is checked first so a
    /// model that already has the clip is not given a second copy.
    /// </summary>
    private static string STROKE_ANIM_NAME = "strokeAni";

    private CameraTarget currentBox;

    /// <summary>
    /// Seconds since the finger last moved; reset to 0 on every frame with movement.
    /// </summary>
    private float soundCounter = 0;
    /// <summary>
    /// Stillness threshold in seconds. With 0.1 and stopSoundOnFingerHalt set, the loop stops once
    /// the finger has rested about 0.1 s and restarts on the next movement.
    /// </summary>
    public float soundDelay = 0.1f;

    public void SetGameType(MinigameType _gameType, HorsePrefab _horsePrefab, CameraTarget _currentBox) {

        currentBox = _currentBox;
        currentVariation = GetVariation(_gameType);
        UnityEngine.Debug.Log("minigame is active: " + currentVariation.minigameType);

        // Camera targets and hitboxes come from the horse prefab's strokeGameStuff, cloned under
        // this object so they are placed relative to it.
        hitboxesAndCameras = InstantiatePrefab(_horsePrefab.strokeGameStuff);
        Transform cameraTarget = BrinozaUtils.FindTransformInChildren(hitboxesAndCameras.transform, currentVariation.cameraName);
        CameraTarget target = cameraTarget.GetComponent<CameraTarget>();
        hitboxes = new GameObject[currentVariation.hitboxNames.Length];
        for(int i=0;i<currentVariation.hitboxNames.Length;i++) {
            string hitboxName = currentVariation.hitboxNames[i];
            hitboxes[i] = BrinozaUtils.FindTransformInChildren(hitboxesAndCameras.transform, hitboxName).gameObject;
        }

        hitboxParent = BrinozaUtils.FindTransformInChildren(hitboxesAndCameras.transform, "hitboxes").gameObject;

        // Deactivates every BoxCollider object, inactive ones included, then reactivates only this
        // variation's hitboxes, so other variations' colliders can't catch the raycast.
        BoxCollider[] cols = hitboxesAndCameras.GetComponentsInChildren<BoxCollider>(true);
        for(int i=0;i<cols.Length;i++) {
            cols[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < hitboxes.Length; i++) {
            hitboxes[i].SetActive(true);
        }

        if (currentVariation.strokeEffect != null) {
            GameObject fx = InstantiatePrefab(currentVariation.strokeEffect.gameObject);
            strokeEffect = fx.GetComponent<ParticleSystem>();
        }

        GameObject brush = InstantiatePrefab(currentVariation.brushImage.gameObject);
        brushImage = brush.GetComponent<UIElement>();

        if (currentVariation.fingerFollowingModel != null) {
            fingerFollowingModel = InstantiatePrefab(currentVariation.fingerFollowingModel);
            // Parks the model 100 units below the origin until the first drag moves it.
            fingerFollowingModel.transform.position = new Vector3(0, -100, 0);
        }

        if (currentVariation.staticModelName != string.Empty) {
            string modelName = currentVariation.staticModelName;
            GameObject model = BrinozaUtils.FindTransformInChildren(currentBox.transform, modelName).gameObject;
            staticModelAni = model.GetComponent<Animation>();


            // The clip plays at speed 0, so it never advances by itself; OnDragMove sets its time
            // from stroke progress, starting at 1 for reversed variations and 0 otherwise.
            if(staticModelAni[STROKE_ANIM_NAME] == null) {
                staticModelAni.AddClip(currentVariation.staticAni, STROKE_ANIM_NAME);
                staticModelAni.Play(STROKE_ANIM_NAME, PlayMode.StopAll);
                staticModelAni[STROKE_ANIM_NAME].speed = 0;
                staticModelAni[STROKE_ANIM_NAME].time = currentVariation.reverseAni ? 1 : 0;
            }

        }

        if (strokeEffect != null) {
            strokeEffect.gameObject.SetActive(true);
            // The effect object is active but emits nothing until a stroke lands on the hitbox.
            strokeEffect.enableEmission = false;
        }

        brushImage.gameObject.SetActive(false);

        CameraControl cam = CameraControl.GetInstance();
        cam.SetTarget(target.gameObject);

        // The info popup appears only when this type has never been played.
        int minigamesPlayed = MinigameInfo.GetNumPlayedAll(_gameType);
        if (minigamesPlayed == 0 && currentVariation.showInfoTextPopup) {
            InfoTextPopup.ShowMinigameMessage();
        }

        // ResetAllAnimations follows followUpType recursively, so a variation pointing at itself
        // would never return; the follow-up is switched off instead.
        if (currentVariation.followUp && currentVariation.followUpType == currentVariation.minigameType) {
            Debug.LogError("follow up type is the same as the minigame type, which will result in an endless loop. skipping followup");
            currentVariation.followUp = false;
        }

        horseAnimQueue = _horsePrefab.GetComponentInChildren<AnimationQueue>();
        horseAni = _horsePrefab.GetComponentInChildren<Animation>();

        // Queues three sets built from horseAnimSetName, e.g. "brush_up", "brush_clean",
        // "brush_down"; OnDragMove scrubs the "_clean" one by hand.
        if (currentVariation.scratchFeetHack) {
            string setName = currentVariation.horseAnimSetName;
            horseAnimQueue.QueueAnimationSet(setName + "_up");
            horseAnimQueue.QueueAnimationSet(setName + "_clean");
            horseAnimQueue.QueueAnimationSet(setName + "_down");
            horseAnimQueue.SkipAnimation();
        }
        else {
            horseAnimQueue.QueueAnimationSet(currentVariation.horseAnimSetName);
            horseAnimQueue.SkipAnimation();
        }


        if (currentVariation.staticModelName != string.Empty) {
            ResetAllAnimations(currentVariation);
        }

        // Camera zoom by click and swipe stays off during the minigame; OnDestroy turns it back
        // on.
        ClickBehaviorZoomTo.isEnabled = false;
        SwipeBehaviorZoomTo.isEnabled = false;
    }

    /// <summary>
    /// Every spawned piece becomes a child of this object with unit scale at its local origin.
    /// </summary>
    GameObject InstantiatePrefab(GameObject _prefab) {
        GameObject go = GameObject.Instantiate(_prefab);
        go.transform.parent = this.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>
    /// Returns the first variation whose type matches. On a miss it logs and returns null, which
    /// the callers dereference directly.
    /// </summary>
    public MinigameVariation GetVariation(MinigameType _minigameType) {
        for(int i=0;i<gameVariations.Length;i++) {
            if(gameVariations[i].minigameType == _minigameType) {
                return gameVariations[i];
            }
        }

        UnityEngine.Debug.LogError("minigame type not found: " + _minigameType);
        return null;
    }


    /// <summary>
    /// Sets the stroke clip of this variation and of each follow-up in its chain back to its start
    /// time, e.g. a chain A to B resets both.
    /// </summary>
    void ResetAllAnimations(MinigameVariation _variation) {
        string modelName = _variation.staticModelName;
        GameObject model = BrinozaUtils.FindTransformInChildren(currentBox.transform, modelName).gameObject;
        Animation ani = model.GetComponent<Animation>();
        if(ani != null && ani[STROKE_ANIM_NAME] != null) {
            ani[STROKE_ANIM_NAME].time = _variation.reverseAni ? 1 : 0;
        }

        if (_variation.followUp) {
            ResetAllAnimations(GetVariation(_variation.followUpType));
        }
    }



    public void OnInfoClicked(EventInfo _info) {
        MenuController controller = Game.GetMenuController();
        controller.ShowPopup(PopupType.InfoImage, PopupBehavior.ReopenIfAlreadyPresent);
    }

    //----- unity overrides -----
    public void Update() {
        UpdateFingerSpeedTracking();
    }

    /// <summary>
    /// Each subscription here is removed in OnDisable, so disabling the component also stops drag
    /// handling.
    /// </summary>
    public void OnEnable() {
        FingerGestures.OnFingerDragBegin += OnDragBegin;
        FingerGestures.OnFingerDragMove += OnDragMove;
        FingerGestures.OnFingerDragEnd += OnDragEnd;

        BrinozaUtils.SetActiveRecursively(progressBar.gameObject, true);
        BrinozaUtils.SetActiveRecursively(infoButton.gameObject, true);

        
    }

    public void OnDisable() {
        FingerGestures.OnFingerDragBegin -= OnDragBegin;
        FingerGestures.OnFingerDragMove -= OnDragMove;
        FingerGestures.OnFingerDragEnd -= OnDragEnd;

        // Unity objects that are already destroyed compare equal to null, so these checks cover
        // teardown order.
        if (progressBar != null && progressBar.gameObject != null) {
            BrinozaUtils.SetActiveRecursively(progressBar.gameObject, false);
        }

        if (infoButton != null && infoButton.gameObject != null) {
            BrinozaUtils.SetActiveRecursively(infoButton.gameObject, false);
        }
    }

    

    //----- input handling -----
    public void OnDragBegin(int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos ) {
        Debug.Log("requesting stroke focus");
        // Only requests focus; stroking counts once FocusManager calls OnGetFocus.
        FocusManager.RequestFocus(this, FocusPriority.InteractiveObject);
    }

    public void OnGetFocus() {
        Debug.Log("got stroke focus");
        gameActive = true;
        hasFocus = true;
        // Assigns the variation's sound as a loop; playback is started and stopped in
        // UpdateFingerSpeedTracking.
        GetComponent<AudioSource>().clip = currentVariation.sound;
        GetComponent<AudioSource>().loop = true;
    }

    public void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta ) {
        if (gameActive) {
            UpdateBrushImagePosition(_fingerPos);
            UpdateFingerModel(_fingerPos);
        
        }

        // Movement off the hitbox stops the particles and returns before the progress update and
        // the finish check.
        if(!IsFingerOverAnimal(_fingerPos)) {
            if (DEBUG) print("stroke outside of dog");

            if (strokeEffect != null) {
                strokeEffect.enableEmission = false;
            }

            return;
        }

        if (gameActive) {

            if (strokeEffect != null) {
                // Moves the particles to the point of the current ClickRayCast hit.
                RaycastHit hitInfo = ClickRayCast.GetHitInfo();
                strokeEffect.transform.position = hitInfo.point;
                strokeEffect.enableEmission = true;
            }

            // Normalizes by screen size, so progress doesn't depend on resolution. On 1920x1080 a
            // delta of (96, 54) becomes (0.05, 0.05) with magnitude of about 0.071.
            _delta.x /= Screen.width;
            _delta.y /= Screen.height;

            float deltaBoth = _delta.magnitude;



            AddFingerDelta(deltaBoth);


            strokeDistance += deltaBoth;


            fingerMoved = true;
        }



        // Clamped progress in 0..1, e.g. 1.5 stroked of a maxStroke of 3 gives 0.5. Reversed
        // variations then play from time 0.5 backwards.
        float perc = strokeDistance / currentVariation.maxStroke;
        perc = Mathf.Min(1, perc);

        progressBar.fill = perc;

        float aniTime = currentVariation.reverseAni ? 1 - perc : perc;
        if(staticModelAni != null) {
            staticModelAni[STROKE_ANIM_NAME].time = aniTime;
        }

        if(currentVariation.scratchFeetHack) {
            AnimationInstance anim = horseAnimQueue.GetCurrentAnim();
            // Scrubs the clean animation to the same fraction of its length, e.g. aniTime 0.25 on
            // a 4 s clip sets 1 s.
            if(anim != null && anim.animName.LastIndexOf("clean") != -1) { // hack! dirty feet!
                string cleanAnimName = currentVariation.horseAnimSetName + "_clean";
                horseAni[cleanAnimName].time = aniTime * horseAni[cleanAnimName].length;

                if(horseAni[cleanAnimName].speed != 0) {
                    Debug.LogError("anim set speed MUST be set to 0 for clean anis when using scratchFeetHack");
                }
            }
        }
        

        // Checked on each move over the hitbox after the progress update, so the bar shows full
        // when the game finishes.
        if(strokeDistance >= currentVariation.maxStroke) {
            OnGameFinished();
        }

    }

    /// <summary>
    /// Stops the particles, hides the brush and gives focus back; stroke progress is kept for the
    /// next drag.
    /// </summary>
    public void OnDragEnd(int _fingerIndex, Vector2 _fingerPos ) {

        if(strokeEffect != null) {
            strokeEffect.enableEmission = false;
        }

        brushImage.gameObject.SetActive(false);
        
        if(hasFocus) {
            FocusManager.ReleaseFocus(this);
            hasFocus = false;
        }
    }

    

    /// <summary>
    /// Converts the finger position into unscaled UI space and centres the brush texture on it. A
    /// 64x64 texture at UI point (300, 200) is placed at (268, 168); without a texture the offset
    /// is 0.
    /// </summary>
    void UpdateBrushImagePosition(Vector2 _fingerPos) {
        GUITexture tex = brushImage.GetComponent<GUITexture>();

        Rect uiPos = new Rect(_fingerPos.x, _fingerPos.y, 0, 0);
        uiPos = UIScaleManager.ReverseApplyScaleInfo(uiPos);

        if (DEBUG) print("uiPos: " + uiPos);

        int width = 0;
        int height = 0;
        if (tex.texture != null) {
            width = tex.texture.width;
            height = tex.texture.height;
        }

        Vector2 screenPos = new Vector2();
        screenPos.x = uiPos.x - width / 2;
        screenPos.y = uiPos.y - height / 2;

        if (DEBUG) print("screenPos: " + screenPos);

        brushImage.position = screenPos;
    }

    /// <summary>
    /// Parents the model under the main camera to place it 1 unit in front of it, offset by the
    /// finger position scaled by moveSensX and moveSensY. It is then reparented back here; the
    /// parent setter keeps the world position. A finger at the screen centre gives an offset of (0,
    /// 0).
    /// </summary>
    void UpdateFingerModel(Vector2 _fingerPos) {
        if(fingerFollowingModel != null) {

            Vector2 normPos = new Vector2(_fingerPos.x / Screen.width - 0.5f, _fingerPos.y / Screen.height - 0.5f);

            Transform model = fingerFollowingModel.transform;
            model.parent = Camera.main.transform;
            model.localPosition = Vector3.zero;
            model.localRotation = Quaternion.identity;

            Vector3 newPos = model.localPosition;
            newPos.x += normPos.x * currentVariation.moveSensX;
            newPos.y += normPos.y * currentVariation.moveSensY;
            newPos.z += 1;
            model.localPosition = newPos;

            fingerFollowingModel.transform.parent = this.transform;
        }
    }

    /// <summary>
    /// Compares the object under the finger with the hitbox root, so a hit on any other object
    /// counts as outside.
    /// </summary>
    bool IsFingerOverAnimal(Vector2 _fingerPos ) {
       GameObject go = ClickRayCast.GetObjectUnderPoint(_fingerPos.x, _fingerPos.y);
        return go == hitboxParent;
    }

    /// <summary>
    /// Mean of all 20 slots, zeros from still frames included, e.g. ten slots of 0.02 and ten of 0
    /// give 0.01.
    /// </summary>
    float GetFingerSpeed() {
        float deltaTotal = 0;
        for(int i=0;i<fingerDeltas.Length;i++) {
            deltaTotal += fingerDeltas[i];
        }
        return deltaTotal / fingerDeltas.Length;
    }

    /// <summary>
    /// Overwrites the oldest slot; after slot 19 writing resumes at slot 0.
    /// </summary>
    void AddFingerDelta(float _delta) {
        fingerDeltas[lastFingerIndex] = _delta;

        lastFingerIndex++;
        if(lastFingerIndex >= fingerDeltas.Length) {
            lastFingerIndex = 0;
        }
    }

    /// <summary>
    /// Called once per frame from Update. When muted, the audio source is neither started nor
    /// stopped here. fingerMoved is cleared last so the next frame starts as still.
    /// </summary>
    public void UpdateFingerSpeedTracking() {
        if (!fingerMoved) {
            AddFingerDelta(0);
        }

        if (fingerMoved) {
            soundCounter = 0;
        }
        else {
            soundCounter += Time.deltaTime;
        }

        if (!Game.isSoundMuted()) {
            if (currentVariation.stopSoundOnFingerHalt && soundCounter >= soundDelay && GetComponent<AudioSource>().isPlaying) {
                GetComponent<AudioSource>().Stop();
            }
            else if (currentVariation.sound != null && soundCounter < soundDelay && !GetComponent<AudioSource>().isPlaying) {
                GetComponent<AudioSource>().Play();
            }
        }

        fingerMoved = false;
    }

    /// <summary>
    /// Cooldown is written to the parent type's info when the variation has a parent, otherwise to
    /// its own type's info.
    /// </summary>
    public void StartCooldown() {
        Horse horse = HorseManager.GetHorse();

        // all cooldown-logic is now handled through the parent game
        if (currentVariation.parentType != MinigameType.NONE) {
            MinigameInfo info = MinigameInfo.GetMinigameInfo(currentVariation.parentType, horse);
            info.cooldownSeconds = currentVariation.cooldownSeconds;
            
        }
        else {
            MinigameInfo info = MinigameInfo.GetMinigameInfo(currentVariation.minigameType, horse);
            info.cooldownSeconds = currentVariation.cooldownSeconds;
        }
    }

    /// <summary>
    /// Counts the play, bumps the per-type stroke counter, then grants energy and XP (AddXp also
    /// saves). If the counter array is missing or too short, the error is logged and the rewards
    /// are still given.
    /// </summary>
    void OnGameFinished() {
        Debug.Log("stroke game finished");

        SaveData saveData = Game.GetSaveData();
        Horse horse = HorseManager.GetHorse();

        MinigameInfo info = MinigameInfo.GetMinigameInfo(currentVariation.minigameType, horse);
        info.numPlayed++;

        int strokeGameIndex = (int)currentVariation.minigameType;
        try {
            BaseAchievementData achievementData = HorseManager.GetCurrentHorseAchievementData();
            achievementData.strokeGameCounts[strokeGameIndex]++;
        }
        catch (Exception _e) {
            UnityEngine.Debug.LogError("error accessing strokeGameCounts in saveData.achievementData at index: " + strokeGameIndex + " exception:" + _e.StackTrace);
                
        }

        horse.energy += currentVariation.rewardEnergy;
        saveData.AddXp(currentVariation.rewardXP);

        // Only an exact match with MAX_ENERGY on a save that hasn't shown the message takes this
        // branch; it ends the game at once and skips the achievement check.
        if (horse.energy == Horse.MAX_ENERGY && !saveData.hasSeenEnergyFullMessage) {
            saveData.hasSeenEnergyFullMessage = true;
            InfoTextPopup popup = InfoTextPopup.ShowPopup();
            popup.Setup(Portrait.Stable, "NPC_Start_RidingHall");

            EndGame();
        }
        else {
            StartCoroutine(CheckAchievements());
        }
    }

    /// <summary>
    /// Disabling the component stops Update and runs OnDisable, which removes the drag handlers and
    /// hides the progress bar and info button. The brush, finger model and particles are hidden
    /// here too before waiting for the achievement update.
    /// </summary>
    IEnumerator CheckAchievements() {
        this.enabled = false; // disable activities, so input isn't processed...

        if (brushImage != null) {
            BrinozaUtils.SetActiveRecursively(brushImage.gameObject, false);    
        }
        
        if (fingerFollowingModel != null) {
            BrinozaUtils.SetActiveRecursively(fingerFollowingModel.gameObject, false);
        }
        
        if (strokeEffect != null) {
            strokeEffect.enableEmission = false;
        }

        

        // Waits for the achievement update to finish before ending the game, so the achievement
        // popups see the new counts.
        yield return StartCoroutine(AchievementSystem.GetInstance().UpdateAchievements(true)); 

        EndGame();

        InfoTextPopup.ShowAchievementsIfRequired();
    }

    /// <summary>
    /// Ending the game is left to the level's Stable component.
    /// </summary>
    void EndGame() {
        Stable stable = Game.level.GetComponent<Stable>();
        stable.StopStroking();
    }


    //----- native overrides -----
    public void OnDestroy() {
        // Leaves the scene as it was before SetGameType: sound stopped, zoom back on, horse back
        // to the idle set, particles off and focus released if still held.
        if(GetComponent<AudioSource>() != null && GetComponent<AudioSource>().isPlaying) {
            GetComponent<AudioSource>().Stop();
        }
        gameActive = false;
        ClickBehaviorZoomTo.isEnabled = true;
        SwipeBehaviorZoomTo.isEnabled = true;

        if (horseAnimQueue != null) {
            horseAnimQueue.QueueAnimationSet("idle");
            horseAnimQueue.SkipAnimation();
        }

        if (strokeEffect != null) {
            strokeEffect.enableEmission = false;
            Destroy(strokeEffect);
            strokeEffect = null;
        }


        if (hasFocus) {
            FocusManager.ReleaseFocus(this);
            hasFocus = false;
        }
    }
}
