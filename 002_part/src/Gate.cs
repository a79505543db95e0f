/*
 * Judges one gate of a course against the horse while this component is enabled, which it is not
 * at Awake. Each frame it tests whether the horse's controller position lies inside the trigger
 * box. Inside, with an allowed walk type and a rotation within 90 degrees of the gate's, the gate
 * is marked passed correctly. Leaving the box after having entered it without that result marks it
 * passed wrong. Once either flag is set, Update stops judging.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
	public BoxCollider triggerBox;
	public WalkType[] allowedWalkTypes;
    public string messageLocaId;
    public ESound soundPassedGate;
    public ESound soundFailedGate;
    public GameObject arrowsToGate;
	
	[HideInInspector]
	public bool passedCorrectly = false;

    [HideInInspector]
    public bool passedWrong = false;
	
    // protected stuff
	private float angleRange = 90;
	protected RidingHorse horse;
	protected bool enteredTrigger = false;
	
	protected void Awake()
	{
		this.horse = (RidingHorse) FindObjectOfType(typeof(RidingHorse));
		
		// disable by default
		this.enabled = false;
	}

    public void SetArrowsVisible( bool _visible )
    {
        if (arrowsToGate != null)
        {
            BrinozaUtils.SetActiveRecursively(arrowsToGate, _visible);
        }
    }

	protected void Update()
	{
		if( this.passedCorrectly || passedWrong )
			return;
		
		if( this.IsInTrigger() )
		{
			// Set even when walk type or angle is wrong, so leaving the box later still counts as
			// passed wrong.
			enteredTrigger = true;

            if (!this.IsCurrentRunModeAllowed())
            {
                return;
            }

            if (!this.IsAngleCorrect())
            {
                Debug.Log("GATE: angle is wrong");
                return;
            }

            this.passedCorrectly = true;
		}
		else if( enteredTrigger )
        {
			passedWrong = true;
            Debug.Log("expected speed: " + WalkModeToString(allowedWalkTypes) 
                + " used speed: " + horse.runMode.walkType);
            return;
        }
	}
	
	protected bool IsInTrigger()
	{
		return HitTest(triggerBox, horse.GetControllerPos() );
	}

	/// <summary>
	/// Casts a ray from the point toward the box's world center. From outside, the ray hits the box
	/// surface; a Unity collider raycast starting inside the collider reports no hit. So no hit
	/// means the point is inside.
	/// </summary>
	protected bool HitTest(BoxCollider _trigger, Vector3 _worldPos)
    {
        Vector3 c = _trigger.transform.TransformPoint(_trigger.center);
        Vector3 dif = c - _worldPos;
        Vector3 nDif = dif.normalized;
        Ray ray = new Ray(_worldPos, nDif);
        RaycastHit hit;
        bool wasHit = _trigger.Raycast(ray, out hit, float.MaxValue);
        return !wasHit;
    }
	
	protected bool IsAngleCorrect()
	{
		float angleX = Quaternion.Angle(transform.rotation, horse.transform.rotation);
		bool correct = angleX <= angleRange && angleX >= -angleRange;
		return correct;
	}

    /// <summary>
    /// WalkType.All accepts any walk type; an empty array accepts none.
    /// </summary>
    public bool IsCurrentRunModeAllowed()
    {
        foreach (WalkType walkType in allowedWalkTypes)
        {
			// FIX as hackfix for allowing everything
			if (walkType == horse.runMode.walkType || walkType == WalkType.All)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Joins the entries with commas inside brackets: two entries A and B give "[A, B]", and an
	/// empty array gives "[]".
	/// </summary>
	private static string WalkModeToString( WalkType[] _walkTypes )
	{
		string str = "[";
		if( _walkTypes.Length > 0 )
			str += _walkTypes[0];
		for(int i=1 ; i<_walkTypes.Length ; i++)
			str += ", "+_walkTypes[i];
		return str + "]";
	}
}
