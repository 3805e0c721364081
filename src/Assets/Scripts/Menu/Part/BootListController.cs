/*
 * Boot list that adds no behaviour to ShopListViewController.
 */
using UnityEngine;

namespace Allemex.Minifootball.Menu.Part
{
	public class BootListController : ShopListViewController {
		
	}
}
