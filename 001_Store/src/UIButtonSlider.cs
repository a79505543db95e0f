using UnityEngine;

/// <summary>
/// Slider with the steps 0 to maxValue. A finger held on it picks the step under the finger:
/// bottom to top on a tall slider, left to right on a wide one.
/// </summary>
[RequireComponent(typeof(UIElement))]
public class UIButtonSlider : MonoBehaviour
{
    public int maxValue = 2;

    private int start;

    /// <summary>
    /// Setting it also moves the slider there.
    /// </summary>
    public int startValue
    {
        get { return start; }
        set { start = value; SetSlidePosition(value); }
    }

    public int currentSliderValue { get; private set; }

    public int GetSlidePosition()
    {
        return currentSliderValue;
    }

    public void SetSlidePosition(int _position)
    {
        currentSliderValue = Mathf.Clamp(_position, 0, maxValue);
    }

    protected void Update()
    {
        if (Input.GetMouseButton(0) == false)
        {
            return;
        }

        Rect rect = GetComponent<UIElement>().GetScreenRect();
        Vector2 pos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if (rect.Contains(pos))
        {
            float t = (rect.height > rect.width) ? (rect.yMax - pos.y) / rect.height : (pos.x - rect.xMin) / rect.width;
            SetSlidePosition(Mathf.RoundToInt(t * maxValue));
        }
    }
}
