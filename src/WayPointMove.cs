/*
 * Holds the ordered points of a path; when none are assigned, Awake fills them from the direct
 * children in hierarchy order.
 */
using UnityEngine;

// 경로 데이터: 자식 지점들(순서대로)과 회전 속도
public class WayPointMove : MonoBehaviour
{
	public Transform[] wayPoints;
	public float turnSpeed = 2f;

	void Awake()
	{
		if (null != wayPoints && wayPoints.Length > 0)
			return;
		wayPoints = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
			wayPoints[i] = transform.GetChild(i);
	}
}
