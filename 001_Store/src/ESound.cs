/// <summary>
/// Sound ids run from 0 to 11, and COUNT, valued 12, equals their number.
/// </summary>
public enum ESound : int
{
    ButtonClick,
    DoorOpen,
    DoorClose,
    RidingGatePassed,
    RidingGateFailed,
    RidingStartChallenge,
    RidingJump,
    RidingGotStar,
    RidingGotMedal,
    GainEnergy,
    GainXp,
    LevelUp,
    COUNT
}
