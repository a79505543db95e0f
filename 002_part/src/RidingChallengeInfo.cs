/*
 * Serializable record of a challenge's play count plus its best and last results; each result
 * starts with zero gates and a 1e9f lap time.
 */
using System;

[Serializable]
public class RidingChallengeInfo
{
    public int id = 0;
    public int numPlayed = 0;

    public RidingResult best = new RidingResult();
    public RidingResult last = new RidingResult();
}

[Serializable]
public class RidingResult
{
    public int gatesCompleted = 0;
    public int gatesFailed = 0;
    public float laptime = 1e9f;
}
