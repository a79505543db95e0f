/*
 * Names the in-app purchase items, numbered from zero in declaration order.
 */
using UnityEngine;

[System.Serializable]
public enum InAppType {
    Freeride = 0,
    Outdoor      ,
    Pony         ,
    ChallangePack,
    /// <summary>
    /// The explicit 4 equals this entry's implicit position, so the numbering stays without gaps.
    /// </summary>
    Appaloosa = 4,
    ShireHorse,
    MountainRide,
    DesertRide,
    RideBundle,
    HorseBundle,
    Outdoor2,
    DiscountBundle,
    OutdoorBundle,
    Clydesdale,
    Quarterhorse,
    StarterPack,
    Mustang,
    Outdoor3,
    Knabstrupper,
    DecoShow,
    DecoWestern,
    DecoDressage,
    Unicorn,
	Tinker,
}
