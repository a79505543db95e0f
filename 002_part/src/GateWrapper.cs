using UnityEngine;

public class GateWrapper : MonoBehaviour
{
    public Gate gatePrefab;

    /// <summary>
    /// Replaces this placeholder with a prefab instance at the same place, name and parent, handing
    /// over its hint arrows; DestroyImmediate removes it at once, before GateChallenge collects the
    /// gates.
    /// </summary>
    public void Apply()
    {
        Gate newGate = this.CreateGate();
        if (newGate == null)
        {
            // caused by (gatePrefab == null)
            return;
        }

        // Move "arrows to gate" indicator to be child of the new gate.
        // Currently, the hint is added to all placeholder objects manually.
        // However, with this gate implementation it would be a better style
        // to add it dynamically in this method.
        Transform arrowIndicator = transform.Find("hint_arrows");
        if (arrowIndicator != null)
        {
            arrowIndicator.parent = newGate.transform;
            newGate.arrowsToGate = arrowIndicator.gameObject;
        }

        DestroyImmediate(gameObject);
    }

    public Gate CreateGate()
    {
        if (gatePrefab == null)
        {
            return null;
        }

        Gate newObject = Instantiate(gatePrefab);
        newObject.transform.parent = transform.parent;
        newObject.transform.position = transform.position;
        newObject.transform.rotation = transform.rotation;
        // The name is copied so the name-based sorting of gates keeps the course order.
        newObject.gameObject.name = gameObject.name;
        return newObject;
    }
}
