using UnityEngine;

/// <summary>
/// Shows fill (0 to 1) by stretching the width of the UITexture on its object.
/// </summary>
[RequireComponent(typeof(UITexture))]
public class UIProgressBar : MonoBehaviour
{
    public float fill = 1f;

    protected void LateUpdate()
    {
        GetComponent<UITexture>().scale.x = Mathf.Clamp01(fill);
    }
}
