/*
 * Shop list controller that shows items with price and stat total and marks each one as for sale,
 * owned or equipped. When isPersonal is set, it lists only the player's own items.
 */
using System;
using UnityEngine;
using Allemex.Minifootball.Menu.Part;
using System.Linq;
using Model = Allemex.Minifootball.Model;



namespace Allemex.Minifootball.Menu {
	// Manages the list of items to buy
	public class ShopListViewController : ListViewController {

		Model.Item[] personalItems;
		public int playerItemIndex = -1;

		/// <summary>
		/// In personal mode, items is replaced by personalItems, so indexes then refer to the owned
		/// list.
		/// </summary>
		public virtual void SetItems (Model.Item[] items, int playerItemIndex = -1, Model.Item[] personalItems = null) {
			this.personalItems = personalItems;
			this.items = items;
			if (isPersonal) {
				this.items = this.personalItems;
			}
			this.playerItemIndex = playerItemIndex;
		}

		protected override void SetContent (GameObject ob, int i, Action <int> onItemClick) {
			
			Model.Item curItem = items [i] as Model.Item;
			
			ob.GetComponent <ItemIndexerRich> ().SetContent (curItem.Name, 
			                                                 (isPersonal ? null : (string.Empty + curItem.Price)), 
			                                                 pathToImageResource + curItem.Addr);
			// The indexer receives one number, the sum of the four stats.
			ob.GetComponent <ItemIndexerRich> ().SetData (curItem.Jump + curItem.Shoot + curItem.Speed + curItem.Stamina);
			base.SetContent (ob, i, onItemClick);
			
			if (isPersonal) {
				// In personal mode, playerItemIndex is an index into items, which is the owned
				// list.
				if (playerItemIndex == i) {
					MarkAsEquiped (i);
				} else {
					MarkAsBought (i);
				}
			} else if (personalItems == null) {
				ob.GetComponent <ItemIndexerRich> ().ShowPrice ();
			} else {
				// Ownership is matched by Addr, not by reference. An owned item that is also the
				// one at playerItemIndex in personalItems gets selected and ticked; other owned
				// items show Equip.
				int cnt = personalItems.Where (p => p.Addr == curItem.Addr).Count ();
				if (cnt > 0) {
					if (playerItemIndex > -1 && playerItemIndex < personalItems.Length && personalItems[playerItemIndex].Addr == curItem.Addr) {
						// Selecting while building content also fires OnItemClickCallBack for the
						// equipped item.
						OnItemClick (i);
						ob.GetComponent <ItemIndexerRich> ().ShowTicked ();
					} else {
						ob.GetComponent <ItemIndexerRich> ().ShowEquip ();
					}
				} else {
					ob.GetComponent <ItemIndexerRich> ().ShowPrice ();
				}
			}
			
		}

		/// <summary>
		/// Deselects the previous row before selecting the new one, then reports the index and its
		/// item.
		/// </summary>
		protected override void OnItemClick (int indx) {
			lastIndex = currentIndex;
			currentIndex = indx;
			
			SetSelect (lastIndex, false);
			SetSelect (currentIndex, true);
			
			if (OnItemClickCallBack != null) {
				OnItemClickCallBack (currentIndex, items [currentIndex]);
			}
		}
		
		
		/// <summary>
		/// Ignores indexes outside items; content children are assumed to share the items order.
		/// </summary>
		public virtual void MarkAsBought (int index) {
			print ("mark as bought " + index);
			if (index > -1 && index < items.Length) {
				content.GetChild (index).GetComponent <ItemIndexerRich> ().ShowEquip ();
			}
		}
		
		public virtual void MarkAsEquiped (int index) {
			if (index > -1 && index < items.Length) {
				content.GetChild (index).GetComponent <ItemIndexerRich> ().ShowTicked ();
			}
		}
		
		public virtual void MarkAsProduct (int index) {
			if (index > -1 && index < items.Length) {
				content.GetChild (index).GetComponent <ItemIndexerRich> ().ShowPrice ();
			}
		}
		
	}

}
