/*
 * Gives every model a ToString that returns the model serialised to JSON by Json.NET.
 */
using Newtonsoft.Json;

namespace Allemex.Minifootball.Model
{
    public abstract class IModel
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
