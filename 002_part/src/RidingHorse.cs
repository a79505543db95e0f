/*
 * Drives the player's horse in a riding challenge. Each frame, unless a jump is playing, the gear
 * slider picks a run mode and steering input turns an invisible target object. The horse faces
 * that target, which is kept ahead of it and inside walkArea, and its CharacterController moves
 * toward the target at the run mode's speed. The horse model and the pimp items object play the
 * same clips with matching weights. When the jump clip ends, the run mode is reapplied and the
 * challenge's current gate, if it is a JumpGate, is told the jump ended.
 */
using UnityEngine;
using System;

/// <summary>
/// One gear of the horse: its speed, turn clips, shake, sound and gear icon. The order of runModes
/// is the gear slider's order.
/// </summary>
[Serializable]
public class RunMode
{
    public WalkType walkType;
    public float speed;
    /// <summary>
    /// Only the last run mode's value is read, by MoveTargetAhead, to place the target.
    /// </summary>
    public float slowdownDistance;

    public Texture2D texture;

    public SinusShakeInfo shakeInfo;

    public string animLeft;
    public string animCenter;
    public string animRight;

    public AudioClip sound;
}

public class RidingHorse : MonoBehaviour
{
    /// <summary>
    /// Static reference to the spawned horse model, set in Start; Update uses it to find the
    /// Animation again if the reference is lost.
    /// </summary>
    public static GameObject horse;

    public Transform triggerPoint;
    public UIButton jumpButton;
    public UIButtonSlider gearSlider;
    public GUITexture gearIndicator;
    public UITextField gateMessage;
    public UITextField timeText;
    public UITextField penaltyText;
    public GameObject horseUi;
    public AudioSource audioSrc;
    [HideInInspector]public BoxCollider walkArea;

    /// <summary>
    /// While true, gear and steering input are skipped and SetRunMode returns early.
    /// </summary>
    public bool isJumping = false;

    private float steeringSensitivity = 9f;
    private float steerSmooth = 0.4f;
    private float maxDelta = 8f;
    /// <summary>
    /// Measured on the horizontal plane. With a positive slowdownDistance the target sits more than
    /// 1 unit ahead, so the horse stops only when walkArea clamping pulls the target within this
    /// range.
    /// </summary>
    private float stopDistance = 1f;

    /// <summary>
    /// -1 means no mode applied yet, so the first SetRunMode call always takes effect; OnJumpLanded
    /// sets it back to -1 to force a reapply.
    /// </summary>
    private int currentRunIndex = -1;
    public RunMode[] runModes;
    public RunMode runMode
    {
        get
        {
            return currentRunMode;
        }
    }

    private string jumpAnimName = "jump";

    private Animation anim;
    private Animation pimpAnim;
    private GameObject target;
    /// <summary>
    /// Accumulated steering heading in degrees around y; SetRotation seeds it from the start
    /// rotation.
    /// </summary>
    private float totalRotation;
    private float oldOffset;
    private RunMode currentRunMode;
    /// <summary>
    /// Each moving frame adds the length of the requested move, including the fixed 0.02 downward
    /// step, so it counts requested rather than actual movement.
    /// </summary>
    public float travelledDistance;

    private CharacterController controller;
    private HorsePrefab prefabInstance;

    private IInputAxis steeringControl;
    private DeviceOrientation m_LastOrientation;

