/*
 * Amateur level, built on the semi-professional one. It drops the mid-height jumps, the hit-style
 * choice, the own-gate block jump and both jumps over the ball, so chasing back relies on the
 * go-under movement alone. It sets the mandatory-block chance to 0.1 after the base
 * initialization.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{	
	public class AiControllerAmateur : AiControllerSemiProfessional
	{	
		public AiControllerAmateur ()
		{			
		}
		
		public override void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			base.InitializeVariables(ballTransform, opponentTransform, ballRigid);
			probMandatoryBlock = 0.1;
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

		protected override bool MakeRectTypeJumpOverBall()
		{
			return false;
		}

		protected override bool MakeDiagonalJumpOverBallFromMidDistance()
		{
			return false;
		}

		public override void RandomizeStart()
		{
		}
	}
}
