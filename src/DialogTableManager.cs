/*
 * Loads dialog sets from a JSON array and returns a whole set by DialogSN. Each set holds its
 * lines keyed by Sub.
 */
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class DialogTableManager 
{
	public class DialogInfo
	{
		public int	Sub;
		public string Dialog;
		public int EvolutionType;
		public string Pos;
	}
	
	public class DialogSetInfo
	{
		public int DialogSN;
		public Dictionary<int , DialogInfo> mDicDialog = new Dictionary<int , DialogInfo>();
	}
	
	Dictionary<int , DialogSetInfo>	mListDialogSet = new Dictionary<int , DialogSetInfo>();
	
	public DialogTableManager()
	{
	}
	
	/// <summary>
	/// Returns null for a DialogSN that was not loaded.
	/// </summary>
	public DialogSetInfo GetDialog( int DialogSN )
	{
		if( mListDialogSet.ContainsKey(DialogSN) )
		{
			return mListDialogSet[DialogSN];
		}

		return null;
	}
	
	/// <summary>
	/// Uses Dictionary.Add at both levels. A repeated Sub within a set, or a DialogSN already
	/// loaded by an earlier call, throws and stops the load partway; sets stored before that point
	/// remain.
	/// </summary>
	public void LoadTable( JsonData JsonData )
	{
		if( JsonData == null )
			return;
		
		for (int i = 0; i < JsonData.Count; i++) 
		{
			DialogSetInfo setInfo = new DialogSetInfo();
			setInfo.DialogSN = JsonUtil.GetSafeInt32(JsonData[i], "DialogSN");
			
			JsonData infoes = JsonUtil.GetSafeJsonObj(JsonData[i] , "Info");
			
			for (int ii = 0; ii < infoes.Count; ii++) 
			{
				DialogInfo targetInfo = new DialogInfo();
				targetInfo.Sub = JsonUtil.GetSafeInt32(infoes[ii], "Sub");
				targetInfo.Dialog = JsonUtil.GetSafeString(infoes[ii], "Dialog");
				targetInfo.EvolutionType = JsonUtil.GetSafeInt32(infoes[ii], "EvolutionType");
				targetInfo.Pos = JsonUtil.GetSafeString(infoes[ii], "Pos");
				
				setInfo.mDicDialog.Add( targetInfo.Sub , targetInfo);
			}
			
			
			mListDialogSet.Add( setInfo.DialogSN , setInfo );
		}
	}
	
}
