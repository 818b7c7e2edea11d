/*
 * Shows the current season's name, the player's medal rank and the time left each time the panel
 * opens. OnEnable picks the highest Context.medalRank threshold the medal count reaches and stores
 * it in Context.currentRank. That rank indexes the sprites and names, so both arrays need an entry
 * for every threshold. ShowTimeExpired formats the remaining span.
 */
using UnityEngine;
using UnityEngine.UI;

public class OL_PanelNextSeason : MonoBehaviour {
    
	public int idSeason = 0;
	public string nameSeason;
	public System.DateTime dateEndSeason;

	public Text textSeason;
	public Text textTimeEnd;
	public Text textMedal;

	public Image medal;
	public Text textRank;
	public Sprite[] spriteRanks;
	public string[] ranks;


	void Start () {
	
	}
	
	void Update () {

	}

	void OnEnable(){
		idSeason = LWDataManager.CurrentSeason;
		dateEndSeason = LWDataManager.TimeEndSeason;
		nameSeason = LWDataManager.SeasonName;
		// Each word of the season name goes on its own line.
		textSeason.text = nameSeason.Replace (' ', '\n');

		int medal = LWDataManager.numberMedal;

		int rank = 0;
		for (int i = 0; i < Context.medalRank.Length; i++) {
			if (medal >= Context.medalRank [i]) {
				rank = i;
			}
		}

		Context.currentRank = rank;

		this.medal.sprite = spriteRanks [rank];
		textRank.text = ranks [rank];
		textMedal.text = medal + string.Empty;

		ShowTimeExpired (dateEndSeason - UnbiasedTime.Instance.Now ());
	}

	/// <summary>
	/// Shows at most two units: days and hours, else hours and minutes, else minutes and seconds.
	/// For example, 1 day 5 h gives "1d 5h", and 12 min 30 s gives "12min 30sec ".
	/// </summary>
	public void ShowTimeExpired(System.TimeSpan timeSpan){
		int numberDisplay = 2;
		string time = string.Empty;
		if (timeSpan.Days > 0) {
			
			time += Mathf.FloorToInt ((float)timeSpan.TotalDays) + "d " + timeSpan.Hours + "h";
			numberDisplay = 0;
		} 
		if (numberDisplay > 0) {
			
			if (timeSpan.Hours > 0) {
				
				time += timeSpan.Hours + "h " + timeSpan.Minutes + "min";
				numberDisplay = 0;
			}
		}
		if (numberDisplay > 0) {
			time += timeSpan.Minutes + "min ";
			numberDisplay--;
		}
		if (numberDisplay > 0) {
			time += timeSpan.Seconds + "sec ";
			numberDisplay--;
		}
		textTimeEnd.text = "End in:" + " <COLOR=YELLOW>" + time + "</COLOR>";
	}

}
