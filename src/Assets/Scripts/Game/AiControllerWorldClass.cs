/*
 * World-class level removes the jump that blocks a ball flying toward its own gate and disables
 * the start shift. It sets the mandatory-block chance to 0.5.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
	public class AiControllerWorldClass : AiControllerLegendary
	{
		public AiControllerWorldClass ()
		{
		}

		public override void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			base.InitializeVariables(ballTransform, opponentTransform, ballRigid);
			probMandatoryBlock = 0.5;
		}

		protected override void JumpToBlockBallFlyingToOwnGate()
		{
		}

		public override void RandomizeStart()
		{
		}
	}
}
