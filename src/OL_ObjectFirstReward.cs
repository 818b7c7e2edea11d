/*
 * One claimable rank reward entry. SetData shows the rank and the coin amount. Claim pays the
 * coins, announces the change and reports the claim to the reward panel, which closes after the
 * last claim.
 */
using UnityEngine;
using UnityEngine.UI;

public class OL_ObjectFirstReward : MonoBehaviour
{
    public Image imageRank;
    public Text textRank;
    public int numberCoin;
    public Text textCoin;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(Sprite spriteRank, string rank, int coin)
    {     
        imageRank.sprite = spriteRank;        
        textRank.text = rank;
        numberCoin = coin;
        textCoin.text = numberCoin + string.Empty;
    }

    public void Claim()
    {
        gameObject.SetActive(false);
        LWDataManager.AddGolds(numberCoin);
        // Publishing CoinMessage on the UniRx broker lets subscribed coin displays refresh after
        // the gold is added.
        ShopMessages.CoinMessage message = new ShopMessages.CoinMessage();
        UniRx.MessageBroker.Default.Publish(message);

        // FindObjectOfType finds only active objects, so the reward panel must still be active
        // when this runs.
        OL_FirstRewardController parent = FindObjectOfType<OL_FirstRewardController>();
        parent.CheckClosePanel();
    }
}
