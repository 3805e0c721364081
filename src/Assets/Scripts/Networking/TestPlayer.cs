/*
 * Networked test player object. Awake keeps the first instance across scene loads and destroys
 * later ones. Each frame it logs network state when a fire button is pressed. On clients it also
 * moves by the input axes and sends a test command to the server. Each client start in this
 * process bumps a shared counter, and the second one calls the registered panel callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.Networking.Match;
using Parse;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.Networking
{
    internal class TestPlayer : NetworkBehaviour
    {
        /// <summary>
        /// Static, so it counts client starts across all instances in the process.
        /// </summary>
        static int clientNumber = 0;
        public static TestPlayer Instance = null;
        /// <summary>
        /// Movement speed in units per second, since input is scaled by Time.deltaTime.
        /// </summary>
        public float speed = 6;
		public static System.Action<int,bool> ActionPlayerChoosePanel;

        void Awake()
        {

            if (object.ReferenceEquals(Instance, null))
            {
                DontDestroyOnLoad(gameObject);
                Instance = this;
            }
            else if (!object.ReferenceEquals(Instance, this))
            {
                Destroy(gameObject);
            }

        }
        void Start()
        {
            Debug.Log("Test PLayer Spawned");
        }

        private void Update()
        {
            bool firePressed = Input.GetButtonDown("Fire1");
            firePressed |= Input.GetButtonDown("Fire2");
            if (firePressed)
            {
                Debug.Log(" NetworkClient.active " + NetworkClient.active +
                          "\n  NetworkServer.active " + NetworkServer.active +
                          "\n  isActiveAndEnabled " + isActiveAndEnabled);
            }

            if (isClient)
            {
                float h = Input.GetAxis("Horizontal");
                float v = Input.GetAxis("Vertical");


                Vector3 vec = new Vector3(speed * h, speed * v, 0);
                vec *= Time.deltaTime;
                transform.Translate(vec);
                
                if (firePressed)
                {
                    CmdTest();
                }
            }

        }

        /// <summary>
        /// Marked as a Command, so calling it on a client runs the body on the server and the log
        /// appears there.
        /// </summary>
        [Command]
        private void CmdTest()
        {
            Debug.Log("test test test");
        }

        public override void OnStartClient()
        {
            Debug.Log("OnStartClient " + (clientNumber) 
			          + " hashcode " + GetHashCode() + " isLocal " + isLocalPlayer + " isClient " +isClient	);
            clientNumber++;
            // Fires once, when the second client start is counted, with the arguments 4 and false;
            // a callback must be registered by then.
            if (clientNumber == 2)
            {
                ActionPlayerChoosePanel(4, false);
            }
        }

        public override void OnStartServer()
        {
            Debug.Log("OnStartServer");

        }
			

        /// <summary>
        /// Replaces any earlier callback rather than adding to it.
        /// </summary>
        public static void registerActionPlayerChoosePanel(System.Action<int,bool> action)
        {
            ActionPlayerChoosePanel = action;
        }

        public static void unregisterActionPlayerChoosePanel()
        {
            ActionPlayerChoosePanel = null;
        }
    }
}
