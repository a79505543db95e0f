/*
 * Declares three ordered states, Default, Fulfilled and Completed, valued 0 to 2.
 */
using UnityEngine;

public enum AchievementState
{
    Default,
    Fulfilled,
    Completed
}
