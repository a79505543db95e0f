/*
 * Pairs an Animation component with a clip name; it is serializable, so it can appear inside
 * Inspector fields.
 */
using UnityEngine;

[System.Serializable]
public class TumbleAnimObject
{
    public Animation animObject;
    public string animName;
}
