/*
 * Horizontal scrolling list panel built on PartialScene. Subclasses fill items and then call the
 * base Initialize, which clears old cells, sizes the content and instantiates one prefab per
 * non-null item for SetContent to fill. A cell click reaches OnItemClick, which moves the mark or
 * selection tint from the last index to the new one and passes the index and item to an optional
 * callback. Arrow buttons scroll by one viewport width, and leaving the panel clears the cells.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Allemex.Minifootball.Menu.Panel;
using System;

namespace Allemex.Minifootball.Menu.Part
{
	public class ListViewController : PartialScene {
		public bool isPersonal = false;
		
		public Transform content;
		public GameObject announcement;
		public GameObject itemPrefab;
		
		public Button leftArrow;
		public Button rightArrow;
		public ScrollRect scrollRect;
		public Scrollbar scrollBar;
		
		public RectTransform viewPortWidth;
		
		public float itemWidth = 310;
		public float spacing = 10;
		public float padding = 10;
		
		public string pathToImageResource;
		
		protected float contentWidth;
		protected bool isEmpty = false;
		protected int currentIndex = -1;
		protected int lastIndex = -1;

		protected Action<int, object> OnItemClickCallBack;
		
		public object[] items { get; protected set; }
		public int CurrentIndex { get { return currentIndex; } }

		protected override IEnumerator Initialize () {
			scrollBar.value = 0;
			yield return StartCoroutine(ClearContent());
			if (items != null && items.Length > 0){
				// Width counts every item slot, null items included; for example, 5 items at the
				// default sizes give 5 × (310 + 10) + 10 = 1610.
				contentWidth = items.Length * (itemWidth+spacing) + padding;
				content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentWidth);
				
				float startTime = Time.time;
				for(int i = 0; i < items.Length; i++){
					if (items[i] == null) continue;
					var ob = Instantiate(itemPrefab);
					ob.transform.SetParent(content, false);
					SetContent(ob,i, OnItemClick);
					
					if (Time.time - startTime > AppData.ROUTINE_TASK_TIME_LIMIT){
                        startTime = Time.time;
                        yield return null;
					}
				}
				
				isEmpty = false;
				leftArrow.interactable = true;
				rightArrow.interactable = true;
				scrollRect.enabled = true;
				scrollBar.gameObject.SetActive(true);
				if (announcement) announcement.SetActive(false);
				OnScrollValueChanged();
				
				// Four or fewer items are treated as fitting without scrolling, so both arrows are
				// disabled; the scroll bar stays active.
				if (items.Length <= 4){
					isEmpty = true;
					leftArrow.interactable = false;
					rightArrow.interactable = false;
				}
			}
			else{
				isEmpty = true;
				leftArrow.interactable = false;
				rightArrow.interactable = false;
				scrollRect.enabled = false;
				scrollBar.gameObject.SetActive(false);
				if (announcement) announcement.SetActive(true);
			}
		}

		public virtual void SetOnClickCallBack(Action<int, object> OnItemClickCallBack){
			this.OnItemClickCallBack = OnItemClickCallBack;
		}
		protected virtual void SetContent(GameObject ob, int i, Action<int> onItemClick){
			// Wires the cell to this controller's own OnItemClick and passes its list index.
			ob.GetComponent<ItemIndexer>().SetIndexAndAction(i, OnItemClick);
		}	
		protected virtual void OnItemClick(int indx){
			lastIndex = currentIndex;
			currentIndex = indx;
			// Personal lists move the cell's mark, and shop lists move the background tint. On the
			// first click lastIndex is -1, which the range checks skip.
			if (isPersonal){
				SetMark (lastIndex, false);
				SetMark (currentIndex, true);
			}else{
				SetSelect (lastIndex, false);
				SetSelect (currentIndex, true);
			}
			if (OnItemClickCallBack != null){
                OnItemClickCallBack(currentIndex, items[currentIndex]);
			}
		}
		public void OnScrollValueChanged(){
			if (!isEmpty){
				// Disables the left arrow at the start (value 0) and the right arrow at the end
				// (value 1).
				leftArrow.interactable = scrollBar.value != 0;
				rightArrow.interactable = scrollBar.value != 1;;
			}
		}
		public void OnArrowClick(bool next){
			ActionOnArrowClick(next);
		}
		private void ActionOnArrowClick(bool next){
			if (next){
				// Steps by viewport width over content width; for example, a 640-wide viewport
				// over 1610 of content moves about 0.4, clamped to 0–1.
				scrollBar.value = Mathf.Clamp01(scrollBar.value+viewPortWidth.rect.width/contentWidth);
			}
			else{
				scrollBar.value = Mathf.Clamp01(scrollBar.value-viewPortWidth.rect.width/contentWidth);
			}
		}
		
		protected virtual IEnumerator ClearContent(){
			// Destroy takes effect at the end of the frame, so the old cells are still among
			// content's children until then.
			int count = content.childCount;
			while (count > 0){
				Destroy(content.GetChild(count-1).gameObject);
				count--;
			}
			yield break;
		}
		public virtual void SetMark(int index, bool active){
			if (index < 0 || index >= content.childCount) return;
			content.GetChild(index).GetComponent<ItemIndexer>().SetMark(active);
			
		}
		public virtual void SetSelect(int index, bool active){
			if (index < 0 || index >= content.childCount) return;
			if (active){
				// Active cells get one fixed tint and inactive cells another, set on the cell's
				// root Image.
				content.GetChild(index).GetComponent<Image>().color = new Color(.3372549f, .3647059f, .43529412f, .8627451f);
			}
			else{
				content.GetChild(index).GetComponent<Image>().color = new Color(.2f,.2f,.23137255f,.9019608f);
			}
		}
		
		protected override IEnumerator PrivateActionBack(){
			yield return StartCoroutine(ClearContent());
		}
	}
}
