/*
 * An interface with no members, so implementing it takes no code.
 */
namespace Allemex.Minifootball.Controller.Common {
	public interface IWalletManager {
	}
}
