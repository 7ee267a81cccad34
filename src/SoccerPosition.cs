/// <summary>
/// The pitch position of a card, in the order Scene maps its position names onto.
/// </summary>
public enum SoccerPosition
{
    GoalKeeper,
    Defender,
    Midfielder,
    Forward
}
