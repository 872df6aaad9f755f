/*
 * Shows a floating damage number. ShowNumAni sets the text, color and duration, then Update raises
 * the label, fades it linearly and destroys it when time runs out.
 */
using UnityEngine;

// 데미지 숫자 (Prefab/UI/NumAni): 숫자를 보여주고 time 동안 떠오르며 사라진다.
public class NumAni : MonoBehaviour
{
	public float riseSpeed = 1f;

	UILabel mLabel;
	float mTime;
	float mElapsed;

	public void ShowNumAni(float num, float time, Color color)
	{
		mLabel = transform.FindChild("Label").GetComponent<UILabel>();
		mLabel.text = string.Format("{0:0}", num);
		mLabel.color = color;
		mLabel.alpha = 1f;
		mTime = time;
		mElapsed = 0f;
		gameObject.SetActive(true);
	}

	void Update()
	{
		if (mLabel == null)
			return;

		mElapsed += Time.deltaTime;
		transform.localPosition += Vector3.up * riseSpeed * Time.deltaTime;
		// With time 2, alpha is 0.75 after 0.5 s.
		mLabel.alpha = Mathf.Max(0f, 1f - mElapsed / mTime);
		if (mElapsed >= mTime)
			Destroy(gameObject);
	}
}
