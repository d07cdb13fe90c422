using System;
using Newtonsoft.Json;
namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    /// <summary>
    /// Class used to create Generic Extension method for Invalid JSON checking
    /// </summary>
    public static class JsonValidateHelper
    {
        /// <summary>
        /// A generic method to validate if the conversion from string to specified JSON object thows any exception or not
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParseJson<T>(this string obj, out T result)
        {
            try
            {
                JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
                result = JsonConvert.DeserializeObject<T>(obj, jsonSerializerSettings);
                return true;
            }
            catch (Exception)
            {
                result = default(T);
                return false;
            }
        }
    }
}
