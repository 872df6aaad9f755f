// 보유한 영혼 하나
public class SoulInfo
{
	/// <summary>
	/// Plain data holder; nothing here fills or checks these fields.
	/// </summary>
	public int ListSN;
	public int SoulSN;
	public string Name;
	public string FileName;
	public int Star;
	public int EvolutionType;
}
