/*
 * Lists boosts from one of two sources: the player's own inventory, collapsed to one entry per
 * distinct boost, or the shop's supplies. Each cell shows the boost's label, its price (shop
 * only), icon, owned count and summed stat. UpdateQuantity refreshes one cell's count after the
 * inventory changes. Clicks move the selection tint and pass the index and item to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Allemex.Minifootball.Menu.Part
{
	public class BoostListController : ListViewController {

		List<Model.Item> myItems = new List<Model.Item> ();

		protected override IEnumerator Initialize () {

			if (isPersonal){
				myItems = AppData.Career.Player.Inventory.Boost.Catalog;
				NormalizeList();
			}
			else{

				items = AppData.GameData.BoostsItemsData.Supplies.ToArray ();
			}
			yield return StartCoroutine (base.Initialize ());
		}

		/// <summary>
		/// Keeps the first item of each group of equal boosts; for example, five copies of one
		/// boost and two of another become two entries.
		/// </summary>
		private void NormalizeList(){

			List<Model.Item> tempArray = new List<Model.Item>();

			for (var i = 0; i < myItems.Count; i++){
			
				Model.Item item = myItems [i];
				bool isItemInArray = false;

				for (var j = 0; j < tempArray.Count; j++){
				
					if (ItemEquals (item, tempArray[j])) {
						isItemInArray = true;
					}
				}
				if (!isItemInArray) {
					tempArray.Add (item);
				}
			}

			items = tempArray.ToArray ();
		}

		/// <summary>
		/// Two items count as the same boost when their address and all four stats match; names and
		/// prices are not compared.
		/// </summary>
		private bool ItemEquals(Model.Item a, Model.Item b){
		
			if (a.Addr == b.Addr &&
				a.Speed == b.Speed &&
				a.Shoot == b.Shoot &&
				a.Jump == b.Jump &&
				a.Stamina == b.Stamina) {
				return true;
			}
			return false;
		}

		protected override void SetContent(GameObject ob, int i, System.Action<int> onItemClick){
			var product = items[i] as Model.Item;
			ob.GetComponent<ItemIndexerBoost>().SetContent(AppData.Strings.Labels[product.Name], isPersonal ? null : product.Price+"", pathToImageResource + product.Addr);
			ob.GetComponent<ItemIndexerBoost>().SetData(GetBoostQuantity(product), GetBoostStat(product));
			base.SetContent (ob, i, onItemClick);
		}

		int GetBoostStat(Model.Item boost){

			return boost.Jump + boost.Shoot + boost.Speed + boost.Stamina;
		}

		/// <summary>
		/// Counts matching items in the player's inventory, so the shop list also shows how many of
		/// each boost the player owns. For example, an inventory holding the same boost three times
		/// gives 3.
		/// </summary>
		protected int GetBoostQuantity(Model.Item boost){
		
			int result = 0;

			for (var i = 0; i < AppData.Career.Player.Inventory.Boost.Catalog.Count; i++){
			
				if (equals(boost, AppData.Career.Player.Inventory.Boost.Catalog [i])){
				
					result++;
				}
			}

			return result;
		}

		private bool equals(Model.Item boost1, Model.Item boost2){
		
			if (boost1.Addr == boost2.Addr &&
				boost1.Speed == boost2.Speed &&
				boost1.Shoot == boost2.Shoot &&
				boost1.Jump == boost2.Jump &&
				boost1.Stamina == boost2.Stamina) {
				return true;
			}
			return false;
	
		}

		/// <summary>
		/// Unlike the base handler, this one uses the selection tint even in personal mode.
		/// </summary>
		protected override void OnItemClick(int indx){
			lastIndex = currentIndex;
			currentIndex = indx;
			SetSelect (lastIndex, false);
			SetSelect (currentIndex, true);
			if (OnItemClickCallBack == null == false){
                OnItemClickCallBack(currentIndex, items[currentIndex]);
			}
		}
		
		public void UpdateQuantity(int selectedIndex){
		
			Model.Item boost = items [selectedIndex] as Model.Item;
			// Relies on child i of content being the cell for items[i].
			content.GetChild (selectedIndex).GetComponent<ItemIndexerBoost> ().SetData (GetBoostQuantity (boost), GetBoostStat (boost));

		}

	}
}
