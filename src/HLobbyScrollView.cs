/*
 * Fills a UIGrid gradually from a hidden template object. Init stores the grid and template,
 * RefreshAll queues the item indices of the current block, and Update creates or refreshes one
 * queued item per frame. New items are clones of the template placed by ArrangeItem, and every
 * refresh calls SetupItem, which subclasses override to fill the item. When the queue empties,
 * onFinishRefresh runs once; if no callback is set, the scroll view position is reset instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLobbyScrollView : MonoBehaviour
{
	public EventDelegate.Callback	onFinishRefresh;
	public	UIGrid					mGrid;
	protected	GameObject 				mgoBaseListItem;
	
	public Vector3					PosFirstItem	= Vector3.zero;
	public Vector3					ScaleObj		= Vector3.one;
	
	/// <summary>
	/// Created items by index. They are kept across refreshes, so each item is built once and
	/// afterwards only set up again.
	/// </summary>
	protected Dictionary<int, GameObject> mDicListObj = new Dictionary<int, GameObject>();
	protected List<int>						mListRefreshIndex = new List<int>();
	
	protected	bool					mbInitialized			= false;
	
	protected string					mName					= string.Empty;
	public	Dictionary<int, GameObject> DicListObj
	{
		get { return mDicListObj; }
		set { mDicListObj = value;}
	}

	protected	int						mBlockSize				= 50;
	protected	int						mCurrentBolck			= 1;
	
	/// <summary>
	/// Number of item indices that RefreshAll queues in one call.
	/// </summary>
	public		int					  SetBlockSize				{	set{ mBlockSize = value; }	}		// 부하방지.
	
	public	void Init(string listName, UIGrid grid, GameObject goBaseListItem, int blockSize = 50)
	{
		mDicListObj.Clear();
		mListRefreshIndex.Clear();
		
		mName			= listName;
		mGrid	 		= grid;

		mgoBaseListItem	= goBaseListItem;
		mgoBaseListItem.SetActive(false);
		
		mBlockSize = blockSize;
		
		mbInitialized	= true;
	}

	/// <summary>
	/// With block 1 and size 50 the queue holds 0 to 49; block 2 would give 50 to 99. A new
	/// callback replaces the stored one, and blockInput shows the loading circle and appends a
	/// handler that hides it when the queue empties.
	/// </summary>
	public	void	RefreshAll(EventDelegate.Callback OnFinishRefresh = null, bool blockInput = false)
	{
		if ( null != OnFinishRefresh )
			onFinishRefresh 		= OnFinishRefresh;
		
		if ( blockInput )
		{
			Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
			onFinishRefresh			+= DontBlockInputAnymore;
		}
		
		UIScrollView refreshScroll = this.GetComponent<UIScrollView>();
		if ( null != refreshScroll )
		{
			refreshScroll.ResetPosition();
		}
		
		mListRefreshIndex.Clear();

		for ( int i = (mCurrentBolck-1)*mBlockSize ; i < mCurrentBolck*mBlockSize ; i++ )
		{
			mListRefreshIndex.Add(i);
		}
	}
	
	public	void	SetActive( bool bActive )
	{
		this.gameObject.SetActive(bActive);
		
		// Dropping pending indices leaves unbuilt items unbuilt, and the finish callback waits for
		// a later refresh to complete.
		if ( bActive == false )
		{
			mListRefreshIndex.Clear();
		}
	}

	void Update()
	{
		if ( mbInitialized )
		{
			foreach ( int itemIndex in mListRefreshIndex )
			{
				RefreshItem(itemIndex);
				// Only one index is handled per frame: the break below ends the foreach, which
				// cannot continue over a list that has just been changed.
				mListRefreshIndex.Remove(itemIndex);
				
				// 전부다 밀어넣은것 같다.
				if ( mListRefreshIndex.Count <= 0 )
				{
					if ( null != onFinishRefresh )
					{
						onFinishRefresh();
						onFinishRefresh = null;
					}
					else 
					{
						UIScrollView refreshScroll = this.GetComponent<UIScrollView>();
						if ( null != refreshScroll )
						{
							refreshScroll.ResetPosition();
						}
					}
				}
				break;
			}
		}
	}
	
	void RefreshItem(int itemIndex)
	{
		if (false == mDicListObj.ContainsKey(itemIndex))
		{
			// Setup item

			mgoBaseListItem.SetActive(true);
			// The template is switched on only while it is copied, so the clone starts active
			// while the template stays hidden. For list name friend and index 7, the item is named
			// friend_item_000007.
			GameObject goItem = GlobalUtils.InstantiateCheck(mgoBaseListItem);
			mgoBaseListItem.SetActive(false);
			goItem.name = string.Format("{0}_item_{1:000000}", mName, itemIndex);
			
			goItem.transform.parent 			= 	mGrid.transform;
			goItem.transform.localScale			=	ScaleObj;
			goItem.transform.localPosition 		= 	Vector3.zero;

			if (mDicListObj.ContainsKey(itemIndex))
			{
				Debug.LogError( mName + " item index already exists: " + itemIndex );
			}
			else
			{
				mDicListObj.Add(itemIndex, goItem);
			}
			
			ArrangeItem(itemIndex, goItem);
		}
		
		if (mDicListObj.ContainsKey(itemIndex))
		{
			SetupItem(itemIndex, mDicListObj[itemIndex]);
		}
	}

	virtual public void SetupItem(int itemIndex, GameObject goItem)
	{
		
	}
	
	/// <summary>
	/// With maxPerLine 3, index 7 gives row 2 and column 1; a Horizontal grid swaps them to row 1
	/// and column 2, placing the item at PosFirstItem plus (2*cellWidth, -cellHeight). A maxPerLine
	/// of 0 puts every item in one column.
	/// </summary>
	virtual public void ArrangeItem(int itemIndex, GameObject goItem)
	{
		int nRow;
		int nCol;
		
		if (0 != mGrid.maxPerLine)
		{
			nRow = itemIndex / mGrid.maxPerLine;
			nCol = itemIndex % mGrid.maxPerLine;
		}
		else
		{
			nRow = itemIndex;
			nCol = 0;
		}
		
		if ( mGrid.arrangement == UIGrid.Arrangement.Horizontal )
		{
			int temp = nRow;
			nRow = nCol;
			nCol = temp;
		}
		
		goItem.transform.localPosition			= 	PosFirstItem + new Vector3(nCol * mGrid.cellWidth, -1 * nRow * mGrid.cellHeight, goItem.transform.localPosition.z);
	}
	
	void DontBlockInputAnymore()
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
	}
}
