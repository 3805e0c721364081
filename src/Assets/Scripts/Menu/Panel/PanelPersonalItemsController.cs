/*
 * Lets the player browse personal item tabs, preview a selection's stat bonus and equip items,
 * then saves or reverts on exit. Initialize takes a deep-copy backup of the inventory and records
 * the equipped boot, kit and face indexes. Each selection updates indexAfter and the bonus
 * preview. While the panel is enabled, career data change events redraw the player model and
 * stats. On exit Deactivate compares the indexes: a difference saves through the career service
 * and no difference restores the backup. A failed save keeps the panel open behind a retry or
 * cancel dialog.
 */
namespace Allemex.Minifootball.Menu.Panel
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using Allemex.Minifootball.Model;
	using Allemex.Minifootball.Career;
	using Allemex.Minifootball.Menu.Part;
	
	public class PanelPersonalItemsController : PartialScene
	{
		public Transform player;
		public Transform stats;
		
		/// <summary>
		/// Deep copy taken in Initialize, so later edits to the live inventory do not reach it.
		/// </summary>
		private Inventory inventoryBackup;
		private Stats additionalStats;

		/// <summary>
		/// Indexed by PersonalTabs; the Packs slot is never filled from the inventory and
		/// DataChanged ignores it.
		/// </summary>
		private int[] indexBefore = new int[4];
		private int[] indexAfter = new int[4];
		
		protected override IEnumerator Initialize()
		{
			MakeBackup();
			// The panel always opens on tab 0; the player view and stats are hidden only if tab 0
			// is Packs.
			tabToActivate = 0;
			if(tabToActivate == (int)PersonalTabs.Packs)
			{
				player.parent.gameObject.SetActive(false);
				stats.gameObject.SetActive(false);
			}else{
				player.parent.gameObject.SetActive(true);
				stats.gameObject.SetActive(true);
			}
			Inventory_OnPlayerInventoryChanged();
			
			indexBefore[(int)PersonalTabs.Boots] = AppData.Career.Player.Inventory.Boot.EquipedItemIndex;
			indexBefore[(int)PersonalTabs.Kits] = AppData.Career.Player.Inventory.Kit.EquipedItemIndex;
			indexBefore[(int)PersonalTabs.Faces] = AppData.Career.Player.Inventory.Face.EquipedItemIndex;
			for(int i=0; i < indexBefore.Length; ++i){
				indexAfter[i] = indexBefore[i];
			}
			// Each tab is cast with as, which gives null for a tab that is not a
			// ListViewController, and the call on the next line then throws.
			for(int i = 0; i < tabs.Length; ++i)
			{
				var tab = tabs[i] as ListViewController;
				tab.SetOnClickCallBack(OnSelectionClick);
			}
			
			yield break;
		}
		
		private void OnSelectionClick(int index, object item)
		{
			// additionalStats is the bonus that Inventory_OnPlayerInventoryChanged passes to the
			// stats view, so it shows on the next redraw triggered by a career data change.
			indexAfter[currentTab] = index;
			if(CurrentTab == (int)PersonalTabs.Packs)
			{
				Pack pack = item as Pack;
				
				additionalStats = new Stats{ Jump = pack.Head.Jump,
					Shoot = pack.Head.Shoot,
					Speed = pack.Head.Speed,
					Stamina = pack.Head.Stamina
				};
			}
			else
			{
				Item itemPanel = item as Item;
				
				additionalStats = new Stats{ Jump = itemPanel.Jump,
					Shoot = itemPanel.Shoot,
					Speed = itemPanel.Speed,
					Stamina = itemPanel.Stamina
				};
			}
		}

		protected override IEnumerator ActivateTab(int index)
		{
			// Switching tabs clears the preview bonus to an empty Stats.
			additionalStats = new Stats();
			yield return StartCoroutine(base.ActivateTab(index));
		}
		
		private void MakeBackup()
		{
			inventoryBackup = Utils.DeepCopy(AppData.Career.Player.Inventory);
		}
		
		private void RestoreBackup()
		{
			if(inventoryBackup != null)
			{
				// Copying again leaves the backup untouched, so it can be restored more than once.
				AppData.Career.Player.Inventory = Utils.DeepCopy(inventoryBackup); 
				AppData.Career.CareerDataChanged();
			}
		}
		
		protected override void ActionTabClick(int tab)
		{
			if(tab == (int)PersonalTabs.Packs)
			{
				player.parent.gameObject.SetActive(false);
				stats.gameObject.SetActive(false);
			}else{
				player.parent.gameObject.SetActive(true);
				stats.gameObject.SetActive(true);
			}
			base.ActionTabClick(tab);
		}
		
		public override void OnEnable()
		{
			// Subscribed only while enabled and removed in OnDisable, so a disabled panel does not
			// redraw and handlers do not pile up across activations.
			AppData.Career.OnCareerDataChanged += Inventory_OnPlayerInventoryChanged;
			base.OnEnable();
		}
		
		public override void OnDisable()
		{
			AppData.Career.OnCareerDataChanged -= Inventory_OnPlayerInventoryChanged;
			base.OnDisable();
		}
		
		private void Inventory_OnPlayerInventoryChanged()
		{
			Utils.BuildPlayerViewFromModel(player, AppData.Career.Player.Inventory);
			Utils.BuildShopPlayerStatsFromModel(stats, AppData.Career.Player.Stats, additionalStats);
		}
		
		/// <summary>
		/// isLoading stays true after a failed save until the retry or cancel routine finishes.
		/// </summary>
		public override IEnumerator Deactivate(bool skipRegistredBack = false)
		{
			isLoading = true;
			LoadingController.ShowLoading("Loading");
			yield return null;
			bool saveDone = true;
			if(DataChanged()){
				Debug.Log("SAVE BEFORE EXIT "+name);
				IEnumerator<Result> saveAfterShop = AppData.CareerService.SaveCareerPlayerAfterShopping(
					AppData.Career.Player.Id, AppData.Career.Player.Inventory, AppData.Career.Player.Wallet, AppData.Career);
				while(saveAfterShop.MoveNext()){
					yield return null;
				}
				
				if(saveAfterShop.Current.Failed){
					saveDone = false;
					DialogController.Instance.ShowDialog("DialogContentSaveFail", "Sorry",
						() => RetrySave(),
						() => CancelChanges(),
						"Retry", "Cancel", true);
				}
				
				
			}else{
				// No equipped index changed, so any inventory change made in this panel is rolled
				// back to the backup.
				RestoreBackup();
			}
			if(saveDone)
			{
				Debug.Log("SKIP SAVE BEFORE EXIT "+name);
				if(!skipRegistredBack){
					RegistredActionBack();
				}
				// Active tabs are deactivated before PrivateActionBack, and the panel hides itself
				// last.
				for(int i = 0; i < tabs.Length; ++i)
				{
					if(tabs[i].isActiveAndEnabled)
					{
						yield return StartCoroutine(tabs[i].Deactivate(true));
					}
				}
				yield return StartCoroutine(PrivateActionBack());
				
				isLoading = false;
				gameObject.SetActive(false);
			}
		}
		
		private void RetrySave(){
			StartCoroutine(RoutineRetrySave());
		}
		
		/// <summary>
		/// Runs the same save as Deactivate; a new failure reopens the dialog, so retries can
		/// repeat until one succeeds or the user cancels. Unlike Deactivate, it has no option to
		/// skip RegistredActionBack.
		/// </summary>
		private IEnumerator RoutineRetrySave(){
			LoadingController.ShowLoading("Loading");
			yield return null;
			bool saveDone = true;
			IEnumerator<Result> saveAfterShop = AppData.CareerService.SaveCareerPlayerAfterShopping(
					AppData.Career.Player.Id, AppData.Career.Player.Inventory, AppData.Career.Player.Wallet, AppData.Career);
				while(saveAfterShop.MoveNext()){
					yield return null;
				}
				
				if(saveAfterShop.Current.Failed){
					saveDone = false;
					DialogController.Instance.ShowDialog("DialogContentSaveFail", "Sorry",
						() => RetrySave(),
						() => CancelChanges(),
						"Retry", "Cancel", true);
				}
				
				if(saveDone)
				{
					Debug.Log("Save after personal - retry "+name);
					RegistredActionBack();
					for(int i = 0; i < tabs.Length; ++i)
					{
						if(tabs[i].isActiveAndEnabled)
						{
							yield return StartCoroutine(tabs[i].Deactivate(true));
						}
					}
					yield return StartCoroutine(PrivateActionBack());
					
					isLoading = false;
					gameObject.SetActive(false);
				}	
		}
		
		private void CancelChanges()
		{
			StartCoroutine(RoutineCancelChanges());
		}
		
		/// <summary>
		/// Reverts to the backup, then closes the panel the same way as a successful save.
		/// </summary>
		private IEnumerator RoutineCancelChanges(){
			LoadingController.ShowLoading("Loading");
			yield return null;
			RestoreBackup();
			RegistredActionBack();
			for(int i = 0; i < tabs.Length; ++i)
			{
				if(tabs[i].isActiveAndEnabled)
				{
					yield return StartCoroutine(tabs[i].Deactivate(true));
				}
			}
			yield return StartCoroutine(PrivateActionBack());
			
			isLoading = false;
			gameObject.SetActive(false);
		}
		
		private bool DataChanged(){
			if( indexBefore[(int)PersonalTabs.Boots] != indexAfter[(int)PersonalTabs.Boots] ||
				indexBefore[(int)PersonalTabs.Kits] != indexAfter[(int)PersonalTabs.Kits] ||
				indexBefore[(int)PersonalTabs.Faces] != indexAfter[(int)PersonalTabs.Faces])
			{
				return true;
			}
			return false;
		}
	}
}
