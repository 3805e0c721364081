using System.Collections;
using Model=Allemex.Minifootball.Model;
using UnityEngine;
using Allemex.Minifootball.Menu.Part;
using System;

namespace Allemex.Minifootball.Menu {

	/// <summary>
	/// Stadium picker whose entries are only images. The selection is stored in
	/// Settings.StadiumIndexes as a pair with four entries per group.
	/// </summary>
	public class StadiumListController : ListViewController {
		
		public int itemCount; 
		
		/// <summary>
		/// Fills items with itemCount blank placeholders before the base builds rows, since only
		/// the count is used.
		/// </summary>
		protected override IEnumerator Initialize () {
			items = new object[itemCount];
			for (int i = 0; i < itemCount; i++) {
				items[i] = new Model.Item ();
			}
			yield return StartCoroutine (base.Initialize ());
		}
		
		protected override void SetContent (GameObject ob, int i, Action <int> onItemClick) {

			int[] equippedItems = AppData.GameData.Settings.StadiumIndexes;
			// Pair to flat index: [2, 1] gives 2 * 4 + 1 = 9.
			currentIndex = equippedItems [0] * 4 + equippedItems [1];

			ob.GetComponent <ItemIndexer> ().SetContent (null, null, null);
			ob.GetComponent <ItemIndexer> ().SetMark (i == currentIndex);
			// Image names are 1-based, so row 0 loads image 1.
			ob.GetComponent <ItemIndexer> ().SetImage (pathToImageResource + (i + 1));
			base.SetContent (ob, i, onItemClick);
		}
		
		protected override void OnItemClick (int indx) {
			Debug.Log ("Stadium name is: " + indx);

			base.OnItemClick(indx);

			// Flat index back to pair: 9 gives { 9 / 4, 9 % 4 } = { 2, 1 }. The setting is saved
			// right away.
			AppData.GameData.Settings.StadiumIndexes = new int[] { indx / 4, indx % 4 };
			AppData.GameData.Settings.SaveSettings ();
		}
	}
}
