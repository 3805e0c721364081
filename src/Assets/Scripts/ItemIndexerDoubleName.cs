/*
 * Adds a detail label to the basic cell; the detail text is written first and the other three
 * fields go to the base SetContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIndexerDoubleName : ItemIndexer {

	public Text labelDetail;

	public void SetContent(string labelTitle, string labelDescription, string imageBadge, string detail){
	
		labelDetail.text = detail;

		base.SetContent (labelTitle, labelDescription, imageBadge);

	}
}
