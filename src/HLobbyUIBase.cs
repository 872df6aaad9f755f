/*
 * Base class for lobby UI panels. It wires NGUI buttons by child path, gives subclasses a
 * per-frame DoUpdate hook, and runs callbacks after a delay. Update calls DoUpdate and then counts
 * down each registered DelayedEvent, firing it once its delay reaches zero. InitialSetup stores
 * the LobbyManager and clears pending events and recorded buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLobbyUIBase : MonoBehaviour
{
	/// <summary>
	/// One pending callback. bDone marks it as fired, so it does not run again before it is
	/// removed.
	/// </summary>
	public class DelayedEvent
	{
		public EventDelegate.Callback	eventCallBack;
		public bool		bDone;
		public float	startDelaySec;
	}
	
	/// <summary>
	/// Next key for dicDelayedEvent. InitialSetup does not reset it, so keys never repeat.
	/// </summary>
	int			delayedEventIndex			= 0;
	protected LobbyManager	mLobbyManager	= null;
	public bool				mInitialized	= false;
	
	Dictionary<int, DelayedEvent>	dicDelayedEvent	= new Dictionary<int, DelayedEvent>();
	DelayedEvent	iterEvent;
	List<int>		mListEventWorkingNow	= new	List<int>();
	
	
	public Dictionary<string, Transform>	mtrButton	= new Dictionary<string, Transform>();
	
	protected string	mUIDepthLayer	= "UI_0";
	
	virtual public void		InitialSetup(LobbyManager lobbyManager)
	{
		mInitialized	= true;
		
		mLobbyManager	= lobbyManager;
		dicDelayedEvent.Clear();
		mtrButton.Clear();
	}

	virtual public void		SetEnable( bool bEnable )
	{
		this.gameObject.SetActive( bEnable );
	}
	
	/// <summary>
	/// Looks for a UIButton on the node, then in its children, and adds one if neither has it. The
	/// path is recorded in mtrButton only once, and a path that finds nothing only logs a warning.
	/// </summary>
	public	void	SetButton( string btnPath, EventDelegate.Callback onClickFunction )
	{
		Transform	trUIButton	= this.transform.FindChild( btnPath );
		if ( trUIButton != null )
		{
			UIButton	uiButton	= trUIButton.GetComponent<UIButton>();
			if(uiButton == null)
			{
				uiButton = trUIButton.GetComponentInChildren<UIButton>();
				if(uiButton == null)
				{
					uiButton = trUIButton.gameObject.AddComponent<UIButton>();
				}
			}
			if ( uiButton != null )
			{
				EventDelegate.Set(uiButton.onClick, onClickFunction);

				if ( !mtrButton.ContainsKey(btnPath) )
				{
					mtrButton.Add(btnPath, trUIButton);
				}
			}
		}else
		Debug.LogWarning("failed button setting - invalid path: " + btnPath );
	}
	
	void Update()
	{
		DoUpdate();
		UpdateDelayedEvent();
	}
	
	virtual public void	DoUpdate()
	{
		
	}
	
	/// <summary>
	/// Copies the keys first, so a callback may register new events without disturbing the loop;
	/// those events count down from the next frame. Example: a 0.05 s delay with 0.02 s frames
	/// counts down over three frames and fires on the fourth.
	/// </summary>
	void	UpdateDelayedEvent()
	{
		mListEventWorkingNow.Clear();
		foreach ( int i in dicDelayedEvent.Keys )
		{
			mListEventWorkingNow.Add(i);
		}
		
		foreach ( int i in mListEventWorkingNow )
		{
			iterEvent	= dicDelayedEvent[i];
			if ( false == iterEvent.bDone )
			{
				if ( iterEvent.startDelaySec <= 0 )
				{
					iterEvent.bDone	= true;
					if ( null != iterEvent.eventCallBack )		iterEvent.eventCallBack();			
				}else
				{
					iterEvent.startDelaySec	-= Time.deltaTime;
				}
			}
		}
		
		// Removes at most one finished event per frame, because the dictionary cannot be changed
		// mid-foreach; other finished events wait for later frames.
		foreach ( KeyValuePair<int, DelayedEvent> pair in dicDelayedEvent )
		{
			if ( pair.Value.bDone )
			{
				dicDelayedEvent.Remove(pair.Key);
				break;		// Dictionary 값 고쳐서 하나만 지워주고 탈출.
			}
		}
	}

	
	protected	void	RegisterDelayedEvent( float startDelaySec, EventDelegate.Callback callBack )
	{
		DelayedEvent	regEvent		= new DelayedEvent();
		regEvent.eventCallBack			= callBack;
		regEvent.startDelaySec			= startDelaySec;
		regEvent.bDone					= false;
		
		dicDelayedEvent.Add( (delayedEventIndex), regEvent );
		delayedEventIndex++;
	}
	
	protected void	SetLabelText( string strPath, string strText )	
	{
		UILabel textLabel = GetComponentInPath<UILabel>( strPath );
		if ( null == textLabel )
		{
			Debug.LogWarning("HScrollViewItemBase::SetLabelText() => no component!");
		}
		else
		{
			textLabel.text	= strText;
		}
	}
	
	protected void	SetSpriteName( string strPath, string spriteName )
	{
		UISprite uiSprite = GetComponentInPath<UISprite> (strPath);
		if ( null == uiSprite )
		{
			Debug.LogWarning("HScrollViewItemBase::SetSpriteName() => no component!");
		}else
		{
			uiSprite.spriteName	= spriteName;
		}
	}
	
	/// <summary>
	/// Resolves strPath under this transform; SetLabelText and SetSpriteName log a warning instead
	/// of throwing when nothing is found.
	/// </summary>
	protected T GetComponentInPath<T>( string strPath) where T : Component
	{
		return GlobalUtils.GetComponentInPath<T>( this.transform, strPath );
	}
	
}
