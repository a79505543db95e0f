/*
 * Judges one jump gate of a riding challenge from where the horse's trigger point is. If the
 * trigger point reaches the landing zone while no jump is playing, or a jump ends outside that
 * zone or in a run mode the base class rejects, the gate is marked failed and the tumble sound and
 * animations play. A jump that ends inside the zone marks the gate passed. RidingHorse calls
 * EndJump when its jump clip stops and this gate is the challenge's current gate.
 */
using UnityEngine;

public class JumpGate : Gate
{
    public BoxCollider landingZone;

    /// <summary>
    /// Set by EndJump and never cleared here, so the per-frame no-jump check in Update only runs
    /// until the first landing.
    /// </summary>
    bool hasLanded = false;

    public TumbleAnimObject[] tumbleObjects;

    public AudioSource tumbleSound;

    public bool CanJumpNow()
    {
        return IsInTrigger() && IsAngleCorrect();
    }

    protected void Update ()
    {
        if (hasLanded == false)
        {
            if (horse.IsJumping() == false)
            {
                if (IsInLandingZone() && passedWrong == false)
                {
                    // Latched by passedWrong, so the drop animation plays once.
                    Debug.LogError("passed without jumping: " + this.name);
                    passedWrong = true;
                    PlayDropAni();
                }
            }
        }
    }

    public void EndJump()
    {
        Debug.Log("end jump");

        hasLanded = true;
        // Judged at the moment the jump clip stops: the trigger point must lie inside landingZone
        // and the base class must accept the current run mode.
        if (IsInLandingZone() && IsCurrentRunModeAllowed())
        {
            passedCorrectly = true;
            Debug.Log("LANDING CORRECT!");
        }
        else
        {
            passedWrong = true;
            Debug.Log("LANDING WRONG!");

            PlayDropAni();
        }
    }

    bool IsInLandingZone()
    {
        return HitTest(landingZone, horse.GetControllerPos());
    }

    void PlayDropAni()
    {
        // fail sound
        if (tumbleSound == null)
        {
            Debug.LogError("no tumble sound specified");
        }
        else
        {
            if (Game.isSoundMuted() == false)
            {
                tumbleSound.Play();
            }
        }

        for (int i = 0; i < tumbleObjects.Length; i++)
        {
            PlayAnim(tumbleObjects[i].animObject, tumbleObjects[i].animName);
        }
    }

    void PlayAnim(Animation _animObject, string _animName)
    {
        if ((_animObject == null) || (_animName == null) || (_animName == string.Empty))
        {
            Debug.LogError("anim object is not set or anim name is empty");
        }
        else
        {
            // If the named clip is missing, the component's default clip plays instead.
            AnimationClip anim = _animObject.GetClip(_animName);
            if (anim != null)
            {
                _animObject.Play(_animName);
            }
            else
            {
                _animObject.Play();
            }
        }
    }
}
