/*
 * Shop cell whose bottom area shows one of three states: price (bottom image plus description),
 * equip label, or tick. A null description in SetContent switches the cell to owned mode, where
 * SetMark toggles between the equip label and the tick. Otherwise SetMark toggles between the
 * price and the equip label. ShowPrice, ShowEquip and ShowTicked set one state directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.Menu.Part
{
	public class ItemIndexerRich : ItemIndexer {
		public Image tick;
		public Text labelStat;
		public Text labelEquip;
		
		/// <summary>
		/// Becomes false once a null description is seen; SetContent never sets it back to true.
		/// </summary>
		private bool showPrice = true;
		

		public override void SetContent(string labelTitle, string labelDescription, string imageBadge){
			
			base.SetContent (labelTitle, labelDescription, imageBadge);
			
			if (labelDescription == null) {
				showPrice = false;
				this.imageBottom.gameObject.SetActive(false);
				this.labelEquip.gameObject.SetActive(true);
				this.tick.gameObject.SetActive(false);

			}
			
		}
		public void SetData(int stat){
		
			if (stat >= 0) {
			
				labelStat.text =  AppData.Strings.Labels ["Points"] + " +"+ stat;
			
			} else {
			
				// A negative stat hides the label by disabling the Text component, not its
				// GameObject.
				labelStat.enabled = false;
			
			}
		
		}

		public override void SetMark(bool active){
			// Example: in an owned cell (showPrice false), active true shows only the tick, and
			// false shows only the equip label.
			if (showPrice) {
				imageBottom.gameObject.SetActive(!active);
				this.labelDescription.gameObject.SetActive(!active);
				this.tick.gameObject.SetActive (false);
				this.labelEquip.gameObject.SetActive(active);
			} else {
				this.imageBottom.gameObject.SetActive(false);
				this.labelDescription.gameObject.SetActive(false);
				this.labelEquip.gameObject.SetActive(!active);
	
				this.tick.gameObject.SetActive (active);
			}
		}
		public void SetAsEquiped(){

			this.labelEquip.gameObject.SetActive(false);
			this.tick.gameObject.SetActive (true);

		}

		public void SetAsNotEquiped(){

            // Acts only while the tick is visible, so a cell that is showing its price is left
            // alone.
            if (this.tick.gameObject.activeInHierarchy)
            {
                this.labelEquip.gameObject.SetActive(true);
                this.tick.gameObject.SetActive(false);
            }

		}

		public void ShowPrice(){

			this.imageBottom.gameObject.SetActive(true);
			this.labelDescription.gameObject.SetActive(true);
			this.labelEquip.gameObject.SetActive(false);
			this.tick.gameObject.SetActive(false);

		}

		public void ShowEquip(){

			this.imageBottom.gameObject.SetActive(false);
			this.labelDescription.gameObject.SetActive(false);
			this.labelEquip.gameObject.SetActive(true);
			this.tick.gameObject.SetActive(false);

		}

		public void ShowTicked(){

			this.imageBottom.gameObject.SetActive(false);
			this.labelDescription.gameObject.SetActive(false);
			this.labelEquip.gameObject.SetActive(false);
			this.tick.gameObject.SetActive(true);

		}

		public override void OnClick(){
			
			imageBadge.GetComponent<Animator> ().Play("ItemIndexerRichOnClick");
			
			base.OnClick ();
		}

		public void ChangeInteractable(bool status){

			// Requires a Button on the same GameObject.
			GetComponent<Button> ().interactable = status;

		}
	}
}
