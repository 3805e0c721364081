/*
 * Holds a single shared coin balance, restored from the string stored under "localcreditkey". A
 * missing entry starts a new wallet at zero, and one that fails to parse is deleted and replaced
 * the same way. Balance changes raise OnChange with true for a gain and false for a loss or
 * transfer, and SaveLocally stores the wallet's ToString() text under that key.
 */
using System;
using Allemex.Minifootball.Model;
namespace Allemex.Minifootball.Controller.Common {
	public class WalletManager : IModel, IWalletManager  {
		private IPreferencesManager _prefsManager;

		public event Action<bool> OnChange;
		private static IWalletManager _instance;
		
		public int Coins { get; set; }

		public static IWalletManager Instance {
			get {
				if (_instance == null) {
					if (!PreferencesManager.Instance.HasKey ("localcreditkey")) {
						_instance = new WalletManager (PreferencesManager.Instance);
					}
					else {
						try {
							_instance = Utils.ToObject<WalletManager> (PreferencesManager.Instance.GetString ("localcreditkey", string.Empty));
						}
						catch (Exception) {
							PreferencesManager.Instance.DeleteKey("localcreditkey");
							_instance = new WalletManager (PreferencesManager.Instance);
						}
					}
				}
				return _instance;
			}
			set {
				_instance = value;
			}
		}

		private WalletManager (IPreferencesManager prefsManager) {
			_prefsManager = prefsManager;
		}

		public void SetPreferencesManager (IPreferencesManager prefsManager) {
			_prefsManager = prefsManager;
		}

		public void AddCoins (int numCoins) {
			Coins += numCoins;
			if (OnChange != null) {
				OnChange(true);
			}
		}

		public void RemoveCoins (int numCoins) {
			Coins -= numCoins;
			if (OnChange != null) {
				OnChange(false);
			}
		}

		/// <summary>
		/// Returns the balance it held and leaves zero.
		/// </summary>
		public int TransferAll () {
			var coins = Coins;
			Coins = 0;
			if (OnChange != null) {
				OnChange(false);
			}
			return coins;
		}

		/// <summary>
		/// Needs _prefsManager, which is set by the private constructor or SetPreferencesManager.
		/// </summary>
		public void SaveLocally () {
			_prefsManager.SetString ("localcreditkey", ToString ());
		}
	}
}
