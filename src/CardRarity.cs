/// <summary>
/// The rarity of a card; Scene gives every card Common, its only value.
/// </summary>
public enum CardRarity
{
    Common
}
