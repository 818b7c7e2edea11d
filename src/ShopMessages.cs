/// <summary>
/// Messages published on UniRx.MessageBroker.Default by the shop and rewards.
/// </summary>
public class ShopMessages
{
    /// <summary>Gold has changed; coin displays read LWDataManager.GetGolds again.</summary>
    public class CoinMessage
    {
    }
}