    protected void Start()
    {
        controller = GetComponent<CharacterController>();

        // generate target
        target = new GameObject("horse_target");

        // horse
        HorsePrefab horsePrefab = HorseManager.GetCurrentHorseModel();
        prefabInstance = Instantiate(horsePrefab);
        GameObject instance = prefabInstance.gameObject;
        
        instance.transform.parent = transform;
        instance.transform.localPosition = Vector3.zero;

        // remove parts
        GameObject.Destroy(prefabInstance.horseStable.gameObject);
        GameObject.Destroy(prefabInstance.ghostHorse.gameObject);

        SetRiderEnabled(false);

        anim = instance.GetComponentInChildren<Animation>();
        horse = instance;

        // add pimpitems
        GameObject pimpObj = Instantiate(horsePrefab.pimpItemsPrefab);
        pimpObj.transform.parent = transform;
        // Copies the model's Animation scale, and later its position, so the pimp items object
        // overlaps the horse model.
        pimpObj.transform.localScale = anim.transform.localScale;
        SaddleHouse.UpdateItems(pimpObj.transform, true, anim);
        pimpAnim = pimpObj.GetComponent<Animation>();

        pimpObj.transform.position = anim.transform.position;

        // controls
        gearSlider.maxValue = runModes.Length - 1;
        gearSlider.startValue = 1;
        SetRunMode(1);

        // Added here in Start, so it exists before the first Update reads steering from it.
        steeringControl = (AccelerometerAxis)this.gameObject.AddComponent(typeof(AccelerometerAxis));
    }

    /// <summary>
    /// Places the target beside the horse and aligns both to the start heading. Without this,
    /// totalRotation starts at 0 and the first steering frames pull the target toward heading 0.
    /// </summary>
    public void SetRotation(Quaternion _rotation)
    {
        target.transform.parent = transform.parent;
        controller.transform.rotation = _rotation;
        target.transform.position = controller.transform.position;
        target.transform.rotation = _rotation;

        totalRotation = _rotation.eulerAngles.y;
    }

    /// <summary>
    /// Gates hit-test this trigger point, not the horse's root transform.
    /// </summary>
    public Vector3 GetControllerPos()
    {
        return triggerPoint.position;
    }

    public void SetUiVislble(bool _visible)
    {
        BrinozaUtils.SetActiveRecursively(horseUi, _visible);
    }

