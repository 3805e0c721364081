/*
 * Shows a menu tile as either a loading placeholder or its body, and passes its category to the
 * registered handlers when clicked. On each enable it first runs PersonalOneTimeInitializer once
 * per instance. It then calls LoadTile while nothing has been loaded, and finally PrivateOnEnable.
 * Subclasses hook in by overriding these virtual methods. The base LoadTile shows the body
 * straight away.
 */
namespace Allemex.Minifootball.Menu.Tile
{
    using System;
    using UnityEngine;

    public class TileController : MonoBehaviour
    {
        public TileCategory tile;
        public GameObject Body;
        public GameObject Loading;

        protected bool loaded;

        private bool initialized;
        private Action<TileCategory> actionOnClick;

        public void RegisterForEvent(Action<TileCategory> action)
        {
            // Handlers add up on the multicast delegate, so registering the same handler twice
            // makes it run twice on each click.
            actionOnClick += action;
        }

        public virtual void LoadTile()
        {
            // TileControllerActionOnEnable checks this flag, so once a load has happened, enabling
            // the tile again does not reload it.
            loaded = true;
            HideLoading(true);
        }

        public virtual void OnClick()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            if (actionOnClick != null)
            {
                actionOnClick(tile);
            }
        }

        public virtual void ShowLoading()
        {
            Body.SetActive(false);
            Loading.SetActive(true);
        }

        public void HideLoading(bool showBody)
        {
            Loading.SetActive(false);
            Body.SetActive(showBody);
        }

        void OnEnable()
        {
            // The guard makes PersonalOneTimeInitializer run only on the first enable, even when
            // the tile is disabled and enabled again.
            if (!initialized)
            {
                initialized = true;
                PersonalOneTimeInitializer();
            }
            TileControllerActionOnEnable();
            PrivateOnEnable();
        }

        void OnDisable()
        {
            PrivateOnDisable();
        }

        protected virtual void PersonalOneTimeInitializer()
        {
        }

        protected virtual void TileControllerActionOnEnable()
        {
            if (!loaded)
            {
                LoadTile();
            }
        }

        protected virtual void PrivateOnEnable()
        {
        }

        protected virtual void PrivateOnDisable()
        {
        }
    }
}
