// Stand-in for the Firebase realtime database (Firebase, Firebase.Database, Firebase.Extensions, Firebase.Unity.Editor):
// a small working database kept in memory, with the members that HTLeaderBoard calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase
{
    public class FirebaseApp
    {
        public static readonly FirebaseApp DefaultInstance = new FirebaseApp();
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        // The database is kept in memory, so it has no address to set.
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        // The database's tasks are done when they are returned, on the game's thread: the continuation runs at once.
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            continuation(task);
            return Task.CompletedTask;
        }
    }
}

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static readonly FirebaseDatabase DefaultInstance = new FirebaseDatabase();

        private readonly Dictionary<string, object> root = new Dictionary<string, object>();
        internal readonly List<(Query query, EventHandler<ValueChangedEventArgs> handler)> listeners = new List<(Query, EventHandler<ValueChangedEventArgs>)>();
        private long lastPushTime;

        public DatabaseReference RootReference { get { return GetReference(string.Empty); } }
        public DatabaseReference GetReference(string path) { return new DatabaseReference(this, Keys(path)); }

        internal static string[] Keys(string path) { return path.Split('/', StringSplitOptions.RemoveEmptyEntries); }
        private static string PathOf(string[] keys) { return "/" + string.Concat(keys.Select(k => k + "/")); }

        // Unique, and in push order: the time in ticks, one more than the last key's where the clock has not moved.
        internal string NewKey()
        {
            // Keys here are "-" followed by 16 hex digits of ticks, not Firebase's 20-character
            // push ids.
            lastPushTime = Math.Max(DateTime.UtcNow.Ticks, lastPushTime + 1);
            return "-" + lastPushTime.ToString("x16");
        }

        internal void Update(string[] at, IDictionary<string, object> updates)
        {
            List<string> changed = new List<string>();
            foreach (KeyValuePair<string, object> update in updates)
            {
                string[] keys = at.Concat(Keys(update.Key)).ToArray();
                Dictionary<string, object> node = root;
                foreach (string key in keys.Take(keys.Length - 1))
                {
                    if (!(node.GetValueOrDefault(key) is Dictionary<string, object> child)) node[key] = child = new Dictionary<string, object>();
                    node = child;
                }
                object value = Copy(update.Value);
                if (value == null) node.Remove(keys.Last()); else node[keys.Last()] = value;
                changed.Add(PathOf(keys));
            }
            foreach (var listener in listeners.ToArray())
            {
                string path = PathOf(listener.query.keys);
                if (changed.Any(c => c.StartsWith(path) || path.StartsWith(c))) Raise(listener.query, listener.handler);
            }
        }

        internal object Read(Query query)
        {
            object node = root;
            foreach (string key in query.keys) node = (node as Dictionary<string, object>)?.GetValueOrDefault(key);
            node = Copy(node);
            if (node is Dictionary<string, object> children)
                node = children.OrderBy(p => Order(p.Value, query.orderBy)).ThenBy(p => p.Key, StringComparer.Ordinal)
                    .Skip(Math.Max(0, children.Count - query.limit)).ToDictionary(p => p.Key, p => p.Value);
            return node;
        }

        internal void Listen(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            listeners.Add((query, handler));
            Raise(query, handler);
        }

        // A handler that throws is logged, not passed on to the writer.
        private void Raise(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            try { handler(query, new ValueChangedEventArgs { Snapshot = new DataSnapshot { Value = Read(query) } }); }
            catch (Exception e) { UnityEngine.Debug.LogError("ValueChanged handler failed: " + e.Message); }
        }

        // Missing children first, then by number.
        private static double Order(object child, string orderBy)
        {
            object value = orderBy == null ? null : (child as Dictionary<string, object>)?.GetValueOrDefault(orderBy);
            // A string or boolean value counts as missing here; Firebase sorts booleans after
            // missing values but before numbers, and strings after numbers.
            return value is long || value is double ? Convert.ToDouble(value) : double.MinValue;
        }

        // A deep copy as the database holds it: no empty nodes, whole numbers as long.
        private static object Copy(object value)
        {
            if (value is IDictionary<string, object> dictionary)
            {
                Dictionary<string, object> copy = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> pair in dictionary)
                    if (Copy(pair.Value) is object child) copy[pair.Key] = child;
                return copy.Count > 0 ? copy : null;
            }
            // Any other value, a double included, becomes a long here (2.5 gives 2), while
            // Firebase keeps fractional numbers.
            return value == null || value is string || value is bool ? value : Convert.ToInt64(value);
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase database;
        internal readonly string[] keys;
        internal string orderBy;
        internal int limit = int.MaxValue;

        internal Query(FirebaseDatabase database, string[] keys)
        {
            this.database = database;
            this.keys = keys;
        }

        public Query OrderByChild(string child)
        {
            Query query = (Query)MemberwiseClone();
            query.orderBy = child;
            return query;
        }

        public Query LimitToLast(int count)
        {
            Query query = (Query)MemberwiseClone();
            query.limit = count;
            return query;
        }

        // The task is done; its continuations run on another thread, as with the real database.
        public Task<DataSnapshot> GetValueAsync() { return Task.FromResult(new DataSnapshot { Value = database.Read(this) }); }

        // Raised once on subscribe, then after each change under this path.
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { database.Listen(this, value); }
            // Removes the handler from every query it listens to, whereas Firebase removes it from
            // this query only.
            remove { database.listeners.RemoveAll(l => l.handler == value); }
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string[] keys) : base(database, keys) { }

        public string Key { get { return keys.LastOrDefault(); } }
        public DatabaseReference Child(string path) { return new DatabaseReference(database, keys.Concat(FirebaseDatabase.Keys(path)).ToArray()); }
        public DatabaseReference Push() { return Child(database.NewKey()); }

        /// <summary>
        /// The write and its events happen before this returns, and the task is already complete;
        /// Firebase completes it only once the server has accepted the write.
        /// </summary>
        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            database.Update(keys, update);
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        public object Value { get; internal set; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public DataSnapshot Snapshot { get; internal set; }
        public DatabaseError DatabaseError { get; internal set; }
    }

    public class DatabaseError
    {
        public string Message { get; internal set; }
    }
}
