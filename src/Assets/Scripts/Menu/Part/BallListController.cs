/*
 * Lists ball sprites loaded from a resource folder, keeping those whose names contain inerName and
 * sorting them by name. Each cell shows only its sprite, with the saved ball index marked, and a
 * click stores the clicked index in the settings and saves them.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace Allemex.Minifootball.Menu.Part{
	public class BallListController : ListViewController {

        public string inerName;
        Sprite[] balls;

		protected override IEnumerator Initialize () {
            print("hue");
            balls = Resources.LoadAll<Sprite>(pathToImageResource);
            balls = balls.Where(b => b.name.Contains(inerName)).OrderBy(n => n.name).ToArray();
            // items gets one empty Item per sprite so that the base Initialize builds one cell per
            // ball; each cell's picture comes from balls[i].
            items = new object[balls.Length];
            
            for (int i = 0; i < balls.Length; i++)
                items[i] = new Model.Item();
            print(items.Length);
            yield return StartCoroutine (base.Initialize ());
		}

		protected override void SetContent(GameObject ob, int i, System.Action<int> onItemClick){
			currentIndex = AppData.GameData.Settings.BallIndex;
            ob.GetComponent<ItemIndexer>().SetContent(null, null, null);
            ob.GetComponent<ItemIndexer>().SetImage(balls[i]);
            ob.GetComponent<ItemIndexer>().SetMark(i == currentIndex);
			base.SetContent (ob, i, onItemClick);
		}

		protected override void OnItemClick(int indx){
            Debug.Log("Ball name is: " + indx);
            base.OnItemClick(indx);
			AppData.GameData.Settings.BallIndex = indx;
			AppData.GameData.Settings.SaveSettings();
		}
	}
}
