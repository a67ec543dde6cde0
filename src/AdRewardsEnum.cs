/// <summary>
/// Selects an ad's reward: Resurect from the death dialog, Illuminator from the lantern offer.
/// </summary>
public enum AdRewardsEnum
{
    Resurect,
    Illuminator
}
