using UnityEngine;

/// <summary>
/// Different types of minigames that can be done
/// </summary>
public enum MinigameType {
    Groom = 0,
    Card,
    Comb,
    Brush,
    Wash,
    Water,
    ScratchFeet,
    FatFeet,
    Feed,
    Drink,
    Clean,
    Stroke,
    Clean2,
    ScratchFeet2,
    ScratchFeet3,
    ScratchFeet4,
    FatFeet2,
    FatFeet3,
    FatFeet4,
    COUNT,
    /// <summary>
    /// NONE follows COUNT, so it is 20 and lies outside the range 0 to COUNT-1.
    /// </summary>
    NONE    // nothing so far
}
