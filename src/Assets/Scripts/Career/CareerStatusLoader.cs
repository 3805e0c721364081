/*
 * Reloads the career from the service whenever this object is enabled while AppData.Career is
 * stale. On disable it marks the career stale again if the server status is locked, so the next
 * enable reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allemex.Minifootball.Career
{
    public class CareerStatusLoader : MonoBehaviour
    {
        public void OnEnable()
        {
            if (!AppData.Career.IsUptodate)
            {
                Debug.Log("REFRESH");
                StartCoroutine(LoadCareer());
            }
        }

        public void OnDisable()
        {            
            if (AppData.Career.ServerStatus.IsLocked)
            {

                AppData.Career.IsUptodate = false;
                // The run is reset to -1 together with the stale flag.
                AppData.Career.ServerStatus.Run = -1;
            }
            
        }

        protected virtual IEnumerator LoadCareer()
        {
            var task = AppData.CareerService.LoadCareer(Scene.Menu, AppData.Career, AppData.Achievements);
            while (task.MoveNext())
            {
                // Values yielded by the service are dropped; this only steps the enumerator once
                // per frame until it ends.
                yield return null;
            }
        }
    }
}
