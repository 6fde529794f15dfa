// Stand-in of FullSerializer: fsData, a parsed JSON value (held as a Newtonsoft.Json token).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public sealed class fsData
    {
        internal readonly JToken token;

        internal fsData(JToken token)
        {
            this.token = token ?? JValue.CreateNull();
        }

        /// <summary>The members of a JSON object; throws when this value is not an object.</summary>
        public Dictionary<string, fsData> AsDictionary
        {
            get
            {
                if (token is not JObject obj)
                    throw new InvalidCastException("fsData is a " + token.Type + ", not a dictionary");
                var members = new Dictionary<string, fsData>();
                foreach (var property in obj.Properties())
                    members[property.Name] = new fsData(property.Value);
                return members;
            }
        }

        public override string ToString() => fsJsonPrinter.CompressedJson(this);
    }
}
