/*
 * Shows a pack as a cell. SetContent writes the pack's name and price, builds a player preview
 * from its boots, kit and head, and lists the head's four stat bonuses. Selection swaps the badge
 * and price for the bottom marker, and a click plays an animation before the base click handling.
 */
using UnityEngine;
using UnityEngine.UI;
using Model = Allemex.Minifootball.Model;

public class ItemIndexerPack : ItemIndexer {
	
	
	public Transform playerModel;
	public Text statSpeed, statPower, statStamina, statJump;

	public virtual void SetContent(Model.Pack pack){

		this.labelTitle.text = pack.Name;
		this.labelDescription.text = pack.Price + "";


		// Wraps the pack's three pieces in a new inventory, one item per slot catalog, because the
		// preview builder takes an inventory.
		var inventory = new Model.Inventory {
			Boot =  new Model.Boot {
				Catalog = new System.Collections.Generic.List<Model.Item>{pack.Boots}
			},
			Kit = 	new Model.Kit {
				Catalog = new System.Collections.Generic.List<Model.Item>{pack.Kit}
			},
			Face = new Model.Face {
				Catalog = new System.Collections.Generic.List<Model.Item>{pack.Head}
			},
		};
		Allemex.Minifootball.Utils.BuildPlayerUIViewFromModel(playerModel, inventory);

		statSpeed.text = "+ " + pack.Head.Speed;
		statPower.text = "+ " + pack.Head.Shoot;
		statStamina.text = "+ " + pack.Head.Stamina;
		statJump.text = "+ " + pack.Head.Jump;

	}

	public override void SetMark(bool active){
		
		imageBadge.gameObject.SetActive(!active);
		labelDescription.gameObject.SetActive(!active);
		imageBottom.gameObject.SetActive(active);
	}
          
	public override void OnClick(){
		
		playerModel.GetComponent<Animator> ().Play ("ItemIndexerPackOnClick");
		
		base.OnClick ();
	}
	
}
