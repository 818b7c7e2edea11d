/*
 * Shows a list of rank rewards one at a time and closes itself once all of them are claimed.
 * SetData resets the claim count and starts a coroutine that adds one reward entry every half
 * second. Each entry's Claim calls back into CheckClosePanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OL_FirstRewardController : MonoBehaviour
{
    public Transform scrollView;
    public GameObject objectReward;
    public Sprite[] spriteRanks;
    public string[] ranks;
    List<int> listRank;
    int numberRewardClaim;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(List<int> listRank)
    {
        this.listRank = listRank;
        numberRewardClaim = 0;
        StartCoroutine(IEShowReward());
    }

    IEnumerator IEShowReward()
    {
        // Each value in listRank is an index into spriteRanks, ranks and Context.firstReward, so
        // all three must cover it. With an empty list nothing is spawned.
        for (int i = 0; i < listRank.Count; i++)
        {
            yield return new WaitForSeconds(0.5f);
            GameObject panelReward = Instantiate(objectReward);
            // Assigning parent keeps the world transform, so scale and local position are reset
            // next to place the entry at the scroll view's origin.
            panelReward.transform.parent = scrollView.transform;
            panelReward.transform.localScale = Vector3.one;
            panelReward.transform.localPosition = Vector3.zero;
            panelReward.GetComponent<OL_ObjectFirstReward>().SetData(spriteRanks[listRank[i]], ranks[listRank[i]], Context.firstReward[listRank[i]]);
        }
    }

    public void CheckClosePanel()
    {
        numberRewardClaim++;
        // Example: with three ranks, the panel hides on the third claim.
        if (numberRewardClaim >= listRank.Count)
        {
            gameObject.SetActive(false);
        }
    }
}
