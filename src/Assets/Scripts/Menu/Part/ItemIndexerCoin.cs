/*
 * Coin cell that ignores marking and plays a badge animation on click before the base click
 * handling.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Allemex.Minifootball.Menu.Part
{
	public class ItemIndexerCoin : ItemIndexer {

		public override void SetMark(bool active){
			
		}
		
		public override void OnClick(){

			imageBadge.GetComponent<Animator> ().Play("ItemIndexerCoinOnClick");

			base.OnClick ();
		}
	}
}
