/*
 * End-of-season screen. On Start it blocks escape, shows the medal count and current rank, and
 * converts that rank's reward into normal, rare and epic cubes. It then grants the cubes and
 * resets medals and rank to zero. Claim hides the screen, allows escape again and spawns the
 * next-season prefab under the same parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class OL_PanelEndSeason : MonoBehaviour
{
    public Text textSeasonName;
    public Text textCubeNormal;
    public Text textCubeRare;
    public Text textCubeEpic;

    public Image rankImage;
    public Text textRank;
    public Text textMedal;

    public Sprite[] rankSprites;
    public string[] rankNames;

    public GameObject nextSeasonPrefab;

    void Start()
    {
        Context.IsDisableEscape = true;
        CalculateReward();
    }

    void Update()
    {
    }

    private void CalculateReward()
    {
        textSeasonName.text = "Season Result";
        int medal = LWDataManager.numberMedal;
        textMedal.text = medal + string.Empty;

        // currentRank indexes rankSprites, rankNames and Context.rankReward, so each must have an
        // entry for it.
        int indexRank = Context.currentRank;
        rankImage.sprite = rankSprites[indexRank];
        textRank.text = rankNames[indexRank];

        int reward = Context.rankReward[indexRank];
        // Splits the rank reward into cubes. Example: 1400 gives 2 epic, (1400 % 500) / 300 = 1
        // rare, and (1400 % 500 % 300) / 100 = 1 normal.
        int epic = reward / 500;
        int rare = (reward % 500) / 300;
        int normal = (reward % 500 % 300) / 100;

        textCubeNormal.text = normal + string.Empty;
        textCubeRare.text = rare + string.Empty;
        textCubeEpic.text = epic + string.Empty;

        LWDataManager.AddNumberCube(2, normal);
        LWDataManager.AddNumberCube(3, rare);
        LWDataManager.AddNumberCube(4, epic);

        // Because the grant and the reset both run from Start, each instance of this screen grants
        // the reward once, on its first frame.
        LWDataManager.numberMedal = 0;
        Context.currentRank = 0;
    }

    public void Claim()
    {      
        gameObject.transform.parent.gameObject.SetActive(false);
        Context.IsDisableEscape = false;
        GameObject obj = Instantiate(nextSeasonPrefab);
        // The prefab is parented to the grandparent because the direct parent was just hidden.
        // Scale and local position are reset because assigning parent keeps the world transform.
        obj.transform.parent = transform.parent.parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(true);
    }
}
