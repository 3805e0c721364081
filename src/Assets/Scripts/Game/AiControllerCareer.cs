/*
 * Career level keeps the legendary logic, but replaces its settings after the base initialization.
 * The base call first fixes every chance to 1 and the interval to 1000 ms; this code then loads
 * the chances and the interval from game params and remote settings, along with the start-attack
 * percentage and the stats multiplier. The order matters, because calling base afterwards would
 * undo these values.
 */
using UnityEngine;
using LeanplumSDK;
using Allemex.Minifootball;
namespace Allemex.Minifootball.Game
{
	public class AiControllerCareer : AiControllerLegendary
	{		
		private double attPercentOnTheStart;

		public AiControllerCareer ()
		{
		}

		public override void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			base.InitializeVariables(ballTransform, opponentTransform, ballRigid);
			defenceLowBallHitProb = AppData.GameData.GameParams.DefenceLowBallHitProb;
			timeIntervalForJump = AppData.GameData.GameParams.TimeIntervalForJump;
			attPercentOnTheStart = LeanplumWrapper.Instance.AttackPercentOnTheStart;
			
			probJumpBallTooNearToMyHead = LeanplumWrapper.Instance.ProbJumpBallTooNearToMyHead;
			probJumpIfBallIsOnMidHeightFromTopToBottom = LeanplumWrapper.Instance.ProbJumpIfBallIsOnMidHeightFromTopToBottom;
			probJumpIfBallIsOnMidHeightFromBottomToTop = LeanplumWrapper.Instance.ProbJumpIfBallIsOnMidHeightFromBottomToTop;
			probKickIfBallIsCloseEnough = LeanplumWrapper.Instance.ProbKickIfBallIsCloseEnough;
			probMandatoryBlock = LeanplumWrapper.Instance.ProbMandatoryBlock;			
			probJumpToBlockBallFlyingToOwnGate = LeanplumWrapper.Instance.ProbJumpToBlockBallFlyingToOwnGate;
			statsMultiplier = LeanplumWrapper.Instance.SecondStatsMultiplierCareer;
		}

		public override void RandomizeStart()
		{
			// Uses the career start percentage instead of the legendary one. When chosen, x is
			// scaled by 0.995, for example 60 becomes 59.7.
			if (ShouldPlayAttModeOnTheStart(attPercentOnTheStart))
			{
				player2Rigid.transform.position = new Vector3(player2Rigid.transform.position.x * 0.995f, player2Rigid.transform.position.y, player2Rigid.transform.position.z);
			}
			
		}
	}
}
