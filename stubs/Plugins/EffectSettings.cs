// Stand-in for EffectSettings (Magical FX effect pack): keeps the move settings that the shooters give their shot effects.
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
	public bool UseMoveVector;
	public Vector3 MoveVector;
}
