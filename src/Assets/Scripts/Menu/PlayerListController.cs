using UnityEngine;






namespace Allemex.Minifootball.Menu {
	using Model = Allemex.Minifootball.Model;
	// Manages the list of players
	public class PlayerListController : ShopListViewController {
	}
	
}
