/*
 * Extension methods that let strings and objects pass through Utils' JSON conversions in
 * call-chain form.
 */
namespace Allemex.Minifootball
{
    public static class UtilsExtensions
    {
        public static T ToObject<T>(this string json)
        {
            return Utils.ToObject<T>(json);
        }

        public static string ToJson(this object ob)
        {
            return Utils.ToJson(ob);
        }
    }
}
