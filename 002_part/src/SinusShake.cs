/*
 * Wobbles an object each frame by adding maxMovement and rotationDelta scaled by the sine of a
 * phase that advances by speed per second, starting at 2 radians. A time scale of 0 stops the
 * wobble, and RidingHorse swaps the SinusShakeInfo for each run mode.
 */
using UnityEngine;

[System.Serializable]
public class SinusShakeInfo
{
    public Vector3 maxMovement;
    public Vector3 rotationDelta;

    public float speed = 4f;

    public SinusShakeInfo()
    {
    }
}

public class SinusShake : MonoBehaviour {

    public SinusShakeInfo shakeInfo;

    private float iterator = 2f;

    protected void Update()
    {
        float factor = shakeInfo.speed * Time.deltaTime;
        iterator += factor;

        float sin = Mathf.Sin(iterator) * Time.timeScale;

        // translate = additive
        transform.Translate(shakeInfo.maxMovement * sin);

        // rotate = additive
        transform.Rotate(shakeInfo.rotationDelta * sin);
    }
}
