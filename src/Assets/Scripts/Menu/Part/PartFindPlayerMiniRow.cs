/*
 * A list row that shows one player's name and reports a click on it. Initialize must run first;
 * until then a click has no callback and does nothing.
 */
using UnityEngine;

using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System;
using Allemex.Minifootball.Career;


namespace Allemex.Minifootball.Menu.Part {
	using Model = Allemex.Minifootball.Model;
	
	public class PartFindPlayerMiniRow : MonoBehaviour {

		protected Player careerPlayer;
		protected Action <Player> onClick;
		
		/// <summary>
		/// Plays the click sound and passes the stored player to the callback, but only when a
		/// callback was set.
		/// </summary>
		public void OnClick () {
			if (onClick != null) {
				SoundController.PlayButtonClick (ButtonType.Enter);
				onClick.Invoke (careerPlayer);
			}
		}

		public virtual void Initialize (Player careerPlayer, int rowIndex, Action <Player> onClick){
			this.careerPlayer = careerPlayer;
			this.onClick = onClick;
			
			// Player name
			transform.GetChild (1).transform.GetChild (0).GetComponent <Text> ().text = careerPlayer.Name;
		}
	}

}
