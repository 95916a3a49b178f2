// Plain stand-in for the game server and replacement for its client (Kanga.Server). Requests are
// answered from JSON documents in DocumentsPath (by default the documents shipped in src/Data/Server):
// the endpoint "a/b" answers with a/b.json, and an endpoint with no document answers the error callback.
// cacheToDisk responses are stored under Application.persistentDataPath.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Kanga.Utils;
using KangaObjects;
using KangaRequests;
using UnityEngine;

namespace Kanga
{
    public class AuthPlayer
    {
        public string playerId;
        public string authGameId;
    }

    public class Server : MonoBehaviour
    {
        const string PLAYER_ID_KEY = "kanga_player_id";
        const string GAME_ID_KEY = "kanga_auth_game_id";

        public static string DocumentsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data", "Server");

        public static AuthPlayer AuthDetails { get; private set; }

        static Server s_instance;

        GameSettings m_gameSettings;

        public Request lastRequest { get; private set; }

        public static T GetTypedInstance<T>() where T : Server => s_instance as T;

        /// <summary>
        /// Starts the client: registers the object types, makes a player when none is saved and
        /// fetches the game settings.
        /// </summary>
        void Awake()
        {
            s_instance = this;
            RegisterServerObjects();
            if (PlayerPrefs.GetString(PLAYER_ID_KEY, null) == null)
            {
                NewAuthPlayer();
                PlayerPrefs.SetString(PLAYER_ID_KEY, AuthDetails.playerId);
                PlayerPrefs.SetString(GAME_ID_KEY, AuthDetails.authGameId);
            }
            else
            {
                AuthDetails = new AuthPlayer { playerId = PlayerPrefs.GetString(PLAYER_ID_KEY), authGameId = PlayerPrefs.GetString(GAME_ID_KEY) };
            }
            FetchGameSettings();
        }

        void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }

        public virtual void RegisterServerObjects()
        {
            ServerObjectFactory.RegisterType<GameSettings>("game");
        }

        protected virtual void NewAuthPlayer()
        {
            AuthDetails = new AuthPlayer { playerId = Guid.NewGuid().ToString() };
        }

        protected virtual void ProcessUpdateAvailable()
        {
            Debug.Log("update available: this client " + Application.version + " is below " + m_gameSettings.lowestClientVersion);
        }

        public GameSettings GetGameSettings() => m_gameSettings;

        /// <summary>
        /// Fetches the "game" settings object, keeps it and raises GameSettingsUpdated.
        /// </summary>
        public void FetchGameSettings()
        {
            QueueRequest(new Request { method = "GET", endpoint = "game" }, "settings", null, response =>
            {
                m_gameSettings = response.objects.OfType<GameSettings>().First();
                KangaEvents.SendGameSettingsUpdated();
                if (Version.Parse(m_gameSettings.lowestClientVersion) > Version.Parse(Application.version))
                {
                    ProcessUpdateAvailable();
                }
            }, null, 0);
        }

        public void QueueRequest(Request request, string requestGroupId, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback, long cacheTimeOut)
        {
            lastRequest = request;
            string cacheFile = Path.Combine(Application.persistentDataPath, "kanga_cache", request.endpoint + ".json");
            if (request.hitCacheSearch != null && File.Exists(cacheFile) && (DateTime.UtcNow - File.GetLastWriteTimeUtc(cacheFile)).TotalMilliseconds <= cacheTimeOut)
            {
                cacheCallback?.Invoke(ServerObjectFactory.Parse(File.ReadAllText(cacheFile)));
            }

            string document = Path.Combine(DocumentsPath, request.endpoint + ".json");
            if (!File.Exists(document))
            {
                errorCallback?.Invoke(new Hashtable { { "error", "not_found" }, { "endpoint", request.endpoint } });
                return;
            }
            string json = File.ReadAllText(document);
            if (request.cacheToDisk)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                File.WriteAllText(cacheFile, json);
            }
            successCallback?.Invoke(ServerObjectFactory.Parse(json));
        }
    }
}
