/*
 * Fills one PVP rank reward row: Setup maps the grade code to its title, writes a rank label, and
 * copies the gold, cash and star coin amounts of the given reward onto their child labels.
 */
using UnityEngine;

public class HListPVPRewardItem : MonoBehaviour 
{
	
	private PVPRankReward  mInfo;
	
	public void Setup(PVPRankReward setupInfo)
	{
		UILabel title = transform.FindChild("Label_Grade").GetComponent<UILabel>();
		UILabel number = transform.FindChild("Label_Ranking").GetComponent<UILabel>();

		switch(setupInfo.PvpGrade)
		{
		case "C":
			title.text = "CRYSTAL";

			// Crystal rows show a single rank when MinRank equals MaxRank, e.g. 3 and 3 gives "No.
			// 3", otherwise a range such as "No. 1 - 5".
			if(setupInfo.MinRank == setupInfo.MaxRank)
			{
				number.text = "No. "+setupInfo.MinRank.ToString();
			}
			else{
				number.text = string.Format("No. {0} - {1}", setupInfo.MinRank, setupInfo.MaxRank );
			}
			break;
			
		case "P" :
			title.text = "PLATINUM";
			break;
			
		case "G" :
			title.text = "GOLD";
			break;
			
		case "S" :
			title.text = "SILVER";
			break;
			
		case "B" :
			title.text = "BRONZE";
			break;
			
		default:
			break;
		}
		
		
		// Every grade other than C, including an unknown code that left the title unchanged, gets
		// this fixed open-ended label instead of its own ranks.
		if(setupInfo.PvpGrade.Equals("C") == false)
		{
			number.text = "No. 1 - ????";
		}
		
		
		Transform rTrans = transform.FindChild("Reward_Gold");
		UILabel rTitle = rTrans.FindChild("Label").GetComponent<UILabel>();
		rTitle.text = setupInfo.Gold.ToString();
		
		rTrans = transform.FindChild("Reward_Cash");
		rTitle = rTrans.FindChild("Label").GetComponent<UILabel>();
		rTitle.text = setupInfo.Cash.ToString();
		
		rTrans = transform.FindChild("Reward_StarCoin");
		rTitle = rTrans.FindChild("Label").GetComponent<UILabel>();
		rTitle.text = setupInfo.StarCoin.ToString();
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
