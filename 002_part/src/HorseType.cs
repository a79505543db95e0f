using UnityEngine;

/// <summary>
/// Different kind of horse in the game
/// </summary>
public enum HorseType {
    None = 0,               // error type
    BigBrownHorse = 1,      // the orginial brown horse from start of the game
    UNUSED_PinkHorse_TEST = 2,
    UNUSED_BigBrownHorse_TEST = 3,
    BigWhiteHorse = 4,      // new white horse
    PremiumPony = 5,        // new Shetland pony
	/// <summary>
	/// Appaloosa is implicitly 6, between the explicit 5 and 7, so inserting a member here would
	/// collide with ShireHorse.
	/// </summary>
	Appaloosa,
    ShireHorse = 7,         // black shire horse
	Quarterhorse,
	Clydesdale,
	Mustang,
	Knabstrupper,	
	Unicorn,
    Tinker,	
    /// <summary>
    /// COUNT is 14, one past Tinker, and includes the unused values.
    /// </summary>
    COUNT
}
