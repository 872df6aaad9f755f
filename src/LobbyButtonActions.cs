/*
 * Empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using Facebook.MiniJSON;

public class LobbyButtonActions : MonoBehaviour {
	
}
