// Replacement for the maker's server client (Kanga): server objects filled from JSON by key, the
// factory that builds them by type key, requests and their options.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;

namespace Kanga
{
    /// <summary>
    /// An object the server sends. AddMappings binds each field to a key of the object's JSON; a key
    /// the JSON leaves out keeps the field as it was.
    /// </summary>
    public abstract class ServerObjectBase
    {
        JsonElement m_json;

        protected abstract void AddMappings();

        internal void Populate(JsonElement json)
        {
            m_json = json;
            AddMappings();
        }

        protected void AddMapping<T>(string key, Expression<Func<T>> field, bool required)
        {
            if (m_json.TryGetProperty(key, out JsonElement value))
            {
                ((FieldInfo)((MemberExpression)field.Body).Member).SetValue(this, Read(value, typeof(T)));
            }
        }

        static object Read(JsonElement json, Type type)
        {
            if (typeof(ServerObjectBase).IsAssignableFrom(type))
            {
                ServerObjectBase obj = (ServerObjectBase)Activator.CreateInstance(type);
                obj.Populate(json);
                return obj;
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), json.GetArrayLength());
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Read(json[i], type.GetElementType()), i);
                }
                return array;
            }
            return json.Deserialize(type);
        }
    }

    public static class ServerObjectFactory
    {
        static readonly Dictionary<string, Func<ServerObjectBase>> s_types = new Dictionary<string, Func<ServerObjectBase>>();

        public static void RegisterType<T>(string key) where T : ServerObjectBase, new()
        {
            s_types[key] = () => new T();
        }

        /// <summary>
        /// Builds the objects of a response: each element of the JSON array names its type key under
        /// "type"; elements of unregistered types are skipped.
        /// </summary>
        internal static ResponseObjectHandler Parse(string json)
        {
            ResponseObjectHandler handler = new ResponseObjectHandler();
            foreach (JsonElement element in JsonDocument.Parse(json).RootElement.EnumerateArray())
            {
                if (s_types.TryGetValue(element.GetProperty("type").GetString(), out Func<ServerObjectBase> create))
                {
                    ServerObjectBase obj = create();
                    obj.Populate(element);
                    handler.objects.Add(obj);
                }
            }
            return handler;
        }
    }

    /// <summary>
    /// A document of server objects, as the client opens one when it registers its object types.
    /// </summary>
    public class ServerObjectDocument
    {
    }

    /// <summary>
    /// The objects a response holds.
    /// </summary>
    public class ResponseObjectHandler
    {
        public readonly List<ServerObjectBase> objects = new List<ServerObjectBase>();
    }
}

namespace KangaObjects
{
    /// <summary>
    /// The settings every game shares; a game's own settings extend it.
    /// </summary>
    public class GameSettings : Kanga.ServerObjectBase
    {
        public string lowestClientVersion = "0";

        protected override void AddMappings()
        {
            AddMapping<string>("lowestClientVersion", () => lowestClientVersion, false);
        }
    }
}

namespace Kanga.Utils
{
    public static class KangaEvents
    {
        public static event Action GameSettingsUpdated;

        internal static void SendGameSettingsUpdated() => GameSettingsUpdated?.Invoke();
    }
}

namespace KangaRequests
{
    public class Request
    {
        public class RequestData
        {
            public readonly Hashtable args = new Hashtable();
        }

        public string method;
        public string endpoint;
        public bool cacheToDisk;
        /// <summary>
        /// When set, a stored response for the endpoint within the cache time-out goes to the cache callback.
        /// </summary>
        public CacheSearchCriteria hitCacheSearch;
        public readonly RequestData requestData = new RequestData();
    }

    public class CacheSearchCriteria
    {
    }

    /// <summary>
    /// Options of a request: its group, how long a stored response counts (milliseconds) and its
    /// query arguments.
    /// </summary>
    public class BaseOptions
    {
        public string requestGroupId;
        public long cacheTimeOut;
        public readonly Hashtable args = new Hashtable();

        public virtual void UpdateArgs(Hashtable requestArgs)
        {
            foreach (DictionaryEntry entry in args)
            {
                requestArgs[entry.Key] = entry.Value;
            }
        }
    }
}
