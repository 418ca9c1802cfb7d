// Stand-in for SimpleJSON's JSONNode (outside code): a node that hands on to Newtonsoft's JToken.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;

        JSONNode(JToken token) { this.token = token; }

        public static JSONNode Parse(string aJSON) { return new JSONNode(JToken.Parse(aJSON)); }

        public JSONNode this[string key]
        {
            get { return new JSONNode((token as JObject)?[key]); }
        }

        public bool AsBool
        {
            // Unparsable non-empty values give false here; SimpleJSON's AsBool gives true for
            // them.
            get { return token != null && token.Type != JTokenType.Null && (token.Type == JTokenType.Boolean ? (bool)token : bool.TryParse((string)token, out bool b) && b); }
        }

        public JSONNode AsObject
        {
            get { return token is JObject ? this : null; }
        }

        public static explicit operator string(JSONNode node)
        {
            return node == null || node.token == null || node.token.Type == JTokenType.Null ? null : (string)node.token;
        }
    }
}
