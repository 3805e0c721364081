/*
 * Builds a horizontally scrolling strip of fixture rows as a coroutine, spreading the work over
 * frames. Update waits until the build is done, then may scroll the strip once and disables
 * itself.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Allemex.Minifootball.Menu.Part {
	
	public class PartFixturesMini : MonoBehaviour {
		public GameObject simpleRow;
		public GameObject content;
		protected Action <Match> showNextMatch;
		protected Action <Match> showMatchResult;
		public Scrollbar scrollBar;
		protected bool isHome = true;

		/// <summary>
		/// Holds a default until Initilize replaces it with the real match count.
		/// </summary>
		int totalNumb = 19;
		int playedNumb;
		public bool needsCorrection;

		bool done;

		/// <summary>
		/// The next match is the first unplayed one in array order, and it gets the PLAY row only
		/// when isHome is true. Content width is 130 per row plus 10; for example, 19 matches give
		/// 2480.
		/// </summary>
		public virtual IEnumerator Initilize (Match[] matches,  Action <Match> showNextMatch, Action <Match> showMatchResult, bool isCareer, bool isHome = true){
			this.isHome = isHome;
			this.showNextMatch = showNextMatch;
			this.showMatchResult = showMatchResult;

			Match nextMatch = matches.Where (p => !p.IsPlayed).FirstOrDefault ();

			float startTime = Time.time;
			int contentWidth = matches.Length * 130 + 10;
			content.GetComponent <RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, contentWidth);
			for (int i = 0; i < matches.Length; i++) {
				GameObject ob = Instantiate (simpleRow);
				ob.transform.SetParent (content.transform, false);
				if (isHome && nextMatch != null && nextMatch.Equals (matches [i])) {
					ob.GetComponent <PartFixturesMiniRow> ().Initialize (matches [i], showNextMatch, showMatchResult, isCareer, true);
				} else {
					ob.GetComponent <PartFixturesMiniRow> ().Initialize (matches [i], showNextMatch, showMatchResult, isCareer);
				}

				// Yields a frame once the elapsed time passes AppData.ROUTINE_TASK_TIME_LIMIT, so
				// a long list does not stall a single frame.
				if (Time.time - startTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
					startTime = Time.time;
					yield return null;
				}
			}
			playedNumb = matches.Where (p => p.IsPlayed).Count ();
			totalNumb = matches.Length;
			// Setting done last ensures Update sees final counts, not partial ones.
			done = true;
		}

		/// <summary>
		/// Scrolls to the played/unplayed boundary. With 5 of 19 played the value is 1 - 5/19 ≈
		/// 0.74. The component then disables itself, so this runs once.
		/// </summary>
		void Update () {
			if (done) {
				if (needsCorrection) {
					scrollBar.value = 1 - (playedNumb / (float)totalNumb);
				}
				enabled = false;
			}
		}
	}

}
