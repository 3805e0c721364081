/*
 * Keeps one persistent MonoBehaviour that owns a HintModelController, passes hint availability
 * checks and display requests on to it, and shows hint text through HintDialogController. In
 * return it subscribes static handlers to the model's follow-up events. Each handler navigates the
 * menu, usually by switching a tab on the main menu panel found through the main camera's
 * MenuController. The order of setup matters: Awake creates and wires the model, OnEnable
 * subscribes the handlers, and Start calls StartUp.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Allemex.Minifootball;
using Allemex.Minifootball.Controller.Common;
using UnityEngine;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Panel;

//This class handles the display of hints and the execution of follow
//behaviours after a hint is furthered by user interaction

namespace Allemex.Minifootball
{
    /// <summary>
    /// Acts as the model's IHintDialogController, so the model calls DisplayHintDialog when it has
    /// text to show.
    /// </summary>
    public class HintController : MonoBehaviour, IHintDialogController
    {
        /// <summary>
        /// Set by the first instance to run Awake. Any later copy destroys its own GameObject.
        /// </summary>
        public static HintController Instance;

        HintModelController _controller;

        void Awake()
        {
            // ReferenceEquals compares the raw reference and bypasses Unity's overloaded null
            // check.
            if (object.ReferenceEquals(Instance, null))
            {
                DontDestroyOnLoad(gameObject);

                Instance = this;

                _controller = new HintModelController();

                // Both collaborators are wired before Start runs, so StartUp sees them.
                _controller.SetHintDialogController(this);

                _controller.SetPreferencesManager(PreferencesManager.Instance);
            }
            else if (!object.ReferenceEquals(Instance, this))
            {
                // A duplicate never creates a model, so the null guards make its Start, OnEnable
                // and OnDisable do nothing.
                Destroy(gameObject);
            }

        }

        void Start()
        {
            if (_controller != null)
            {
                _controller.StartUp();
            }
        }

        /// <summary>
        /// Runs after Awake on the same object, so the model exists by then. The handlers are
        /// static, so no instance is captured.
        /// </summary>
        void OnEnable()
        {
            if (_controller != null)
            {
                _controller.ActionFollowSettingsHint += ActionFollowSettingsHint;
                _controller.ActionFollowBoostsHint += ActionFollowBoostsHint;
                _controller.ActionFollowCareerHint += ActionFollowCareerHint;
                _controller.ActionFollowOnlineHint += ActionFollowOnlineHint;
                _controller.ActionFollowProfileHint += ActionFollowProfileHint;
                _controller.ActionFollowQuickPlayHint += ActionFollowQuickPlayHint;
                _controller.ActionFollowShopHint += ActionFollowShopHint;
            }
        }

        /// <summary>
        /// Removes the same static methods, which keeps subscriptions balanced across disable and
        /// enable cycles so a handler is never attached twice.
        /// </summary>
        [SuppressMessage("ReSharper", "DelegateSubtraction")]
        void OnDisable()
        {
            if (_controller != null)
            {
                _controller.ActionFollowSettingsHint -= ActionFollowSettingsHint;
                _controller.ActionFollowBoostsHint -= ActionFollowBoostsHint;
                _controller.ActionFollowCareerHint -= ActionFollowCareerHint;
                _controller.ActionFollowOnlineHint -= ActionFollowOnlineHint;
                _controller.ActionFollowProfileHint -= ActionFollowProfileHint;
                _controller.ActionFollowQuickPlayHint -= ActionFollowQuickPlayHint;
                _controller.ActionFollowShopHint -= ActionFollowShopHint;
            }
        }

        /// <summary>
        /// Returns false when no model exists, as on a destroyed duplicate.
        /// </summary>
        public bool HintIsAvailable()
        {
            return _controller != null && _controller.HintIsAvailable();
        }

        public bool HintIntervalApproved()
        {
            return _controller != null && _controller.HintIntervalApproved();
        }

        public void ShowHint()
        {
            if (_controller != null)
            {
                _controller.ShowHint();
            }
        }

        public void DisplayHintDialog(string content, Action action)
        {
            // The content and action come from the model. The other two arguments are fixed
            // values.
            HintDialogController.Instance.ShowDialog(content, "HintGreetings", action, null);
        }

        //Triggers hint behaviours
        private static void ActionFollowQuickPlayHint()
        {
            // Looks up the MenuController on the main camera each time it is called, and casts the
            // Main entry of its panels to PanelMainMenu before switching tab.
            var menu = Camera.main.GetComponent<MenuController>();
            var main = (PanelMainMenu) menu.panels[(int)MenuController.MainMenuPanels.Main];

            main.ButtonTab((int)Tabs.Play);
        }

        private static void ActionFollowCareerHint()
        {
            var menu = Camera.main.GetComponent<MenuController>();
            var main = (PanelMainMenu)menu.panels[(int)MenuController.MainMenuPanels.Main];

            main.ButtonTab((int)Tabs.Career);
        }

        private static void ActionFollowOnlineHint()
        {
            var menu = Camera.main.GetComponent<MenuController>();
            var main = (PanelMainMenu)menu.panels[(int)MenuController.MainMenuPanels.Main];

            main.ButtonTab((int)Tabs.Online);
        }

        private static void ActionFollowProfileHint()
        {
            // Finds the object named ProfileBar and calls its click handler.
            GameObject.Find("ProfileBar").GetComponent<ProfileBarController>().OnClick();
        }

        private static void ActionFollowShopHint()
        {
            var menu = Camera.main.GetComponent<MenuController>();
            var main = (PanelMainMenu)menu.panels[(int)MenuController.MainMenuPanels.Main];

            main.ButtonTab((int)Tabs.Store);
        }

        private static void ActionFollowBoostsHint()
        {
            var menu = Camera.main.GetComponent<MenuController>();

            // Boosts opens through the menu's tile click with the ShopBoosts category, not through
            // a main menu tab.
            menu.ActionOnTileClick( TileCategory.ShopBoosts);
        }

        private static void ActionFollowSettingsHint()
        {
            var menu = Camera.main.GetComponent<MenuController>();
            var main = (PanelMainMenu)menu.panels[(int)MenuController.MainMenuPanels.Main];

            main.ButtonTab((int)Tabs.Settings);
        }

        // HINT CONTROLLER END
    }
}
