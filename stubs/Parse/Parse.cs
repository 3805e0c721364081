// Stand-in for the Parse .NET/Unity client SDK (namespace Parse): objects, subclasses, queries, users, config,
// cloud functions and errors, as the game calls them. The calls are answered by the in-process server in
// ParseServer.cs; every Task is already finished when it is returned.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className) { ClassName = className; }
        public string ClassName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
        public string FieldName { get; }
    }

    public class ParseException : Exception
    {
        /// <summary>
        /// This stub lists only six error codes; the SDK's ErrorCode enum has many more.
        /// </summary>
        public enum ErrorCode
        {
            OtherCause = -1,
            ConnectionFailed = 100,
            ObjectNotFound = 101,
            ScriptFailed = 141,
            UsernameTaken = 202,
            InvalidSessionToken = 209
        }

        public ParseException(ErrorCode code, string message, Exception cause = null) : base(message, cause) { Code = code; }
        public ErrorCode Code { get; }
    }

    // Serialised by the game's JSON models as a pointer: {"className", "objectId"}.
    [JsonObject(MemberSerialization.OptIn)]
    public class ParseObject
    {
        static readonly Dictionary<string, Type> subclasses = new Dictionary<string, Type> { { "_User", typeof(ParseUser) } };
        internal readonly Dictionary<string, object> data = new Dictionary<string, object>();
        internal readonly HashSet<string> dirty = new HashSet<string>();
        internal bool hasData = true;

        protected ParseObject() : this(null) { }

        public ParseObject(string className) { ClassName = className ?? ClassNameOf(GetType()); }

        [JsonProperty("className")]
        public string ClassName { get; }

        [JsonProperty("objectId")]
        public string ObjectId { get; set; }

        public DateTime? CreatedAt { get; internal set; }

        public object this[string key]
        {
            get { return data.TryGetValue(key, out var v) ? v : throw new KeyNotFoundException("ParseObject has no value for the key " + key + "."); }
            set { data[key] = value; dirty.Add(key); }
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);

        public T Get<T>(string key) => (T)Conv(this[key], typeof(T));

        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
            => data.TryGetValue(Field(propertyName), out var v) ? (T)Conv(v, typeof(T)) : default(T);

        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null) => this[Field(propertyName)] = value;

        string Field(string property)
            => GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                   ?.GetCustomAttribute<ParseFieldNameAttribute>()?.FieldName ?? property;

        public Task SaveAsync() => ParseClient.Run(() => { ParseClient.Server.Save(this); return this; });

        public Task DeleteAsync() => ParseClient.Run(() => { ParseClient.Server.Delete(this); return this; });

        public static T Create<T>() where T : ParseObject, new() => new T();

        public static void RegisterSubclass<T>() where T : ParseObject, new() => subclasses[ClassNameOf(typeof(T))] = typeof(T);

        public static ParseQuery<ParseObject> GetQuery(string className) => new ParseQuery<ParseObject>(className);

        internal static string ClassNameOf(Type t) => t.GetCustomAttribute<ParseClassNameAttribute>()?.ClassName ?? t.Name;

        // An object of the class, as the registered subclass if there is one (else as `want`).
        internal static ParseObject New(string className, string objectId, Type want = null)
        {
            var type = subclasses.TryGetValue(className, out var t) ? t : want ?? typeof(ParseObject);
            var o = type == typeof(ParseObject) ? new ParseObject(className) : (ParseObject)Activator.CreateInstance(type, true);
            o.ObjectId = objectId;
            o.hasData = false;
            return o;
        }

        // Numbers come back from the server as long/double, lists as List<object>: convert to what the caller asks.
        internal static object Conv(object v, Type t)
        {
            if (v == null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v))
                return v;
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (v is IList list && u.IsGenericType && u.GetGenericArguments().Length == 1)
            {
                var e = u.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (var x in list)
                    result.Add(Conv(x, e));
                if (t.IsInstanceOfType(result))
                    return result;
            }
            if (u == typeof(DateTime) && v is string s)
                return ParseServer.Date(s);
            return Convert.ChangeType(v, u, CultureInfo.InvariantCulture);
        }
    }

    [ParseClassName("_User")]
    public class ParseUser : ParseObject
    {
        public ParseUser() { }

        public string Username
        {
            get { return data.TryGetValue("username", out var v) ? v as string : null; }
            set { this["username"] = value; }
        }

        public string Password { get; set; }

        public static ParseUser CurrentUser => ParseClient.Server.CurrentUser;

        public Task SignUpAsync() => ParseClient.Run(() => { ParseClient.Server.SignUp(this); return this; });

        public static Task<ParseUser> LogInAsync(string username, string password) => ParseClient.Run(() => ParseClient.Server.LogIn(username, password));

        /// <summary>
        /// This stub only clears the current user locally; the SDK's log-out also ends the session
        /// on the server.
        /// </summary>
        public static Task LogOutAsync()
        {
            ParseClient.Server.CurrentUser = null;
            return Task.CompletedTask;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        List<Func<JObject, bool>> where = new List<Func<JObject, bool>>();
        HashSet<string> includes = new HashSet<string>();
        int limit = 100;
        string orderDescending;

        public ParseQuery() : this(ParseObject.ClassNameOf(typeof(T))) { }

        internal ParseQuery(string className) { this.className = className; }

        ParseQuery<T> With(Func<JObject, bool> condition = null, string include = null, int? take = null, string order = null)
        {
            var q = (ParseQuery<T>)MemberwiseClone();
            q.where = new List<Func<JObject, bool>>(where);
            q.includes = new HashSet<string>(includes);
            if (condition != null) q.where.Add(condition);
            if (include != null) q.includes.Add(include);
            q.limit = take ?? limit;
            q.orderDescending = order ?? orderDescending;
            return q;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value) => With(r => ParseServer.Equal(r[key], ParseServer.Encode(value)));

        public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value) => With(r => ParseServer.Compare(r[key], value) <= 0);

        public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) => With(r => ParseServer.Compare(r[key], value) >= 0);

        public ParseQuery<T> WhereContains(string key, string substring) => With(r => r[key]?.Type == JTokenType.String && ((string)r[key]).Contains(substring));

        public ParseQuery<T> Include(string key) => With(include: key);

        public ParseQuery<T> Limit(int count) => With(take: count);

        public ParseQuery<T> OrderByDescending(string key) => With(order: key);

        internal ParseQuery<T> OrOf(IEnumerable<ParseQuery<T>> queries)
        {
            var all = queries.ToList();
            return new ParseQuery<T>(className).With(r => all.Any(q => q.Matches(r)));
        }

        bool Matches(JObject row) => where.All(w => w(row));

        internal List<T> Find()
        {
            var rows = ParseClient.Server.Rows(className).Where(Matches);
            if (orderDescending != null)
                rows = rows.OrderByDescending(r => r[orderDescending] as JValue);
            return rows.Take(limit).Select(r => (T)ParseClient.Server.Build(className, r, includes, typeof(T))).ToList();
        }

        public Task<IEnumerable<T>> FindAsync() => ParseClient.Run(() => (IEnumerable<T>)Find());

        public Task<T> FirstAsync()
            => ParseClient.Run(() => With(take: 1).Find().FirstOrDefault() ?? throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query."));

        public Task<T> GetAsync(string objectId) => WhereEqualTo("objectId", objectId).FirstAsync();
    }

    public static class ParseExtensions
    {
        public static Task<T> FetchAsync<T>(this T obj) where T : ParseObject
            => ParseClient.Run(() => { ParseClient.Server.Fetch(obj); return obj; });

        public static Task<T> FetchIfNeededAsync<T>(this T obj) where T : ParseObject
            => obj.hasData ? Task.FromResult(obj) : obj.FetchAsync();

        public static ParseQuery<T> Or<T>(this ParseQuery<T> source, params ParseQuery<T>[] queries) where T : ParseObject
            => source.OrOf(new[] { source }.Concat(queries));
    }

    public class ParseConfig
    {
        internal ParseConfig(JObject values) { Values = values ?? new JObject(); }

        internal JObject Values { get; }

        // The config last fetched (kept on disk like the SDK's cache), or an empty one before the first fetch.
        public static ParseConfig CurrentConfig => ParseClient.Server.Config;

        public static Task<ParseConfig> GetAsync() => ParseClient.Run(() => ParseClient.Server.Config = ParseClient.Server.ServerConfig());

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            if (!Values.TryGetValue(key, out var token))
                return false;
            try
            {
                result = typeof(T) == typeof(string) && (token.Type == JTokenType.Object || token.Type == JTokenType.Array)
                    ? (T)(object)token.ToString(Formatting.None)
                    : (T)ParseObject.Conv(ParseClient.Server.Decode(token, null, null), typeof(T));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
            => ParseClient.Run(() => (T)ParseObject.Conv(ParseClient.Server.Call(name, parameters), typeof(T)));
    }

    // The component that starts the SDK in the first scene.
    public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// This stub only logs where the server data is kept; the SDK's behaviour initialises the
        /// client with its application ID and .NET key fields.
        /// </summary>
        public virtual void Awake()
        {
            UnityEngine.Debug.Log("Parse: client ready, server data in " + ParseClient.Server.FilePath);
        }
    }
}
