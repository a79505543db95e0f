/*
 * Each frame, shows this object's children when the riding hall's current challenge contains a
 * jump gate and hides them otherwise. The root object is then switched back on, so Update keeps
 * running.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour
{
    private RidingHall ridingHall;

    protected void Start()
    {
        this.ridingHall = (RidingHall)FindObjectOfType(typeof(RidingHall));
    }

    protected void Update()
    {
        // Show button if challenge contains a jump gate
        GateChallenge challange = this.ridingHall.GetChallange();
        if (challange != null)
        {
            var isRequired = challange.HasJumpGate();
            BrinozaUtils.SetActiveRecursively(gameObject, isRequired);

            gameObject.SetActive(true);
        }
    }
}
