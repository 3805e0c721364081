/*
 * League table coroutine: it sets the header, clears old rows, sizes the vertical content and
 * creates one row per player in the given order. Each row is coloured by position, flagged when
 * its player Id matches id, and filled through the PartLeagueMiniRow override on the prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Part {
	using Model = Allemex.Minifootball.Model;

	public class PartLeagueMini : MonoBehaviour {
		
		public GameObject simpleRow;
		public GameObject content;
		public Text LeagueName;

		public IEnumerator Initilize (Player[] players,  Action <Player> onClick,  List<CareerMatch> matches, string id = "none", string leagueName = "None") {

			if (LeagueName != null) {
				// Only the exact name "Master League" gets its own label; any other name is
				// appended to the generic League label.
				if (leagueName.Equals ("Master League")) {
					LeagueName.text = AppData.Strings.Labels ["MasterLeague"];
				} else {
					LeagueName.text = AppData.Strings.Labels ["League"] + " " + leagueName;
				}
			}

			// Destroing all children
			{
				// Children are destroyed from the last index down. Destroy is deferred, so the
				// child count stays unchanged during the loop.
				int CNT = content.gameObject.transform.childCount;
				while (CNT > 0) {
					Destroy (content.gameObject.transform.GetChild (CNT - 1).gameObject);
					CNT--;
				} 
			}

			// Height is 135 per row plus 10; for example, 8 players give 1090.
			int contentHeight = players.Length * 135 + 10;
			content.GetComponent <RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, contentHeight);

			for (int i = 0; i < players.Length; i++) {
				
				GameObject ob = Instantiate (simpleRow);
				ob.transform.SetParent (content.transform, false);

				// Top two rows are green shades and the last two are red. The branches are checked
				// in order, so with 3 players row 1 stays green and only row 2 is red.
				if (i == 0) {
					ob.GetComponent <Image> ().color = new Color32 (45, 110, 41, 255);
				} else if (i == 1){
					ob.GetComponent <Image> ().color = new Color32 (45, 90, 41, 255);
				} else if (i == players.Length - 1 || i == players.Length - 2) {
					ob.GetComponent <Image> ().color = Color.red;
				} else {
					ob.GetComponent <Image> ().color = new Color32 (255, 255, 255, 40);
				}
				// A player with a null Id is never marked.
				bool mark = (players [i].Id == null ? false : players [i].Id.Equals (id));
				// GetComponent on the base type finds a full or group subclass too, so its
				// override is called.
				ob.GetComponent <PartLeagueMiniRow> ().Initialize (players [i], i, onClick, matches, mark);
				ob.SetActive (true);
				// Yields after every row, so each row appears in its own frame.
				yield return null;
			}
		}
	}
}
