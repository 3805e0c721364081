/*
 * Fills a vertical scroll list with challenge match rows. Initilize walks the matches in four
 * passes: unfinished away matches first with an accept action, then unfinished home matches, then
 * finished away and finished home ones. Each match gets one prefab row through InstantiateRow. The
 * shared counter caps the list at totalRows and sets the content height and scroll bar. OnEnable
 * and OnDisable clear all rows and reset the counter, so Initilize is meant to run after the panel
 * is enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.Menu.Part
{    
    public class PartChallange : MonoBehaviour {
        public GameObject simpleRow;
        public Transform content;
        public ScrollRect scrollRect;
        public GameObject scrollBar;
        public GameObject announcement;
        /// <summary>
        /// Rows added since the last clear, used for the content height and the cap check. Only
        /// OnEnable and OnDisable reset it.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Row cap; reaching it stops all remaining passes.
        /// </summary>
        private int totalRows = 100;

        void OnEnable() {
            // Children are destroyed from last to first. Destroy takes effect at the end of the
            // frame, so the old rows are still present during this frame.
            for (int i = content.childCount; i > 0; i--)
                Destroy(content.GetChild(i - 1).gameObject);
            counter = 0;
        }
  
        void OnDisable() {
            for (int i = content.childCount; i > 0; i--)
                Destroy(content.GetChild(i - 1).gameObject);
            counter = 0;
        }

        /// <summary>
        /// Rows are appended to whatever content already holds, and counter continues from its
        /// current value.
        /// </summary>
        public virtual IEnumerator Initilize(List<ChallangeMatch> homeMatches, List<ChallangeMatch> awayMatches, 
            Action<ChallangeMatch> AcceptChallangeAndPlay, bool isHome = true) {
            float startTime = Time.time;
            //Сначала организуем входящие запросы на вызов
            startTime = Time.time;
            Debug.Log(awayMatches.Count);
            Debug.Log(homeMatches.Count);
            //Сначала организуем входящие запросы на вызов
            for (int i = 0; i < awayMatches.Count; i++) {
                // First pass: unfinished away matches are incoming challenges. They are the only
                // rows given the accept callback, with isHome false.
                if (awayMatches[i].IsFinished)
                    continue;
                ChallangeMatch HomeMatchAccept = new ChallangeMatch();
                InstantiateRow(counter, awayMatches[i], AcceptChallangeAndPlay, false);
                counter++;
                // At the cap the layout is finished here and the coroutine stops, skipping every
                // later pass. For example, 100 rows give a height of 100 * 135 + 10 = 13510.
                if (counter >= totalRows) {
                    if (counter == 0) {
                        scrollRect.enabled = false;
                        announcement.SetActive(true);
                    }
                    else {
                        scrollRect.enabled = true;
                        announcement.SetActive(false);
                    }
                    content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, counter * 135 + 10);
                    scrollBar.SetActive(counter > 5);
                    yield break;
                }
                // Yields a frame once a pass has run past ROUTINE_TASK_TIME_LIMIT, then restarts
                // the timer.
                if (Time.time - startTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
                    startTime = Time.time;
                    yield return null;
                }
            }
            //Потом исходящие вызовы
            startTime = Time.time;
            // Second pass: unfinished home matches are outgoing challenges, shown without an
            // accept action.
            for (int i = 0; i < homeMatches.Count; i++) {
                if (homeMatches[i].IsFinished)
                    continue;
                InstantiateRow(counter, homeMatches[i], null, true);
                counter++;
                if (counter >= totalRows) {
                    if (counter == 0) {
                        scrollRect.enabled = false;
                        announcement.SetActive(true);
                    }
                    else {
                        scrollRect.enabled = true;
                        announcement.SetActive(false);
                    }
                    content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, counter * 135 + 10);
                    scrollBar.SetActive(counter > 5);
                    yield break;
                }
                if (Time.time - startTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
                    startTime = Time.time;
                    yield return null;
                }
            }

            //отыгранные входящие
            startTime = Time.time;
            // Third pass: finished away matches, shown with no action.
            for (int i = 0; i < awayMatches.Count; i++) {
                if (!awayMatches[i].IsFinished)
                    continue;
                InstantiateRow(counter, awayMatches[i], null, false);
                counter++;
                if (counter >= totalRows) {
                    if (counter == 0) {
                        scrollRect.enabled = false;
                        announcement.SetActive(true);
                    }
                    else {
                        scrollRect.enabled = true;
                        announcement.SetActive(false);
                    }
                    content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, counter * 135 + 10);
                    scrollBar.SetActive(counter > 5);
                    yield break;
                }
                if (Time.time - startTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
                    startTime = Time.time;
                    yield return null;
                }
            }

            //Отыгранные исходящие
            startTime = Time.time;
            // Fourth pass: finished home matches, also with no action.
            for (int i = 0; i < homeMatches.Count; i++) {
                if (!homeMatches[i].IsFinished)
                    continue;
                InstantiateRow(counter, homeMatches[i], null, true);
                counter++;
                if (counter >= totalRows) {
                    if (counter == 0) {
                        scrollRect.enabled = false;
                        announcement.SetActive(true);
                    }
                    else {
                        scrollRect.enabled = true;
                        announcement.SetActive(false);
                    }
                    content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, counter * 135 + 10);
                    scrollBar.SetActive(counter > 5);
                    yield break;
                }
                if (Time.time - startTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
                    startTime = Time.time;
                    yield return null;
                }
            }

            // With no rows, the scroll view is disabled and the announcement is shown instead.
            if (counter == 0) {
                scrollRect.enabled = false;
                announcement.SetActive(true);
            }
            else {
                scrollRect.enabled = true;
                announcement.SetActive(false);
            }
            // Each row takes 135 units, plus a 10-unit margin overall; for example, 3 rows give
            // 415. The scroll bar appears only above 5 rows.
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, counter * 135 + 10);
            scrollBar.SetActive(counter > 5);
        }

        private void InstantiateRow(int i, ChallangeMatch match, Action<ChallangeMatch> AcceptChallangeAndPlay, bool isHome) {
            GameObject row = GameObject.Instantiate(simpleRow);
            // SetParent with false keeps the prefab's local layout values instead of preserving
            // its world position.
            row.transform.SetParent(content, false);
            row.GetComponent<PartChallangeRow>().Initialize(match, AcceptChallangeAndPlay, isHome);
            // The row is activated explicitly, so the prefab may be stored inactive.
            row.SetActive(true);                              
        }
    }
}