    protected void Update()
    {
        // Recovers a lost Animation reference from the static horse object and resets the pimp
        // items object's local transform to match.
        if (anim == null)
        {
            Debug.LogWarning("Animation component lost");
            anim = horse.GetComponentInChildren<Animation>();

            pimpAnim.transform.localPosition = Vector3.zero;
            pimpAnim.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        if (isJumping == false)
        {
            // The slider value is applied every frame; SetRunMode returns at once when the index
            // is unchanged.
            SetRunMode(gearSlider.currentSliderValue);
            UpdateInput();
        }
        else
        {
            // A landing is detected by the jump clip no longer playing, not by physics.
            if (anim.IsPlaying(jumpAnimName) == false)
            {
                OnJumpLanded();
            }
        }

        // general movements
        MoveTargetAhead();
        FollowTarget();

        // sync
        SaddleHouse.SyncAnis(pimpAnim.transform, anim);
    }
    

    void SetRunMode(int _index)
    {
        // Gear changes during a jump are ignored; Update applies the slider value again once
        // isJumping is false.
        if ((currentRunIndex == _index) || (isJumping == true))
        {
            return;
        }

        Debug.Log("runMode: " + currentRunIndex + " -> " + _index);

        currentRunIndex = _index;
        currentRunMode = runModes[_index];

        // shake
        SinusShake[] shakes = GetComponentsInChildren<SinusShake>();
        for (int i = 0; i < shakes.Length; i++)
        {
            shakes[i].shakeInfo = currentRunMode.shakeInfo;
        }

        // anim
        anim.CrossFade(currentRunMode.animCenter, 0.3f);
        // The left and right turn clips start at zero weight; UpdateInput raises them while
        // turning.
        anim.Blend(currentRunMode.animLeft, 0f);
        anim.Blend(currentRunMode.animRight, 0f);

        pimpAnim.CrossFade(currentRunMode.animCenter, 0.3f);
        pimpAnim.Blend(currentRunMode.animLeft, 0f);
        pimpAnim.Blend(currentRunMode.animRight, 0f);

        // sound
        if (Game.isSoundMuted() == false)
        {
            // When sound is muted, the clip is neither swapped nor started.
            audioSrc.clip = currentRunMode.sound;
            audioSrc.Play();
        }

        // ui
        gearIndicator.texture = currentRunMode.texture;
    }

    void ChangeGear(int _delta)
    {
        // Clamped to the valid range: with 4 modes, gear 3 plus 2 gives 5, which is cut to 3.
        int index = currentRunIndex + _delta;
        index = Mathf.Max(0, index);
        index = Mathf.Min(index, runModes.Length - 1);

        SetRunMode(index);
    }

    public void Stop()
    {
        SetRunMode(1);
    }

    void UpdateInput()
    {
        // The horizontal axis delta is scaled by timeScale, frame time and 100, so a time scale of
        // 0 gives no steering.
        float delta = steeringControl.GetDelta().x * Time.timeScale * Time.deltaTime * 100;

        if (Input.GetKeyDown(KeyCode.UpArrow) == true)
        {
            // Arrow keys only move the slider; the new gear is applied on the next frame through
            // SetRunMode in Update.
            gearSlider.SetSlidePosition(gearSlider.GetSlidePosition() + 1);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) == true)
        {
            gearSlider.SetSlidePosition(gearSlider.GetSlidePosition() - 1);
        }
        else if (Input.GetKeyDown(KeyCode.Space) == true)
        {
            // Space triggers a jump only while the jump button is idle.
            if (jumpButton.GetState() == ButtonState.Idle)
            {
                OnJump(null);
            }
        }


        // At 60 fps (deltaTime about 0.0167) and timeScale 1 the cap is about 0.133, so
        // totalRotation changes by at most about 1.2 degrees per frame.
        float maxDeltaAmount = maxDelta * Time.timeScale * Time.deltaTime;
        float offset = delta - oldOffset;

        // clamp
        offset = Mathf.Clamp(offset, -maxDeltaAmount, maxDeltaAmount);

        totalRotation += offset * steeringSensitivity;

        float horseAngle = target.transform.eulerAngles.y;

        Quaternion horseAngles = Quaternion.identity;
        horseAngles.eulerAngles = new Vector3(0, horseAngle, 0);

        Quaternion controllerAngles = Quaternion.identity;
        controllerAngles.eulerAngles = new Vector3(0, totalRotation, 0);

        // Lerp with 0.4 moves 60% of the way toward the steering heading and keeps 40% of the
        // target's current heading, smoothing turns.
        target.transform.rotation = Quaternion.Lerp(controllerAngles, horseAngles, steerSmooth);

        // Offset as a 0..1 share of the cap for each side: right turns weight the right clip, left
        // the left. A paused game (cap 0) turns neither.
        float normalisedDelta = (maxDeltaAmount > 0f) ? Mathf.Clamp01(offset / maxDeltaAmount) : 0f;
        float normalisedDeltaInv = (maxDeltaAmount > 0f) ? Mathf.Clamp01(-offset / maxDeltaAmount) : 0f;

        // anim blending
        float leftW = anim[currentRunMode.animLeft].weight;
        float rightW = anim[currentRunMode.animRight].weight;
        float smoothFactor = 0.9f;

        // Each frame keeps 90% of the old weight and adds 10% of the new share; a full right turn
        // from rest gives 0.1, then 0.19, then 0.271.
        leftW = (leftW * smoothFactor) + ((1 - smoothFactor) * normalisedDeltaInv);
        rightW = (rightW * smoothFactor) + ((1 - smoothFactor) *  normalisedDelta);

        // floor it to prevent jittering
        leftW = Mathf.Floor(leftW * 1000) / 1000f;
        rightW = Mathf.Floor(rightW * 1000) / 1000f;

        anim[currentRunMode.animLeft].weight = leftW;
        anim[currentRunMode.animRight].weight = rightW;

        // The pimp items object takes the same weights so it turns with the model.
        pimpAnim[currentRunMode.animLeft].weight = leftW;
        pimpAnim[currentRunMode.animRight].weight = rightW;
    }

