/*
 * A menu tile for career content. It shows its data only when the career is up to date and the
 * service's view tasks are done; otherwise it shows a loading state. While enabled it listens for
 * career loading start and end and for career data changes. Loading start shows the spinner, and
 * loading end reloads the tile, repeats a pending click or shows the Fail panel. A change received
 * while inactive sets needsToBeUpdated, so the tile reloads on its next enable. Subclasses fill in
 * LoadData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Allemex.Minifootball.Career;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Tile
{
    public class TileCareer : TileController
    {
        public GameObject Fail;

        /// <summary>
        /// When true, a click that had to start a career load is repeated once the load succeeds,
        /// provided the Career tab is still the last menu tab.
        /// </summary>
        public bool continueClick = false;

        private bool thisStartedUpdate = false;
        /// <summary>
        /// Set when a data change arrives while the tile is inactive.
        /// </summary>
        private bool needsToBeUpdated = false;

        public override void LoadTile()
        {
            if(AppData.Career.IsUptodate && AppData.CareerService.TasksForViewDone)
            {
                base.LoadTile();
                StartCoroutine(LoadData());
            }
            else
            {
                ShowLoading();
            }
        }

        protected virtual IEnumerator LoadCareer()
        {
             // The service enumerator is advanced one step per frame until it ends.
             var task = AppData.CareerService.LoadCareer(Scene.Menu, AppData.Career, AppData.Achievements);
             while (task.MoveNext()) yield return null;
        }

        protected virtual IEnumerator LoadData()
        {
            yield break;
        }

        protected override void PersonalOneTimeInitializer()
        {
            base.PersonalOneTimeInitializer();
            // The Fail panel's first child shows the tile's localized name in upper case.
            Fail.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels[tile.ToString()].ToUpper();
        }

        void Career_OnCareerDataChanged()
        {
            if (isActiveAndEnabled)
            {
                LoadTile();
            }
            else
            {
                needsToBeUpdated = true;
            }
        }

        protected override void PrivateOnEnable()
        {
            if (needsToBeUpdated)
            {
                LoadTile();
            }
        }

        public override void OnClick()
        {
            if (AppData.Career.IsUptodate)
            {
                base.OnClick();
            }
            else
            {
                thisStartedUpdate = true;
                // Marks this tile as the one that asked for the update, so CareerService_ended
                // knows whether to repeat the click.
                StartCoroutine(LoadCareer());
            }
        }

        void CareerService_started()
        {
            if (isActiveAndEnabled)
            {
                ShowLoading();
            }
        }

        void CareerService_ended()
        {
            // A load that ends without an up-to-date career shows the Fail panel, even on an
            // inactive tile.
            if (AppData.Career.IsUptodate)
            {
                if (isActiveAndEnabled)
                {
                    if(continueClick && thisStartedUpdate && Transistor.Instance.LastMenuTab == Tabs.Career)
                    {
                        // Cleared before OnClick so the click is repeated only once, and because
                        // the career is now up to date, OnClick goes on to the base click.
                        thisStartedUpdate = false;
                        OnClick();
                    }
                    else
                    {
                        LoadTile();
                    }
                }
            }
            else
            {
                ShowFail();
            }
        }

        public override void ShowLoading()
        {
            base.ShowLoading();
            Fail.SetActive(false);
        }

        void ShowFail()
        {
            this.HideLoading(false);
            Fail.SetActive(true);
        }

        protected override void TileControllerActionOnEnable()
        {
            base.TileControllerActionOnEnable();
            // Subscriptions are added here and removed in OnDisable through ActionOnDisable, so
            // subclasses that override either must keep them paired.
            ActionOnEnable();
        }

        public void OnDisable()
        {
            ActionOnDisable();   
        }

        protected virtual void ActionOnDisable()
        {
            AppData.CareerService.CareerDataLoadingStart -= CareerService_started;
            AppData.CareerService.CareerDataLoadingEnd -= CareerService_ended;
            AppData.Career.OnCareerDataChanged -= Career_OnCareerDataChanged;
        }
        protected virtual void ActionOnEnable()
        {
            AppData.CareerService.CareerDataLoadingStart += CareerService_started;
            AppData.CareerService.CareerDataLoadingEnd += CareerService_ended;

            AppData.Career.OnCareerDataChanged += Career_OnCareerDataChanged;
        }
    }
}
