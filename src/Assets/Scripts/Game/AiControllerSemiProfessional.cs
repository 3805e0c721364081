/*
 * Semi-professional level also drops both mid-height jumps. Attacking then relies on the
 * head-height jump, close kicks and fixed-gap chasing. It sets the mandatory-block chance to 0.2.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
	public class AiControllerSemiProfessional : AiControllerProfessional
	{
		public AiControllerSemiProfessional ()
		{
		}

		public override void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			base.InitializeVariables(ballTransform, opponentTransform, ballRigid);
			probMandatoryBlock = 0.2;
		}

		protected override void JumpIfBallIsOnMidHeightFromTopToBottom()
		{
		}

		protected override void JumpIfBallIsOnMidHeightFromBottomToTop()
		{
		}

		protected override void ChooseBallHitStyle()
		{
		}

		protected override void JumpToBlockBallFlyingToOwnGate()
		{
		}

		public override void RandomizeStart()
		{
		}
	}
}
