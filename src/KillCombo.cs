using UnityEngine;

// 연속 처치 콤보: 제한 시간 안에 이어서 잡으면 콤보가 오르고 그만큼 점수가 쌓인다
public class KillCombo : EasyFind<KillCombo>
{
	public float comboTime = 2f;
	public UILabel comboLabel;

	int combo = 0;
	float lastKillTime = -100f;
	int comboScore = 0;

	public int ComboScore
	{
		get { return comboScore; }
	}

	public void AddKill()
	{
		if (Time.time - lastKillTime <= comboTime)
			combo++;
		else
			combo = 1;
		lastKillTime = Time.time;

		if (combo > 1)
		{
			comboScore += combo * 10;
			if (comboLabel)
				comboLabel.text = combo.ToString();
		}
	}
}
