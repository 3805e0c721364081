/*
 * Shows the current money amount in a label, refreshed on every physics step, and plays a money
 * sound when either the career player's wallet or the local wallet reports a gain.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu {
    public class MoneyController : MonoBehaviour {

        public Text labelValue;

        /// <summary>
        /// Both wallets share one handler. OnDisable removes the same pair, so an inactive
        /// component stops reacting.
        /// </summary>
        private void OnEnable () {
            AppData.Career.Player.Wallet.OnChange += Wallet_OnChange;
            AppData.LocalWallet.OnChange += Wallet_OnChange;
        }

        private void OnDisable () {
            AppData.Career.Player.Wallet.OnChange -= Wallet_OnChange;
            AppData.LocalWallet.OnChange -= Wallet_OnChange;
        }

        /// <summary>
        /// Only gains play a sound; a false argument does nothing.
        /// </summary>
        void Wallet_OnChange (bool add) {
            if (add) SoundController.PlayMoneyChange (add);
        }

        /// <summary>
        /// Negative amounts are shown as zero, so -5 displays "0$" and 120 displays "120$".
        /// </summary>
        private void UpdateInfo () {
            labelValue.text = string.Format ("{0}$",
            AppData.CurrentMoneyAmmount > 0 ?
            AppData.CurrentMoneyAmmount : 0);
        }

        private void FixedUpdate () {
            UpdateInfo ();
        }

        public void ButtonGetMore () {
            SoundController.PlayButtonClick (ButtonType.Click);
            ActionGetMore ();
        }

        /// <summary>
        /// Only writes a console message, and only while the career service is idle.
        /// </summary>
        private void ActionGetMore () {
            if (AppData.CareerService.IsWorking == false) {
                print ("get more");
            }
        }
    }
}
