using UnityEngine;
using Xunit;

// The NGUI stand-in rules that the screens rest on.
public class NguiStandInTests
{
	[Fact]
	public void DisabledButtonDoesNotClick()
	{
		Engine.Reset();
		GameObject go = new GameObject("Button");
		UIButton button = go.AddComponent<UIButton>();
		int clicks = 0;
		EventDelegate.Set(button.onClick, () => clicks++);

		go.SendMessage("OnClick");
		Assert.Equal(1, clicks);

		button.isEnabled = false;
		go.SendMessage("OnClick");
		button.isEnabled = true;
		button.enabled = false;
		go.SendMessage("OnClick");
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void TweenRunsOnFinishedOnceAtItsEnd()
	{
		Engine.Reset();
		GameObject go = new GameObject("Widget");
		UIWidget widget = go.AddComponent<UIWidget>();
		TweenAlpha tween = TweenAlpha.Begin(go, 0.5f, 0f);
		int finished = 0;
		tween.SetOnFinished(() => finished++);

		Engine.Frames(3);
		Assert.InRange(widget.alpha, 0.01f, 0.99f);
		for (int i = 0; i < 1000 && tween.enabled; i++)
		{
			Assert.Equal(0, finished);
			Engine.Frame();
		}
		Assert.Equal(1, finished);
		Assert.Equal(0f, widget.alpha);
		Engine.Frames(10);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void GridLaysOutActiveChildrenInCells()
	{
		Engine.Reset();
		UIGrid grid = new GameObject("Grid").AddComponent<UIGrid>();
		grid.cellWidth = 100f;
		grid.cellHeight = 50f;
		grid.maxPerLine = 2;
		Transform[] items = new Transform[4];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new GameObject("Item" + i).transform;
			items[i].parent = grid.transform;
		}
		items[1].gameObject.SetActive(false);

		grid.repositionNow = true;
		Engine.Frame();
		Assert.Equal(new Vector3(0f, 0f, 0f), items[0].localPosition);
		Assert.Equal(new Vector3(100f, 0f, 0f), items[2].localPosition);
		Assert.Equal(new Vector3(0f, -50f, 0f), items[3].localPosition);

		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.Reposition();
		Assert.Equal(new Vector3(0f, -50f, 0f), items[2].localPosition);
		Assert.Equal(new Vector3(100f, 0f, 0f), items[3].localPosition);
	}
}
