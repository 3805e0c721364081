/*
 * Boost cell. SetContent fills the base fields, hides the price marker when no price is given, and
 * hides the stat label. For the four stat titles it also attaches a matching idle particle prefab
 * to the badge. SetData writes the owned count and the stat bonus, skipping negative values.
 * Marking is disabled, and a click plays a badge animation before the base click handling.
 */
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Model;
namespace Allemex.Minifootball.Menu.Part
{
	public class ItemIndexerBoost : ItemIndexer {
		public Text labelQuantity;
		public Text labelStat;
		
		/// <summary>
		/// Empty, so list selection never toggles this cell's bottom image.
		/// </summary>
		public override void SetMark(bool active){
			
		}
		
		
		
		public override void SetContent(string labelTitle, string labelDescription, string imageBadge){
			
			base.SetContent(labelTitle, labelDescription, imageBadge);

			// Only null hides the bottom image; an empty string keeps it shown, though the base
			// hides the description label.
			if (labelDescription == null) {
				imageBottom.gameObject.SetActive (false);
			}
			labelStat.gameObject.SetActive (false);

            // Compares the title exactly as passed in. Each call instantiates another particle
            // under the badge.
            if (labelTitle == "Stamina")
            {
                GameObject idleParticle = Resources.Load("Prefabs/StaminaIdleParticle") as GameObject;
                GameObject particle = Instantiate(idleParticle, this.imageBadge.transform.position, Quaternion.identity) as GameObject;
                particle.transform.SetParent(this.imageBadge.transform);
                // Scale is reset after parenting because SetParent keeps world scale by default,
                // which would carry the badge's scaling into the particle.
                particle.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if (labelTitle == "Speed")
            {
                GameObject idleParticle = Resources.Load("Prefabs/SpeedIdleParticle") as GameObject;
                GameObject particle = Instantiate(idleParticle, this.imageBadge.transform.position, Quaternion.identity) as GameObject;
                particle.transform.SetParent(this.imageBadge.transform);
                particle.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if(labelTitle == "Jump")
            {
                GameObject idleParticle = Resources.Load("Prefabs/JumpIdleParticle") as GameObject;
                GameObject particle = Instantiate(idleParticle, this.imageBadge.transform.position, Quaternion.identity) as GameObject;
                particle.transform.SetParent(this.imageBadge.transform);
                particle.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if(labelTitle == "Shoot")
            {
                GameObject idleParticle = Resources.Load("Prefabs/ShootIdleParticle") as GameObject;
                GameObject particle = Instantiate(idleParticle, this.imageBadge.transform.position, Quaternion.identity) as GameObject;
                particle.transform.SetParent(this.imageBadge.transform);
                particle.transform.localScale = new Vector3(1f, 1f, 1f);
            }
		}
		public void SetData(int quantity, int stat){
		
			if (quantity >= 0) {
			
				labelQuantity.text = AppData.Strings.Labels ["Count"] + " " + quantity;
			
			}
			if (stat >= 0) {
			
				labelStat.text = "+" + stat;
			
			}
		
		}

		public override void OnClick(){
			imageBadge.GetComponent<Animator> ().Play("ItemIndexerBoostOnClick");

			base.OnClick ();
		}

	}
}
