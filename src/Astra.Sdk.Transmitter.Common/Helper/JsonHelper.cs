/*
 * Wraps a message string in a JSON object whose single property is named Value.
 */
using Newtonsoft.Json.Linq;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    public static class JsonHelper
    {
        public static JToken MessageUpload(string message)
        {
            return new JObject(new JProperty("Value", message));
        }
    }
}
