// Stand-in for SimpleJSON: JSON.Parse and JSONNode, backed by Newtonsoft.Json's JToken.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonTextReader lector = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
                return new JSONNode(JToken.ReadFrom(lector));
        }
    }

    /// <summary>
    /// Only the string indexer and ToString exist here; SimpleJSON's JSONNode also offers Value,
    /// the As conversions, integer indexing and enumeration.
    /// </summary>
    public class JSONNode
    {
        readonly JToken token; // null: a key that is not there (upstream's lazy creator)

        internal JSONNode(JToken token) { this.token = token; }

        public JSONNode this[string aKey]
        {
            get
            {
                if (token == null) return new JSONNode(null);
                if (!(token is JObject objeto)) return null;
                JToken hijo;
                return new JSONNode(objeto.TryGetValue(aKey, out hijo) ? hijo : null);
            }
        }

        public override string ToString()
        {
            return token == null ? "null" : token.ToString(Formatting.None);
        }
    }
}
