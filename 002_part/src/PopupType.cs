using UnityEngine;

/// <summary>
/// Different popups the game can handle
/// </summary>
public enum PopupType {
    /// <summary>
    /// Numbers are explicit and unused entries keep their numbers, so later values stay fixed.
    /// </summary>
    None = 0,
    LoadAndSave = 1,       // used for delete, load and save games
    Shop = 2,              // shop window
	UNUSED_HelpPopup = 3,
	Decoration = 4,        // popup to decorate the horse, change saddle etc.
	UNUSED_News = 5,            // gameplay news
    MainMenu = 6,
	Notify = 7,
	UNUSED_RenvefenWorld = 8,
    EnterSaveGameName = 9,
    Confirm = 10,          // Confirm a purchase
	UNUSED_WelcomeMessage = 11,
    ChallengeResults = 12, // show how well the player did with the last challenge
    ChallengeOverview = 13,
    MinigameSelection = 14,
    InfoText = 15,
    InfoImage = 16,
    PimpMyHorse = 17,      // special room for stronger decorations
	UNUSED_empty2 = 18,
    UNUSED_empty3 = 19,
    Achievements = 20,
    /// <summary>
    /// From here on values are implicit: QuickBuy 21, Discount 22, BannerShowjumping 23, News 24.
    /// Add new popups at the end.
    /// </summary>
    QuickBuy,                  // special quick buy popup to buy items in the shop
    Discount,                  // special discount popup offering a special item with a discount
	BannerShowjumping,		   // banner for a showjumping game
    News,                      // special popup wich channges the starting window on the next start
}
