// Stand-ins for the two JSON libraries the game only names: LitJson (IJsonWrapper, in a delegate of the game's
// JsonHelper.cs) and Boomlagoon.JSON (a using in src/Assets/Scripts/SponsorPay/SponsorPay.cs).
namespace LitJson
{
    public interface IJsonWrapper
    {
    }
}

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
    }
}
