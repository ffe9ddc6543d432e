/*
 * Converts values of T to and from JSON text. Serialize uses DataContractJsonSerializer and
 * decodes its UTF-8 bytes into a string. Deserialize first uses Newtonsoft.Json to read the text
 * as a list of T; if that yields at least one item it returns the first, otherwise it falls back
 * to DataContractJsonSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

using Newtonsoft.Json;

namespace GarneBex.BusinessObjects.Text
{
    public class GenericJsonSerializer<T>
    {
        public string Serialize(T data)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            string jsonString;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                serializer.WriteObject(memoryStream, data);
                byte[] json = memoryStream.ToArray();
                jsonString = Encoding.UTF8.GetString(json, 0, json.Length);
            }
            return jsonString;
        }

        public T Deserialize(string jsonString)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
            {
                // A JSON array of several objects returns only its first element. An empty array
                // or a single object takes the data-contract path instead.
                if (isJsonList(jsonString))
                    return JsonConvert.DeserializeObject<List<T>>(jsonString)[0];
                else
                    return (T)serializer.ReadObject(memoryStream);
            }
        }
        /// <summary>
        /// Any exception from Newtonsoft, such as input that is a single object rather than an
        /// array, is caught and yields false.
        /// </summary>
        static bool isJsonList(string jsonString)
        {
            try
            {
                // checking if we have an array of objects
                List<T> deserializedProduct = JsonConvert.DeserializeObject<List<T>>(jsonString);
                if (deserializedProduct.Count > 0)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
