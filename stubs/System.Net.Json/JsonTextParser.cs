// Stand-in for the System.Net.Json parser: only what NewMath reads, the parsing handed on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace System.Net.Json
{
    public class JsonTextParser
    {
        public JsonObject Parse(string text) => new JsonObject(JToken.Parse(text));
    }

    public class JsonObject
    {
        readonly JToken token;

        internal JsonObject(JToken token) => this.token = token;

        public JsonObject this[string name] => new JsonObject(token[name]);

        public object GetValue() => ((JValue)token).Value;
    }
}
