/*
 * Declares an empty singleton manager with no members of its own.
 */
using UnityEngine;

public class NaverIABManager : Singleton<NaverIABManager> {
}
