/*
 * Callbacks for the countdown board animation. They switch which numbered child of Tablo is shown,
 * play the countdown and end-whistle sounds, and hide the board and this object when the animation
 * ends.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
    public class TabloController : MonoBehaviour
    {
        /// <summary>
        /// num must be at least 1, because this hides child num-1 and shows child num.
        /// </summary>
        public void StartNextSeccond(int num)
        {
            Tablo.transform.GetChild(num - 1).gameObject.SetActive(false);
            Tablo.transform.GetChild(num).gameObject.SetActive(true);
        }

        public void PlaySound(int num)
        {
            SoundController.PlayCountdown(num);
        }

        public void PlayEndWhistle()
        {
            SoundController.PlayWhistleEnd();
        }

        public GameObject Tablo;

        public void OnAnimationEnd()
        {
            gameObject.SetActive(false);
            Tablo.SetActive(false);
        }
    }
}
