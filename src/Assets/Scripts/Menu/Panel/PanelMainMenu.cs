/*
 * Runs the main menu, where tab buttons and horizontal swipes switch between panels laid side by
 * side. currentTabValue is the shared state: it picks the shown panel, the highlighted tab and the
 * tile animation to replay, and it is written to Transistor.Instance.LastMenuTab. A tab click
 * jumps straight to its panel through RefreshView. A swipe ends in CorrectPosition, which either
 * slides the swipe object back to rest or slides it one offset further. In the second case it then
 * calls Swipe to shift every panel, change the tab and move one panel to the far side.
 */
namespace Allemex.Minifootball.Menu.Panel
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using Allemex.Minifootball.Career;
	using Allemex.Minifootball.Model;
	using Allemex.Minifootball.Menu.Tile;
	
	
	public class PanelMainMenu : PartialScene 
	{
		// inspector fields
		public GameObject SwipeObject;
		public Button[] Tabs;
		public GameObject[] Panels;
		public TileController[] Tiles;
		/// <summary>
		/// Rest position of SwipeObject; CorrectPosition measures the drag from this x, and both of
		/// its branches end with the object back here.
		/// </summary>
		public Vector2 swipePanelPosition = new Vector2(2880, -45);
		public Vector2 swipePanelOffset = new Vector2(1920, 0);
		public Vector2 swipeStartPosition = new Vector2(4800, 0);
		/// <summary>
		/// A drag farther than this many units from the rest x counts as a swipe; shorter drags
		/// spring back.
		/// </summary>
		public float dragSize = 100;
		
		private Tabs currentTabValue = Minifootball.Tabs.Home;
		private int previousIndex;
		private int direction;
		
		protected override IEnumerator Initialize()
		{
			RefreshView();
			yield break;
		}
		
		/// <summary>
		/// Only stores the tab; it takes effect when Initialize calls RefreshView.
		/// </summary>
		public void SetStartTab(Tabs tab)
		{
			currentTabValue = tab;
		}
		
		public void OnSwipeEnd()
		{
			StartCoroutine(CorrectPosition());
		}
		
		public void RegisterForTileEvents(Action<TileCategory> actionTileClick) 
		{
			for(int i = 0; i < Tiles.Length; i++)
			{
				Tiles[i].RegisterForEvent(actionTileClick);
			}
		}
		
		private IEnumerator CorrectPosition(){
			if(Math.Abs(SwipeObject.transform.localPosition.x - swipePanelPosition.x) > dragSize)
			{
				// Positive when dragged to the right of rest; the sign picks both the slide target
				// and the direction passed to Swipe.
				direction = Math.Sign(SwipeObject.transform.localPosition.x - swipePanelPosition.x);
				// t runs 1/10, 1/9 and so on up to 1/1, each frame covering a growing share of the
				// remaining distance, so on the tenth frame the position lands exactly on the
				// target.
				for(int j = 0; j < 10; ++j)
				{
					SwipeObject.GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(SwipeObject.GetComponent<RectTransform>().anchoredPosition, 
						swipePanelPosition + direction * swipePanelOffset, 1f/(10-j));
					yield return null;
				}
				// Swipe shifts the panels by one offset, after which SwipeObject is reset to its
				// rest position.
				Swipe(direction > 0);
				SwipeObject.GetComponent<RectTransform>().anchoredPosition = swipePanelPosition;
			}
			else
			{
				for(int j = 0; j < 10; ++j)
				{
					SwipeObject.GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(SwipeObject.GetComponent<RectTransform>().anchoredPosition, 
						swipePanelPosition, 1f/(10-j));
					yield return null;
				}
			}
			// Restarts the current tab's tile animation: Rebind resets the Animator, then Play
			// starts the clip on the child reached by a fixed index path.
			GameObject currPanel = Panels[(int)currentTabValue];
			switch(currentTabValue)
			{
				case Minifootball.Tabs.Home:
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(1).GetComponent<Animator>().Rebind();
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(1).GetComponent<Animator>().Play("KitTileSlide");
				break;
				
				case Minifootball.Tabs.Play:
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(2).GetComponent<Animator>().Rebind();
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(2).GetComponent<Animator>().Play("TournamentTileSlide");
				break;
				
				case Minifootball.Tabs.Store:
				currPanel.transform.GetChild(currPanel.transform.childCount - 2).GetChild(0).
					GetChild(1).GetComponent<Animator>().Rebind();
				currPanel.transform.GetChild(currPanel.transform.childCount - 2).GetChild(0).
					GetChild(1).GetComponent<Animator>().Play("KitTileSlide");
				break;
			}
		}
		
		public void Swipe(bool next){
			if(next)
			{
				for(int i = 0; i < Panels.Length; i++)
				{
					Panels[i].GetComponent<RectTransform>().anchoredPosition += swipePanelOffset;
				}
				// C# % can return a negative result, so Length is added and % is applied again.
				// With 4 panels and tab 0: -1 % 4 is -1, 4 + -1 is 3, and 3 % 4 is 3, so the tab
				// wraps to the last one. A rightward swipe thus moves to the previous tab.
				currentTabValue =  (Tabs)((Panels.Length + ((int)currentTabValue - 1)  % Panels.Length)  % Panels.Length);
				previousIndex = (Panels.Length + ((int)currentTabValue - 1)  % Panels.Length)  % Panels.Length;
				// The panel just before the new current one is parked at minus swipeStartPosition,
				// on the far left.
				Panels[previousIndex].GetComponent<RectTransform>().anchoredPosition = -1 * swipeStartPosition;
			}else{
				for(int i = 0; i < Panels.Length; i++)
				{
					Panels[i].GetComponent<RectTransform>().anchoredPosition -= swipePanelOffset;
				}
				// A leftward swipe steps to the next tab, wrapping to 0 after the last.
				currentTabValue =  (Tabs)(((int)currentTabValue + 1)  % Panels.Length);
				previousIndex = (Panels.Length + ((int)currentTabValue - 1)  % Panels.Length)  % Panels.Length;
				// Steps back a second time, so the panel two before the new current one is parked
				// at swipeStartPosition, on the far right.
				previousIndex = (Panels.Length + (previousIndex - 1)  % Panels.Length)  % Panels.Length;
				Panels[previousIndex].GetComponent<RectTransform>().anchoredPosition = swipeStartPosition;
			}
			RefreshAllTab();
		}
		
		private void RefreshAllTab(){
			// Starts at 1, so this loop never sets the label colour of tab 0; tab 0 only has its
			// image reset below.
			for(int i = 1; i < Tabs.Length; i++)
			{
				if(i == (int)currentTabValue)
				{
					Tabs[i].transform.GetChild(0).GetComponent<Text>().color = AppData.ColorYellow;
				}else{
					Tabs[i].transform.GetChild(0).GetComponent<Text>().color = Color.white;
				}
			}
			if(currentTabValue == Minifootball.Tabs.Settings){
				Tabs[(int)currentTabValue].transform.GetChild(0).GetComponent<Image>().color = AppData.ColorYellow;
				
			}else{
				Tabs[0].transform.GetChild(0).GetComponent<Image>().color = Color.white;
				
			}
			Transistor.Instance.LastMenuTab = currentTabValue;
		}
		
		private void RefreshAllPanels(){
			SwipeObject.GetComponent<RectTransform>().anchoredPosition = swipePanelPosition;
			int previousIndex = (Panels.Length + ((int)currentTabValue - 1)  % Panels.Length)  % Panels.Length;
			GameObject currPanel = Panels[(int)currentTabValue];
			switch(currentTabValue)
			{
				case Minifootball.Tabs.Home:
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(1).GetComponent<Animator>().Rebind();
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(1).GetComponent<Animator>().Play("KitTileSlide");
				break;
				
				case Minifootball.Tabs.Play:
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(2).GetComponent<Animator>().Rebind();
				currPanel.transform.GetChild(currPanel.transform.childCount - 1).GetChild(0).
					GetChild(2).GetComponent<Animator>().Play("TournamentTileSlide");
				break;
				
				case Minifootball.Tabs.Store:
				currPanel.transform.GetChild(currPanel.transform.childCount - 2).GetChild(0).
					GetChild(1).GetComponent<Animator>().Rebind();
				currPanel.transform.GetChild(currPanel.transform.childCount - 2).GetChild(0).
					GetChild(1).GetComponent<Animator>().Play("KitTileSlide");
				break;
				
				default:
				break;
			}
			// Lays the panels out in order, starting from the one before the current tab. With the
			// defaults that panel goes to x -4800, the current one to -2880, the next to -960, and
			// so on in steps of 1920, wrapping through the array.
			for(int i = 0; i < Panels.Length; i++)
			{
				Panels[previousIndex].GetComponent<RectTransform>().anchoredPosition = -1 * swipeStartPosition + i * swipePanelOffset;
				previousIndex = (previousIndex + 1) % Panels.Length;
			}
			
		}
		
		private void RefreshView()
		{
			RefreshAllTab();
			RefreshAllPanels();
		}
		
		/// <summary>
		/// index is cast straight to Tabs and used to index Panels and Tabs, so the inspector order
		/// must match the enum.
		/// </summary>
		public void ButtonTab(int index)
		{
			SoundController.PlayButtonClick(ButtonType.Enter);
			
			ActionOnTabClick(index);
		}
		
		private void ActionOnTabClick(int index)
		{
			currentTabValue = (Tabs)index;
			RefreshView();
		}
		
	}
}
