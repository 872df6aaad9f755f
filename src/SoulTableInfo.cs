/*
 * Plain field holder for one soul table row, with no behavior.
 */
using UnityEngine;

public class SoulTableInfo
{
	public int SoulSN;
	public string Name;
	public string FileName;
	
	public int Star;
	public int EvolutionType;
	
	public string Info;
}
