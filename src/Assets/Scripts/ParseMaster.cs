/*
 * Keeps one Parse initializer alive across scenes and registers the game's ParseObject subclasses.
 */
using UnityEngine;
using Parse;
using Allemex;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Career;

namespace Allemex.Minifootball
{
	public class ParseMaster : ParseInitializeBehaviour
	{
		public static ParseMaster Instance;

		void Awake ()
		{
			if (object.ReferenceEquals (Instance, null)) {
				DontDestroyOnLoad (gameObject);
				Instance = this;
			} else if (!object.ReferenceEquals (Instance, this)) {
				Destroy (this.gameObject);
				// Returning here stops a duplicate from registering the subclasses or running the
				// base initialization again.
				return;
			}
			
			// The subclasses are registered before base.Awake, so they are known when the base
			// behaviour initializes Parse.
			ParseObject.RegisterSubclass<Status> ();
			ParseObject.RegisterSubclass<Honor>();
			ParseObject.RegisterSubclass<ParsePlayer> ();
			ParseObject.RegisterSubclass<ParseStatistics> ();
			ParseObject.RegisterSubclass<LastLeagueInfo>();

			base.Awake ();
		}
	}
}
