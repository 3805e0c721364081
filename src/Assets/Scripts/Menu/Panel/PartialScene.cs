/*
 * Base for a menu panel that can host child tab panels. Enabling it starts RoutineActivate, which
 * shows loading, runs Initialize, wires back actions and runs ActivationEnd, then opens the start
 * tab or hides loading. Going back runs Deactivate, which notifies the registered parent, closes
 * any active tabs, runs PrivateActionBack and disables the object, and disabling resets
 * currentTab. A parent hears of a child's back through PartialActionBack, waits until the child is
 * disabled, then deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace Allemex.Minifootball.Menu.Panel
{
	public class PartialScene : MonoBehaviour {
		
		public View view;
		
		public string labelForLoadingEnter = "Loading";
		public string labelForLoadingExit = "Loading";
		
		public Button[] tabHeaders;
		public PartialScene[] tabs;
		
		/// <summary>
		/// Set by the parent through RegisterForActionBack; called at the start of Deactivate
		/// unless the parent itself is closing this tab.
		/// </summary>
		protected Action<PartialScene> registredActionBack;
		
		protected bool isLoading = true;
		
		protected int tabToActivate;
		/// <summary>
		/// -1 means no tab is open; OnDisable restores it so the next activation does not try to
		/// close a tab from the previous session.
		/// </summary>
		protected int currentTab = -1;
		
		/// <summary>
		/// Set only for panels without tabs, so Escape is handled by the innermost panel and not
		/// also by its parent.
		/// </summary>
		protected bool listenToPrivateBack = false;

        public int CurrentTab{ get{ return currentTab;}}
		
		public virtual void OnEnable () {
			Analytics.LogScene(view.ToString());
            this.StartCoroutine(RoutineActivate());
		}
		public virtual void OnDisable(){
			
			currentTab = -1;
		}
		
		protected virtual IEnumerator RoutineActivate () {
			LoadingController.ShowLoading(labelForLoadingEnter);
			// One frame lets the loading overlay show before the initialization work starts.
			yield return null;
			
			isLoading = true;
			yield return StartCoroutine(Initialize());
			yield return StartCoroutine(RegisterForPartialScenes());
			yield return StartCoroutine(ActivationEnd());
			if (tabs.Length > 0) {
				yield return StartCoroutine (ActivateTab (tabToActivate));
			} else {
				LoadingController.HideLoading ();
				yield return null;
			}
			
			isLoading = false;
		}
		
		protected IEnumerator RegisterForPartialScenes(){
		
			if (tabs.Length > 0) {
				for (int i = 0; i < tabs.Length; i ++) {
				
					tabs[i].RegisterForActionBack(PartialActionBack);
				
				}
			}else{
			
				listenToPrivateBack = true;
			}
			
			

			yield break;
		}
		
		protected virtual IEnumerator Initialize(){
			yield break;
		}
		protected virtual IEnumerator ActivationEnd(){
			yield break;
		}
		
		public void TabClick(int tab){
		
			ActionTabClick (tab);
		
		}
		
		protected virtual void ActionTabClick(int tab){
			
				StartCoroutine(ActivateTab (tab));
		}
		protected virtual void PartialActionBack(PartialScene backCaller){
		
			Debug.Log ("BACK " + this.name);
			
			StartCoroutine(WaitForPartialBackAndMakeMove (backCaller));
		
		}
		protected virtual IEnumerator WaitForPartialBackAndMakeMove(PartialScene backCaller){
			
			// Waits for the child's Deactivate to end with SetActive(false) before closing this
			// panel too.
			while (backCaller.isActiveAndEnabled) {
			
				yield return null;
			}
			yield return StartCoroutine(Deactivate());
			
		}
		protected virtual IEnumerator ActivateTab(int index){
		
			for (int i = 0; i < tabHeaders.Length; i ++) {
				tabHeaders [i].transform.GetChild (0).GetComponent<Text> ().color = Color.white;
			}
			// Tabs are closed with skipRegistredBack true so that switching tabs does not start
			// this panel's own back chain.
			if (currentTab != -1 && tabs[currentTab].isActiveAndEnabled) {
				yield return StartCoroutine (tabs [currentTab].Deactivate (true));
			}
			// Maps -1 to the first tab. The header check below tolerates fewer headers than tabs,
			// but tabs[index] must exist.
			index = index == -1 ? 0 : index;
			if (tabHeaders.Length > index) {
				tabHeaders [index].transform.GetChild (0).GetComponent<Text> ().color = AppData.ColorYellow;
			}
			
			currentTab = index;
	
			
			yield return StartCoroutine(tabs[index].Activate());
			
		}

		public virtual IEnumerator Deactivate(bool skipRegistredBack = false){


			isLoading = true;
			LoadingController.ShowLoading(labelForLoadingExit);
			
			yield return null;
			
			if (!skipRegistredBack) {
				RegistredActionBack ();
			}
			
			for (int i = 0; i < tabs.Length; i ++) {
			
				if (tabs[i].isActiveAndEnabled){
					yield return StartCoroutine (tabs [i].Deactivate (true));
				}
			
			}
			
			yield return StartCoroutine(PrivateActionBack());
			
			isLoading = false;
		
			gameObject.SetActive(false);
			

		}
		protected virtual IEnumerator PrivateActionBack(){
			yield break;
		}
		
		public virtual void RegisterForActionBack(Action<PartialScene> partialActionBack){
			
			registredActionBack = partialActionBack;
		}
		
		protected virtual void RegistredActionBack(){
			
			if(registredActionBack != null){
				registredActionBack(this);
			}
		}
		public virtual IEnumerator Activate(){

			gameObject.SetActive(true);
			// Enabling the object starts its RoutineActivate, and this loop yields a frame at a
			// time while isLoading is true.
			while (isLoading) {
			
				yield return null;
			
			}
		
		}
		
		public void ButtonBack(){
		
			ActionBack ();
		
		}
		protected virtual void ActionBack(){

			Debug.Log ("BACK " + this.name);

            this.StartCoroutine(Deactivate());
		}
		
		protected virtual void Update(){
		
			CommonUpdate ();
		
		}
		
		protected virtual void CommonUpdate(){
		
			if (listenToPrivateBack && Input.GetKeyDown (KeyCode.Escape)) {
				// Escape is ignored while activation or deactivation is still running.
				if (isLoading)
					return;
				ActionBack ();
			}
		
		}

        public void SetStartTab(int tab)
        {
            tabToActivate = tab;
        }

	}
}