    void MoveTargetAhead()
    {
        // The distance always comes from the last run mode, whatever mode is active; a
        // slowdownDistance of 4 puts the target 5 units ahead.
        float targetDistance = 1 + runModes[runModes.Length - 1].slowdownDistance;
        target.transform.position = transform.position + target.transform.forward * targetDistance;

        // limit to xz plane of walkArea
        Vector3 pos = target.transform.position;
        // The target is only moved when it lies outside the box; ClosestPointOnBounds then pulls
        // it onto the collider's bounds, which can bring it within stopDistance and halt the
        // horse.
        if (walkArea.bounds.Contains(pos) == false)
        {
            pos = walkArea.ClosestPointOnBounds(pos);
            target.transform.position = pos;
        }
    }

    void FollowTarget()
    {
        // Keeps only the yaw: pitch and roll from LookAt are zeroed so the horse stays upright
        // when the target is higher or lower.
        transform.LookAt(target.gameObject.transform);

        Vector3 angles = transform.eulerAngles;
        angles.x = 0;
        angles.z = 0;
        transform.eulerAngles = angles;

        if (IsAtTarget() == false)
        {
            Vector3 targetPos = target.gameObject.transform.position;
            targetPos.y = transform.position.y;

            // Example: speed 6 at deltaTime 0.02 and timeScale 1 allows a step of 0.12 units this
            // frame.
            float maxDistanceDelta = currentRunMode.speed * Time.deltaTime * Time.timeScale;
            Vector3 newPosition = Vector3.MoveTowards(transform.position, targetPos, maxDistanceDelta);
            newPosition.y = transform.position.y;

            // add delta
            Vector3 controllerDelta = newPosition - transform.position;
            // The vertical part of the step is replaced by a fixed -0.02, so the controller
            // settles onto the ground while moving.
            controllerDelta.y = -0.02f;

            controller.Move(controllerDelta);
            travelledDistance += controllerDelta.magnitude;
        }
    }
    

    bool IsAtTarget()
    {
        return GetTargetDistance() <= stopDistance;
    }

    float GetTargetDistance()
    {
        Vector3 targetPos = target.gameObject.transform.position;
        targetPos.y = controller.transform.position.y;
        float distance = Vector3.Distance(targetPos, controller.transform.position);

        return distance;
    }

    // UI
    public void OnJump(EventInfo _info)
    {
        // A second jump request while a jump is playing is refused.
        if (isJumping == true)
        {
            Debug.LogWarning("input disabled (already jumping?)");
            return;
        }

        isJumping = true;

        anim.Play(jumpAnimName);
        pimpAnim.Play(jumpAnimName);

        SoundPlayer.Instance.Play(ESound.RidingJump);
    }

    void OnJumpLanded()
    {
        isJumping = false;

        anim.Stop(jumpAnimName);
        pimpAnim.Stop(jumpAnimName);

        // Clearing currentRunIndex makes SetRunMode reapply the same mode, restarting its run
        // clips and sound after the jump clip.
        int runIndex = currentRunIndex;
        currentRunIndex = -1;
        SetRunMode(runIndex);

        // check if we are on jumpgate
        RidingHall ridingHall = (RidingHall)FindObjectOfType(typeof(RidingHall));
        // Needs a RidingHall in the scene with a running challenge; the landing is reported to
        // that challenge's current gate.
        Gate currentGate = ridingHall.GetChallange().GetCurrentGate();

        // index might be out of range after last jumpgate
        if (currentGate is JumpGate)
        {
            ((JumpGate)currentGate).EndJump();
        }
    }

    public bool IsJumping()
    {
        return isJumping;
    }

    /// <summary>
    /// Shows or hides the rider objects listed on the horse model; Start hides them.
    /// </summary>
    public void SetRiderEnabled(bool _enabled)
    {
        for (int i = 0; i < prefabInstance.hideObjects.Length; i++)
        {
            prefabInstance.hideObjects[i].gameObject.SetActive(_enabled);
        }
    }
}
