// Stand-in for the Facebook SDK (Facebook.Unity): sign-in and social calls answered from a local JSON file
// named by the setting FB_STANDIN_FILE (default: facebook.json beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface IAppLinkResult : IResult { string Url { get; } }

    class Result : IGraphResult, IShareResult, IAppRequestResult, IAppLinkResult
    {
        public Result(string raw) { RawResult = raw; }
        public string Error { get; set; }
        public string RawResult { get; }
        /// <summary>
        /// Always false here, so a caller never sees a cancel; the SDK reports true when the user
        /// closes a dialog without finishing.
        /// </summary>
        public bool Cancelled => false;
        public IDictionary<string, object> ResultDictionary =>
            RawResult == null ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(RawResult);
        public Texture2D Texture { get; set; }
        public string Url { get; set; }
    }

    public static class FB
    {
        static string FilePath => Environment.GetEnvironmentVariable("FB_STANDIN_FILE") is string f && f.Length > 0
            ? f : Path.Combine(AppContext.BaseDirectory, "facebook.json");

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        static HideUnityDelegate _onHideUnity;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            _onHideUnity = onHideUnity;
            onInitComplete?.Invoke();
        }

        // As where the SDK's dialogs cover the game (a web page): the game is hidden, then shown again when the dialog closes.
        static void Dialog()
        {
            _onHideUnity?.Invoke(false);
            _onHideUnity?.Invoke(true);
        }

        /// <summary>
        /// Both login calls ignore the permissions, always log in, and pass a plain IResult with a
        /// fixed token string. The SDK asks the user and passes an ILoginResult carrying an
        /// AccessToken.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<IResult> callback = null) => LogIn(callback);
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<IResult> callback = null) => LogIn(callback);

        static void LogIn(FacebookDelegate<IResult> callback)
        {
            Dialog();
            IsLoggedIn = true;
            callback?.Invoke(new Result("{\"access_token\":\"stand-in\"}"));
        }

        public static void LogOut() { IsLoggedIn = false; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string path = query.Split('?')[0];
            string[] parts = path.Trim('/').Split('/');
            Result r = new Result(null);
            try
            {
                // A picture request gives a blank 128×128 texture whether or not anyone is logged
                // in; the SDK downloads the user's real picture.
                if (method == HttpMethod.GET && parts.Length == 2 && parts[1] == "picture")
                    r = new Result("") { Texture = new Texture2D(128, 128) };
                else if (!IsLoggedIn)
                    r.Error = "Not logged in";
                else if (method == HttpMethod.GET && path == "/me")
                {
                    JObject me = (JObject)Load()["me"];
                    r = new Result(new JObject { ["first_name"] = me["first_name"], ["id"] = me["id"] }.ToString(Formatting.None));
                }
                else if (method == HttpMethod.GET && parts.Length == 2 && parts[0] != "me" && parts[1] == "scores")
                {
                    JObject db = Load();
                    JObject me = (JObject)db["me"];
                    var users = ((JArray)db["friends"]).Select(u => (u["name"], u["id"], u["score"]))
                        .Append((me["first_name"], me["id"], me["score"]));
                    var data = users.OrderByDescending(u => (int?)u.Item3 ?? 0).Select(u => new JObject
                        { ["score"] = (int?)u.Item3 ?? 0, ["user"] = new JObject { ["name"] = u.Item1, ["id"] = u.Item2 } });
                    r = new Result(new JObject { ["data"] = new JArray(data) }.ToString(Formatting.None));
                }
                else if (method == HttpMethod.POST && path == "/me/scores" && formData != null && formData.ContainsKey("score"))
                {
                    JObject db = Load();
                    db["me"]["score"] = int.Parse(formData["score"]);
                    File.WriteAllText(FilePath, db.ToString(Formatting.Indented));
                    r = new Result("{\"success\":true}");
                }
                else
                    r.Error = "Unknown request: " + method + " " + query;
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is FormatException)
            {
                r = new Result(null) { Error = e.Message };
            }
            callback?.Invoke(r);
        }

        static JObject Load() => JObject.Parse(File.ReadAllText(FilePath));

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            // A fixed link is always returned, whereas the SDK answers with the link the app was
            // opened from.
            const string url = "https://fb.me/100000000000000";
            callback?.Invoke(new Result("{\"url\":\"" + url + "\"}") { Url = url });
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Dialog();
            Debug.Log("Facebook: shared \"" + linkName + "\" " + link);
            callback?.Invoke(new Result("{\"id\":\"100000000000001_1\"}"));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Dialog();
            Debug.Log("Facebook: invited friends: " + message);
            callback?.Invoke(new Result("{\"request\":\"300000000000001\"}"));
        }
    }
}
