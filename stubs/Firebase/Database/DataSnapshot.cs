// Stand-in for the Firebase SDK: Database DataSnapshot, the data read at one path.
using System.Text.Json.Nodes;

namespace Firebase.Database
{
    public class DataSnapshot
    {
        readonly JsonNode node;

        internal DataSnapshot(JsonNode node)
        {
            this.node = node;
        }

        public bool Exists
        {
            get { return node != null; }
        }

        public object Value
        {
            get { return DatabaseStore.ToValue(node); }
        }

        public string GetRawJsonValue()
        {
            return DatabaseStore.ToText(node);
        }

        public DataSnapshot Child(string path)
        {
            JsonNode current = node;
            foreach (string key in DatabaseStore.Split(path))
            {
                JsonObject parent = current as JsonObject;
                if (parent == null || !parent.TryGetPropertyValue(key, out current))
                    return new DataSnapshot(null);
            }
            return new DataSnapshot(current);
        }
    }
}
