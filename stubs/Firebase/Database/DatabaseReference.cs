// Stand-in for the Firebase SDK: Database DatabaseReference, a path in the stored JSON tree.
// Reads and writes go to the store at once; the returned tasks are already complete.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class DatabaseReference
    {
        readonly string[] segments;

        internal DatabaseReference(string[] segments)
        {
            this.segments = segments;
        }

        public DatabaseReference Child(string path)
        {
            return new DatabaseReference(segments.Concat(DatabaseStore.Split(path)).ToArray());
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            try
            {
                JsonNode value = string.IsNullOrEmpty(jsonValue) ? null : JsonNode.Parse(jsonValue);
                DatabaseStore.Write(segments, value);
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                return Task.FromResult(new DataSnapshot(DatabaseStore.Read(segments)));
            }
            catch (Exception exception)
            {
                return Task.FromException<DataSnapshot>(exception);
            }
        }

        public override string ToString()
        {
            return "/" + DatabaseStore.Join(segments);
        }
    }
}
