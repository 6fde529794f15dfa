// Stand-in of FullSerializer: fsJsonParser and fsJsonPrinter (JSON text <-> fsData, via Newtonsoft.Json).
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        /// <summary>Parses JSON text; throws on malformed input.</summary>
        public static fsData Parse(string input)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            using var reader = new JsonTextReader(new StringReader(input))
            {
                DateParseHandling = DateParseHandling.None, // dates stay strings
                FloatParseHandling = FloatParseHandling.Double,
            };
            try
            {
                JToken token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                        throw new JsonReaderException("Unexpected content after the JSON value at position " + reader.LinePosition);
                }
                return new fsData(token);
            }
            catch (JsonReaderException e)
            {
                throw new Exception("FullSerializer: bad JSON: " + e.Message, e);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) => data.token.ToString(Formatting.None);

        public static string PrettyJson(fsData data) => data.token.ToString(Formatting.Indented);
    }
}
