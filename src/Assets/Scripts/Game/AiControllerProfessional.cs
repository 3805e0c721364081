/*
 * Professional level keeps the world-class behavior but disables the random choice of hitting low
 * balls and the start shift. It sets the mandatory-block chance to 0.3.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
	public class AiControllerProfessional : AiControllerWorldClass
	{
		public AiControllerProfessional ()
		{
		}

		public override void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			base.InitializeVariables(ballTransform, opponentTransform, ballRigid);
			probMandatoryBlock = 0.3;
		}

		protected override void ChooseBallHitStyle()
		{
		}

		public override void RandomizeStart()
		{
		}
	}
}
