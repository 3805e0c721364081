/*
 * Base controller for a menu scene made of switchable panels. On enable it shows a loading label,
 * runs the overridable Initialize, subscribes to each panel's back action and opens the first
 * panel. panelQueue is a history stack that ActivatePanel pushes onto when moving forward and pops
 * from on back, and backing out of panels[0] leads to previousScene. Scenes without panels instead
 * listen for the Escape key in Update. Profile-bar taps wait for or trigger a career load through
 * AppData.CareerService before calling the ActionOnProfileBar hook, and show a force-update or
 * retry dialog when the load does not finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Allemex.Minifootball.Menu.Panel;
using Newtonsoft.Json;
using UnityEngine;

namespace Allemex.Minifootball.Menu
{
    public class MainScene : MonoBehaviour
    {
        public Scene scene;

        public Scene previousScene;

        public string labelForLoadingEnter = "Loading";

        public PartialScene[] panels;

        protected int currentPanel = -1;

        /// <summary>
        /// Panel opened on enable; the default -1 maps to panel 0 in ActivatePanel.
        /// </summary>
        protected int panelToActivate = -1;

        /// <summary>
        /// Stack of previously current panel indices; the first push is -1 from the initial
        /// activation.
        /// </summary>
        protected List<int> panelQueue = new List<int>();

        protected bool listenToPrivateBack;

        public virtual void OnEnable()
        {
            MainSceneOnEnable();
            StartCoroutine(RoutineActivate());
        }

        public virtual void OnDisable()
        {
            MainSceneOnDisable();
        }

        protected virtual IEnumerator RoutineActivate()
        {
            LoadingController.ShowLoading(labelForLoadingEnter);
            yield return StartCoroutine(Initialize());
            yield return StartCoroutine(RegisterForPartialScenes());
            // With no panels there is nothing to activate, so the loading label is hidden here and
            // ActivationEnd is skipped.
            if (panels.Length == 0)
            {
                LoadingController.HideLoading();
                yield break;
            }
            yield return StartCoroutine(ActivatePanel(panelToActivate));
            yield return StartCoroutine(ActivationEnd());
        }

        protected IEnumerator RegisterForPartialScenes()
        {
            // Only panel-less scenes poll Escape themselves; otherwise panels report back through
            // PartialActionBack.
            listenToPrivateBack = panels.Length == 0;
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].RegisterForActionBack(PartialActionBack);
            }
            yield break;
        }

        protected virtual IEnumerator Initialize()
        {
            yield break;
        }

        protected virtual IEnumerator ActivationEnd()
        {
            yield break;
        }

        protected virtual void PartialActionBack(PartialScene backCaller)
        {
            Debug.Log("BACK " + base.name);
            StartCoroutine(WaitForPartialBackAndMakeMove(backCaller));
        }

        protected virtual IEnumerator WaitForPartialBackAndMakeMove(PartialScene backCaller)
        {
            // Waits until the panel that raised back has finished disabling itself, because the
            // pop path of ActivatePanel does not deactivate the current panel.
            while (backCaller.isActiveAndEnabled)
            {
                yield return null;
            }
            // Back from the first panel leaves the scene; back from any other panel returns to the
            // previous entry in panelQueue.
            if (panels[0].Equals(backCaller))
            {
                Debug.Log("Back From Last Panel: " + base.name);
                yield return StartCoroutine(ActionFromLastPanel());
            }
            else
            {
                yield return StartCoroutine(ActivatePanel(-2));
            }
        }

        protected virtual IEnumerator ActionFromLastPanel()
        {
            if (previousScene != Scene.None)
            {
                AsyncOperation task = Application.LoadLevelAsync(previousScene.ToString());
                while (!task.isDone)
                {
                    yield return null;
                }
            }
        }

        protected virtual IEnumerator ActivatePanel(int index = -2)
        {
            // A request for the panel already shown is ignored.
            if (currentPanel == index && currentPanel != -1)
            {
                yield break;
            }
            // -2 means go back. For example, after ActivatePanel(-1) then ActivatePanel(2), the
            // queue is [-1, 0] and currentPanel is 2; a back then pops 0 and shows panel 0,
            // leaving [-1].
            if (index == -2)
            {
                index = panelQueue[panelQueue.Count - 1];
                panelQueue.RemoveAt(panelQueue.Count - 1);
            }
            else
            {
                if (currentPanel != -1)
                {
                    // Moving forward deactivates the current panel with its registered back
                    // handling skipped, then records it in the history.
                    yield return StartCoroutine(panels[currentPanel].Deactivate(skipRegistredBack: true));
                }
                panelQueue.Add(currentPanel);
            }
            // A popped or requested -1 resolves to panel 0.
            currentPanel = ((index != -1) ? index : 0);
            yield return StartCoroutine(panels[currentPanel].Activate());
        }

        public void ButtonActivatePanel(int index)
        {
            StartPanel(index);
        }

        protected virtual void StartPanel(int index)
        {
            StartCoroutine(RoutineActivatePanel(index));
        }

        protected virtual IEnumerator RoutineActivatePanel(int index)
        {
            yield return StartCoroutine(ActivatePanel(index));
        }

        protected virtual void MainSceneOnEnable()
        {
        }

        protected virtual void MainSceneOnDisable()
        {
        }

        public virtual void TapOnProfileBar()
        {
            // Three cases: a career task still running is waited on, an up-to-date career finishes
            // at once, and otherwise a fresh load is started.
            if (AppData.CareerService.IsWorking)
            {
                StartCoroutine(WaitForEndAndLoad());
            }
            else if (AppData.Career.IsUptodate)
            {
                ProfileBarTapEnd();
            }
            else
            {
                StartCoroutine(UpdateData());
            }
        }

        private IEnumerator WaitForEndAndLoad()
        {
            LoadingController.ShowLoading("LoadingLabelProfile");
            yield return null;
            // Polls each frame until the service goes idle or its local-save task completes; only
            // the latter counts as success.
            while (AppData.CareerService.IsWorking && !AppData.CareerService.TaskSaveLocalChangesDone)
            {
                yield return null;
            }
            LoadingController.HideLoading();
            if (AppData.CareerService.TaskSaveLocalChangesDone)
            {
                ProfileBarTapEnd();
            }
            else if (AppData.GameData.ForceUpdate)
            {
                ShowUpdateView();
            }
            else
            {
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, UpdateRetry, "Cancel", "Retry", true);
            }
        }

        protected virtual void ProfileBarTapEnd()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionOnProfileBar();
            // Stores 2 under the key formed from hintPrefix and the Profile hint's integer value.
            PlayerPrefs.SetInt(HintData.hintPrefix + (int)Hint.Profile, 2);
            PlayerPrefs.Save();
        }

        private IEnumerator UpdateData()
        {
            LoadingController.ShowLoading("LoadingLabelProfile");
            yield return null;
            // LoadCareer is started without being awaited, and the loop below polls service flags
            // instead, so the view can continue once TasksForViewDone is set even if the service
            // keeps working.
            StartCoroutine(AppData.CareerService.LoadCareer(scene, AppData.Career, AppData.Achievements));
            while (AppData.CareerService.IsWorking && !AppData.CareerService.TasksForViewDone)
            {
                yield return null;
            }
            LoadingController.HideLoading();
            // If the service stopped before the view tasks finished, the tap does not complete.
            if (!AppData.CareerService.TasksForViewDone)
            {
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                }
                else
                {
                    DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, UpdateRetry, "Cancel", "Retry", true);
                }
                yield break;
            }
            ProfileBarTapEnd();
        }

        protected void ShowUpdateView()
        {
            DialogController.Instance.ShowDialog("UpdateContent", "UpdateTitle", UpdateGame, null, "Update", "Cancel", true);
        }

        protected void UpdateGame()
        {
            Application.OpenURL(AppData.ANDROID_STORE_LINK);
        }

        private void UpdateRetry()
        {
            StartCoroutine(UpdateData());
        }

        protected virtual void ActionOnProfileBar()
        {
        }

        protected virtual void Update()
        {
            if (listenToPrivateBack)
            {
                CommonUpdate();
            }
        }

        protected virtual void CommonUpdate()
        {
            // Escape runs the same exit as backing out of the first panel.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                StartCoroutine(ActionFromLastPanel());
            }
        }
    }
}
