/*
 * Drives one player's 2D rigidbody. Each frame it either runs the subclass hook UpdateInner or,
 * while paused or not yet started, coasts with no input, and then clamps the position to the edge
 * markers found at Start. Move combines input acceleration with a short-lived knockback value,
 * _playerDrag, which MakeDragRoutine decays by one unit per frame after contact with the ball, the
 * other player or a border. CalculateAndSetStats maps the gap between this player's and the
 * opponent's stats onto shoot, speed, jump and stamina drain. SetBoosts and UnSetBoosts toggle
 * boost flags and their effect objects, and ball kicks go to listeners added through
 * RegisterForBallHit.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Model.Boost;

namespace Allemex.Minifootball.Game
{
	public class ActionController : MonoBehaviour
	{
		public bool isFacingRight = true;

		public float jump = 480.0f;   
		public float maxSpeed = 10.0f;
		public float shoot = 10.0f;
		public float accelaration = 10.0f;

		public float currentStamina = 100.0f;
		public float staminaDecrease = 20.0f;

		/// <summary>
		/// startShoot, startSpeed and startJump hold the results of the calculateAndSet methods,
		/// which also copy them into shoot, maxSpeed and jump.
		/// </summary>
		[HideInInspector]
		public float startJump = 480.0f;   
		[HideInInspector]
		public float startSpeed = 10.0f;
		[HideInInspector]
		public float startShoot = 10.0f;
		[HideInInspector]
		public float startStamina = 100.0f;

		[HideInInspector]
		public float shootY = 8.0f;
		[HideInInspector]
		public float startShootY = 8.0f;

		public bool onGround = true;    

		/// <summary>
		/// Multiplied by a drag coefficient to give the starting knockback speed.
		/// </summary>
		[Range(1,50)]
		public int playerDragAmmount = 8;

		[Range(1,10)]
		public int dragCoefficientPlayerFromTop = 3;
		[Range(1,10)]
		public int dragCoefficientPlayerNormal = 1;
		[Range(1,10)]
		public int dragCoefficientBallFromTop = 3;
		[Range(1,10)]
		public int dragCoefficientBallNormal = 1;

		/// <summary>
		/// Starts with an empty handler, so it can be invoked with no null check even when nothing
		/// is registered.
		/// </summary>
		event Action<float, Vector3, bool, float> OnBallHit = (a, b, c, d) => { };

		protected double statsMultiplier = 1;
		/// <summary>
		/// Scales jump into the impulse used in Jump: with the default jump of 480 the upward
		/// impulse is 480 × 0.02 = 9.6.
		/// </summary>
		float jumpFactor = 0.02f;

		Transform LeftEdge;
		Transform RightEdge;
		Transform TopEdge;

		Rigidbody2D player;

		/// <summary>
		/// Set by Pause and Resume. It blocks UpdateInner and the collision handlers, but not the
		/// trigger handler.
		/// </summary>
		protected bool isPaused;

		private bool _isStarted;

		public bool isStarted 
		{ 
			get
			{
				return _isStarted;
			}
			set
			{
				_isStarted = value;
			}
		}

		Animator anim;
		bool boostSpeed;
		bool boostJump;
		bool boostShoot;

		Animator animSpeed;
		Animator animJump;

		public GameObject boostEffectOnSpeed;
		public GameObject boostEffectOnJump;
		public GameObject boostEffectOnShoot;

		/// <summary>
		/// Signed horizontal knockback speed read by Move. It is nonzero only while MakeDragRoutine
		/// runs it down to 0, and its sign gives the push direction.
		/// </summary>
		int _playerDrag;

		ActionController otherPlayer;

		GameObject effSpeed;
		GameObject effJump;

		void Start()
		{
			player = gameObject.GetComponent<Rigidbody2D> ();

			anim = GetComponent<Animator> ();

			// The opponent is found by object name: a player named Player1 pairs with Player2, and
			// any other name pairs with Player1. Both objects and the three edge markers must
			// exist in the scene when Start runs.
			otherPlayer = name.Equals ("Player1") ? GameObject.Find ("Player2").GetComponent<ActionController> () : GameObject.Find ("Player1").GetComponent<ActionController> ();

			LeftEdge = GameObject.Find ("PlayerLeftEdge").transform;
			RightEdge = GameObject.Find ("PlayerRightEdge").transform;
			TopEdge = GameObject.Find ("PlayerTopEdge").transform;
		}

		void Update()
		{
			UpdateCommon ();
		}	
		
		public virtual void UpdateCommon()
		{
			// isStarted becomes true on ground contact, so until then the player idles with Reset
			// set. Move(None) still applies any running knockback, and Normalize runs in both
			// branches.
			if (!isPaused && isStarted) 
			{
				UpdateInner ();

				anim.SetFloat ("SpeedY", player.velocity.y);
				anim.SetBool ("Reset", false);
			} 
			else
			{
				anim.SetBool ("Reset", true);

				Move (Direction.None);
			}

			Normalize ();
		}

		void Normalize()
		{
			//move player inside the limits

			if (transform.position.x < LeftEdge.position.x) 
			{
				// The position is snapped directly and velocity is left unchanged. x is clamped on
				// both sides, but y only from above.
				transform.position = new Vector3 (LeftEdge.position.x, transform.position.y, transform.position.z);
			}

			if (transform.position.x > RightEdge.position.x) 
			{
				transform.position = new Vector3 (RightEdge.position.x, transform.position.y, transform.position.z);
			}

			if (transform.position.y > TopEdge.position.y) 
			{
				transform.position = new Vector3 (transform.position.x, TopEdge.position.y, transform.position.z);
			}
		}

		public virtual void UpdateInner()
		{

		}

		public void Move(Direction direction, bool slowSpeed = false, float slowedSpeedX = 0)
		{
			// Input builds on the current velocity, so holding a direction gains speed each frame
			// up to the clamp. For example, velocity.x 4 with accelaration 10 and a direction
			// value of 1 gives 14, which is cut to maxSpeed 10 below.
			Vector2 move = player.velocity + new Vector2 ((int)direction * accelaration, 0);

			if (player.velocity.x != 0) 
			{
				// Pressing against the current motion zeroes horizontal speed at once instead of
				// slowing it down. Mathf.Sign returns 1 for 0, so a zero direction counts as
				// positive here.
				if (Mathf.Sign ((int)direction) != Mathf.Sign (player.velocity.x)) 
				{
					move = new Vector2 (0, player.velocity.y);
				}
			}

			// A running knockback replaces input entirely, so the player cannot steer until
			// _playerDrag returns to 0.
			if (_playerDrag != 0)
			{
				move = new Vector2 (_playerDrag, player.velocity.y);
			}

			if ((int)direction == 0)
			{
				// With no input, x is set to the knockback value, which is 0 outside a knockback,
				// so the player stops without sliding.
				move = new Vector2 (_playerDrag, player.velocity.y);
			}

			if (slowSpeed) 
			{
				// slowSpeed overrides all the cases above with a caller-chosen speed plus any
				// knockback.
				move = new Vector2 (slowedSpeedX + _playerDrag, player.velocity.y);
			}

			if (Mathf.Abs (move.x) >= maxSpeed) 
			{
				// The clamp keeps the sign, so -12 becomes -10 with maxSpeed 10. It also caps
				// knockback: a drag of 3 × 8 = 24 is cut to 10.
				move = new Vector2 (System.Math.Sign(move.x) * maxSpeed, player.velocity.y);
			}

			player.velocity = move;

			anim.SetFloat ("SpeedX", Mathf.Abs (player.velocity.x));

			if (boostSpeed) 
			{
				// animSpeed exists only while the speed-boost effect is attached, which is why the
				// flag is checked first.
				animSpeed.SetFloat("Speed", Mathf.Abs (player.velocity.x));
			}
		}

		public void ChangeDirection(Direction direction, PositionState state = PositionState.Default)
		{
			// A non-default PositionState decides facing on its own and ignores direction. Facing
			// is flipped through the sign of the x scale, and isFacingRight is kept in step with
			// it.
			if (state != PositionState.Default) 
			{
				if (isFacingRight) 
				{
					if (state == PositionState.PlayerBallAi || state == PositionState.BallPlayerAi
						|| state == PositionState.BallAiPlayer) 
					{
						transform.localScale = new Vector3 (-1f, 1f, 1f);
						isFacingRight = false;
					}
				} 
				else 
				{
					if (state == PositionState.AiBallPlayer || state == PositionState.AiPlayerBall
						|| state == PositionState.PlayerAiBall) 
					{
						transform.localScale = new Vector3 (1f, 1f, 1f);
						isFacingRight = true;
					}
				}

			} else if (direction == Direction.Left && isFacingRight) 
			{
				transform.localScale = new Vector3 (-1f, 1f, 1f);
				isFacingRight = false;
			} else if (direction == Direction.Right && !isFacingRight) 
			{
				transform.localScale = new Vector3 (1f, 1f, 1f);
				isFacingRight = true;
			}
		}

		public void MoveAndChangeDirection(Direction direction, PositionState state = PositionState.Default, bool slowSpeed = false, float slowedSpeedX = 0)
		{
			Move (direction, slowSpeed, slowedSpeedX);
			ChangeDirection (direction, state);
		}

		public void Pause()
		{
			isPaused = true;
		}    

		public void Resume()
		{
			isPaused = false;
		}

		void OnCollisionEnter2D(Collision2D obj)
		{
			// Contacts made while paused or disabled are dropped, so landing or leaving the ground
			// during a pause leaves onGround and isStarted unchanged.
			if (isActiveAndEnabled && !isPaused) 
			{
				if (obj.collider.tag.Equals ("Ground")) 
				{
					OnGroundCollision ();
				}

				//This player bump to one of boarders
				if (obj.collider.tag.Equals ("Boarder")) 
				{
					OnBorderCollision (obj.transform);
				}
			}
		}

		void OnCollisionExit2D(Collision2D obj)
		{
			if (isActiveAndEnabled && !isPaused) 
			{
				if (obj.collider.tag.Equals ("Ground")) 
				{
					OnGroundExit ();
				}
			}
		}


		void OnTriggerEnter2D(Collider2D obj)
		{
			//This player bump to the ball
			if (obj.tag.Equals ("Ball")) 
			{
				// Triggers are handled even while paused. A Bar trigger gets the same push as a
				// Boarder collision.
				OnBallCollision (obj.transform);
			}

			//This player bump to the opponent
			if (obj.tag.Equals ("Player")) 
			{
				OnPlayerCollision (obj.transform);
			}

			if (obj.tag.Equals ("Bar"))
			{
				OnBorderCollision (obj.transform);
			}
		}

		protected virtual void OnPlayerCollision(Transform obj)
		{
			SoundController.PlayOnPlayerBump ();
			// dir is this player's x minus the other's, so a negative value means the other is to
			// the right and the push goes left.
			MakeDragFromPlayer (transform.position.x - obj.transform.position.x,
				transform.position.y > obj.transform.position.y);
		}

		protected virtual void OnBallCollision(Transform obj)
		{
			SoundController.PlayOnBallKick ();
			MakeDragFromBall (transform.position.x - obj.position.x,
				transform.position.y > obj.position.y);

			// Listeners receive the shot power, this player's position, whether it is grounded,
			// and shootY.
			OnBallHit (shoot, transform.position, onGround, shootY);
		}		

		protected virtual void OnBorderCollision(Transform obj)
		{
			SoundController.PlayOnPlayerBump ();
			// Borders use the ball coefficients, not the player ones.
			MakeDragFromBall (transform.position.x - obj.transform.position.x,
				transform.position.y > obj.transform.position.y);
		}

		protected virtual void MakeDragFromBall(float dir, bool onTop)
		{
			// A new push starts only when no knockback is running; contacts during one are
			// ignored. On a dead-centre contact (dir 0) the push goes against the facing
			// direction, using the stronger FromTop coefficient when this player is above the
			// object.
			if (_playerDrag == 0) 
			{
				if (dir < 0)
				{
					StartCoroutine (MakeDragRoutine (-dragCoefficientBallNormal));
				} 
				else if (dir > 0)
				{
					StartCoroutine (MakeDragRoutine (dragCoefficientBallNormal));
				}
				else
				{
					StartCoroutine (MakeDragRoutine (isFacingRight ? 
						(onTop ? -dragCoefficientBallFromTop : -dragCoefficientBallNormal) : 
						(onTop ? dragCoefficientBallFromTop : dragCoefficientBallNormal)));
				}
			}
		}

		protected virtual void MakeDragFromPlayer(float dir, bool onTop)
		{
			// Horizontal velocity is zeroed on every player contact, even when no new push
			// follows.
			player.velocity = new Vector2 (0f, player.velocity.y);

			if (_playerDrag == 0) 
			{
				StopCoroutine ("MakeDragRoutine");

				if (dir < 0)
				{
					StartCoroutine (MakeDragRoutine (onTop ? -dragCoefficientPlayerFromTop : -dragCoefficientPlayerNormal));
				} 
				else if (dir > 0)
				{
					StartCoroutine (MakeDragRoutine (onTop ? dragCoefficientPlayerFromTop : dragCoefficientPlayerNormal));
				}
				else if(onTop)
				{
					StartCoroutine (MakeDragRoutine (isFacingRight ? -dragCoefficientPlayerFromTop : dragCoefficientPlayerFromTop));
				}
				else
				{
					// With equal x and this player not on top, both players facing the same way
					// gives a push toward this player's facing, and opposite facings push it
					// backward. Both cases use the FromTop coefficient.
					if (isFacingRight == otherPlayer.isFacingRight) 
					{
						StartCoroutine(MakeDragRoutine(isFacingRight ? dragCoefficientPlayerFromTop : -dragCoefficientPlayerFromTop));
					}
					else
					{
						StartCoroutine(MakeDragRoutine(isFacingRight ? -dragCoefficientPlayerFromTop : dragCoefficientPlayerFromTop));
					}
				}
			}
		}

		IEnumerator MakeDragRoutine(int dir)
		{
			// The first step runs inside StartCoroutine. With dir 3 and playerDragAmmount 8, the
			// value starts at 24 and Move sees 23 down to 1 on successive frames; the routine ends
			// when it reaches 0.
			_playerDrag = dir * playerDragAmmount;
			var sign = (int)Mathf.Sign (dir);
			while (true)
			{
				_playerDrag += -sign;
				if (_playerDrag == 0) 
				{
					yield break;
				}
				yield return null;
			}
		}

		void AddEffectOnBallHitPoint(Vector2 point)
		{
			// Spawns the shoot-boost effect at the given point only while the shoot boost is set.
			if (boostShoot) 
			{
				Instantiate (boostEffectOnShoot, point, Quaternion.identity);
			}
		}

		protected virtual void OnGroundCollision()
		{			
			// The first ground contact is what sets isStarted and lets UpdateCommon call
			// UpdateInner.
			isStarted = true;
			onGround = true;

			anim.SetBool ("Jump", false);

			if (boostJump) 
			{
				animJump.SetBool ("Play", false);
			}
		}

		protected virtual void OnGroundExit()
		{
			onGround = false;

			anim.SetBool ("Jump", true);

			if (boostJump) 
			{
				animJump.SetBool ("Play", true);
			}
		}				

		public void Jump()
		{
			if (onGround == true) 
			{
				// Jumps only when grounded and not already rising. This prevents a second impulse
				// in the frames before the ground contact ends.
				if (player.velocity.y <= 0) 
				{
					player.AddForce (new Vector2 (0.0f, jump * jumpFactor), ForceMode2D.Impulse);

					if (boostJump) 
					{
						animJump.SetBool ("Play", true);
					}
				}    
			}

			anim.SetFloat ("SpeedY", player.velocity.y);
			// The animator's X speed is set to 0 whether or not a jump happened.
			anim.SetFloat ("SpeedX", 0.0f);
		}

		public void RegisterForBallHit(Action<float, Vector3, bool, float> onBallHit)
		{
			OnBallHit += onBallHit;
		}

		public void UnregisterForBallHit(Action<float, Vector3, bool, float> onBallHit)
		{
			OnBallHit -= onBallHit;
		}

		public void CalculateAndSetStats(Stats myStats, Stats oppStats)
		{		
			calculateAndSetShoot (myStats.Shoot, oppStats.Shoot);
			calculateAndSetSpeed (myStats.Speed, oppStats.Speed);
			calculateAndSetJump (myStats.Jump, oppStats.Jump);
			// Stamina is computed with isReverse true, so a stamina stat above the opponent's
			// moves staminaDecrease toward MinStamina rather than MaxStamina.
			staminaDecrease = calculateStats (myStats.Stamina, oppStats.Stamina,
				AppData.GameData.GameParams.MaxStamina, AppData.GameData.GameParams.MediumStamina, AppData.GameData.GameParams.MinStamina,
				AppData.GameData.GameParams.MinStaminaPossible, AppData.GameData.GameParams.MaxStaminaPossible, true);
		}

		public void calculateAndSetShoot(int myStats, int oppStats)
		{
			startShoot = calculateStats (myStats, oppStats, AppData.GameData.GameParams.MaxShoot, AppData.GameData.GameParams.MediumShoot, AppData.GameData.GameParams.MinShoot,
				AppData.GameData.GameParams.MinShootPossible, AppData.GameData.GameParams.MaxShootPossible, false);
			
			shoot = startShoot;
		}
			
		public void calculateAndSetSpeed(int myStats, int oppStats)
		{
			startSpeed = calculateStats (myStats, oppStats, AppData.GameData.GameParams.MaxSpeed, AppData.GameData.GameParams.MediumSpeed, AppData.GameData.GameParams.MinSpeed,
				AppData.GameData.GameParams.MinSpeedPossible, AppData.GameData.GameParams.MaxSpeedPossible, false);

			maxSpeed = startSpeed;
		}
			
		public void calculateAndSetJump(int myStats, int oppStats)
		{
			startJump = calculateStats (myStats, oppStats, AppData.GameData.GameParams.MaxJump, AppData.GameData.GameParams.MediumJump, AppData.GameData.GameParams.MinJump,
				AppData.GameData.GameParams.MinJumpPossible, AppData.GameData.GameParams.MaxJumpPossible, false);

			jump = startJump;
		}

		public void SetBoosts(Boosts boost)
		{
			switch (boost) 
			{
			case Boosts.Speed:
				if (!boostSpeed) 
				{
					// Effect objects are created only when the boost was not already set, so
					// setting it twice creates no duplicate. Passing false to SetParent keeps the
					// effect's local offset relative to the player.
					effSpeed = Instantiate (boostEffectOnSpeed);
					effSpeed.transform.SetParent (transform, false);

					animSpeed = effSpeed.GetComponent<Animator> ();
				}
				boostSpeed = true;
				break;
			case Boosts.Shoot:
				boostShoot = true;
				break;
			case Boosts.Jump:
				if (!boostJump) 
				{
					effJump = Instantiate (boostEffectOnJump);
					effJump.transform.SetParent (transform, false);

					animJump = effJump.GetComponent<Animator> ();
				}
				boostJump = true;
				break;
			case Boosts.Stamina:						
				break;
			}
		}

		public void UnSetBoosts(Boosts boost)
		{
			switch (boost) 
			{
			case Boosts.Speed:
				// The effect is destroyed only if the flag was set; otherwise only the flag is
				// cleared.
				if (boostSpeed)
				{
					Destroy(effSpeed);
				}
				boostSpeed = false;
				break;
			case Boosts.Shoot:
				boostShoot = false;
				break;
			case Boosts.Jump:
				if (boostJump)
				{
					Destroy(effJump);
				}
				boostJump = false;
				break;
			case Boosts.Stamina:															
				break;
			}
		}


		float calculateStats(int myStats, int oppsStats, float maxStats, float mediumStats, float minStats, float minStatsPossible, float maxStatsPossible, bool isReverse)
		{
			float result;

			int subValue = 0;
			// This is a linear map of the stat gap. A gap of 0 gives mediumStats, and each point
			// adds (max − medium)/MaxPoints or removes (medium − min)/MaxPoints, clamped to
			// maxStatsPossible or minStatsPossible. For example, with MaxPoints 10, medium 10 and
			// max 15, a gap of 4 gives 10 + 0.5 × 4 = 12.
			if (!isReverse) 
			{
				subValue = myStats - oppsStats;
			} 
			else 
			{
				subValue = oppsStats - myStats;
			}


			if (subValue >= 0) 
			{
				result = mediumStats + (maxStats - mediumStats) / (AppData.GameData.GameParams.MaxPoints) * subValue;

				if (result > maxStatsPossible) 
				{
					result = maxStatsPossible;
				}
			} else 
			{
				result = mediumStats + (mediumStats - minStats) / (AppData.GameData.GameParams.MaxPoints) * subValue;
				
				if (result < minStatsPossible) 
				{
					result = minStatsPossible;
				}
			}

			return result;
		}

		public void ResetStart()
		{
			isStarted = false;
		}

		protected bool ShouldPlayAttModeOnTheStart(double attPercentOnTheStart)
		{
			// Returns true with probability attPercentOnTheStart; a value of 0 or below never
			// returns true.
			if (UnityEngine.Random.Range (0f, 1f) < attPercentOnTheStart)
			{
				return true;
			}
			return false;
		}

		public virtual double GetStatsMultiplier()
		{
			return statsMultiplier;
		}

		/// <summary>
		/// These hooks are empty here and are filled in by subclasses such as the AI player.
		/// </summary>
		public virtual void RandomizeStart()
		{
			
		}

		public virtual void InitializeControlls(Parameters parameters)
		{
			
		}

		public virtual void InitializeControlls(Parameters parameters1, Parameters parameters2)
		{
			
		}

		public virtual void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			
		}
	}	
}
