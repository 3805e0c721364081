/*
 * Draws a player's stamina as an Image fill, read every frame from the ActionController passed to
 * SetStamina, and toggles the Animator's Play flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Game
{
	public class StaminaBarController : MonoBehaviour
	{
		public Image bar;
		public Animator animator;

		private ActionController playerAction;

		public void SetStamina(ActionController action)
		{
			playerAction = action;
		}

		void Update()
		{
			if (playerAction != null)
			{
				// A currentStamina of 50 gives a fill of 0.5.
				bar.fillAmount = playerAction.currentStamina / 100f;
			}
		}

		public void Play()
		{
			animator.SetBool("Play", true);
		}

		public void Stop()
		{
			animator.SetBool("Play", false);
		}
	}
}
