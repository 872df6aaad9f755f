// Stand-in for MotionBlur (Unity Standard Assets image effects): no renderer here, so only its enabled state is kept.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
}
