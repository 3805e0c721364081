/*
 * Drives one list cell. A list controller calls SetIndexAndAction with the cell's position and a
 * click handler. It then fills the title, description and badge through SetContent or SetImage,
 * and toggles a selection marker through SetMark. OnClick, wired from the cell's UI, reports the
 * stored index back to that handler. Subclasses override these virtual methods to add their own
 * visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemIndexer : MonoBehaviour {
	public Text labelTitle;
	public Text labelDescription;
	public Image imageBadge;
    public Image bestSellerBadge;
	public Image imageBottom;
	
	private int index;
	private Action<int> onClick;
	
	/// <summary>
	/// The stored index is what OnClick hands back, so it must equal the item's position in the
	/// controller's list.
	/// </summary>
	public virtual void SetIndexAndAction(int index, Action<int> onClick){
		this.index = index;
		this.onClick = onClick;
	}

	public virtual void SetContent(string labelTitle, string labelDescription, string imageBadge){
		// Null or empty input hides the label instead of writing blank text; this method never
		// reactivates it on a later call.
		if (String.IsNullOrEmpty(labelTitle)){
			this.labelTitle.gameObject.SetActive(false);
		}else{
			this.labelTitle.text = labelTitle;
		}
		if (String.IsNullOrEmpty(labelDescription)){
			this.labelDescription.gameObject.SetActive(false);
		}else{
			this.labelDescription.text = labelDescription;
		}
		
		
		if(String.IsNullOrEmpty(imageBadge)){
			this.imageBadge.gameObject.SetActive(false);
		}else{
			// The badge string is a Resources path; if no sprite is found there, the image gets a
			// null sprite.
			this.imageBadge.sprite = Resources.Load<Sprite>(imageBadge);
		}
		
	}

    public virtual void SetImage(Sprite imageBadge)
    {
        this.imageBadge.sprite = imageBadge;
        this.imageBadge.gameObject.SetActive(true);
    }

    public virtual void SetImage(string imageBadge)
    {
        this.imageBadge.sprite = Resources.Load<Sprite>(imageBadge);
        this.imageBadge.gameObject.SetActive(true);
    }


    public virtual void OnClick(){
		print("click: " + name);
		if (onClick != null){
			onClick(index);
		}
	}
	
	public virtual void SetMark(bool active){
		
		imageBottom.gameObject.SetActive(active);
	}
    public virtual void SetBestSellerBadge()
    {
        bestSellerBadge.sprite = Resources.Load<Sprite>("Textures/UI/BestSellerBadge");
        bestSellerBadge.gameObject.SetActive(true);
    }
}
