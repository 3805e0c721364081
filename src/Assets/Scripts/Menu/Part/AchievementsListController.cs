/*
 * Lists the achievement catalog. Each cell gets the achievement's name and description and an icon
 * path made of the resource prefix plus the achievement id. Unlocked achievements are marked, and
 * clicks do nothing.
 */
using System.Collections;
using UnityEngine;

namespace Allemex.Minifootball.Menu.Part
{
	public class AchievementsListController : ListViewController {

		protected override IEnumerator Initialize () {
			items = AppData.Achievements.Catalog;
			yield return StartCoroutine (base.Initialize ());
		}

		protected override void SetContent(GameObject ob, int i, System.Action<int> onItemClick){
			var achievement = items[i] as Model.Achievement;
			ob.GetComponent<ItemIndexer>().SetContent(achievement.Name, achievement.Description, pathToImageResource + achievement.Id);
			SetMark(i, achievement.IsUnlocked);
			base.SetContent (ob, i, onItemClick);
		}

		protected override void OnItemClick(int indx){}
	}
}
