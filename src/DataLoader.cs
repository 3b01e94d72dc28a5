/*
 * Loads text and objects either from Resources, mirrored as JSON files in persistent data, or over
 * the network, and announces each result through one of three static events keyed by an id. The
 * Instance property creates a host GameObject on first use. LoadAssetFromResourses prefers the
 * bundled resource, refreshes the persisted copy when its text differs, and falls back to the
 * persisted file when there is no resource. LoadAssetFromWWW first probes connectivity with a
 * blocking HTTP request, records the outcome in IsHaveInternet, and starts the download coroutine
 * only when the probe passes.
 */
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;

public class DataLoader : MonoBehaviour
{
    public static DataLoader Instance
    {
        get
        {
            // Created lazily on first access; later reads reuse mInstance.
            if (mInstance == null)
            {
                GameObject go = new GameObject();
                go.name = "DataLoader";
                mInstance = go.AddComponent<DataLoader>();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// aType tells subscribers how to read lObject; StartLoadAsset raises this event only for Text.
    /// </summary>
    public delegate void LoadHandler(string id, object lObject, LoadAssetType aType);

    public delegate void LocalLoadHandler(string id, string data);

    public delegate void LocalObjectLoadHandler(string id, Object obj);

    /// <summary>
    /// Static events outlive any single instance; each raise below is skipped when nobody has
    /// subscribed.
    /// </summary>
    public static event LoadHandler onAssetLoaded;

    public static event LocalLoadHandler onLocalTextAssetLoaded;

    public static event LocalObjectLoadHandler onLocalObjectAssetLoaded;

    public enum LoadAssetType
    {
        Text = 0,
        Image = 1,
        Movie = 2,
        AssetBundle = 3,
        AudioClip = 4,
    }

    private static DataLoader mInstance = null;

    /// <summary>
    /// Updated by every LoadAssetFromWWW call.
    /// </summary>
    public bool IsHaveInternet;

    public void LoadAssetFromWWW(string id, string url, LoadAssetType aType)
    {
        // проверяем интернет подключение
        string answer = GetHtmlFromUri("http://google.com");

        // An empty answer means the request failed or had a non-2xx status; the marker text must
        // also be present, and it is searched for only in the first 80 characters GetHtmlFromUri
        // returns.
        if (answer == string.Empty)
        {
            IsHaveInternet = false;
        }
        else if (!answer.Contains("schema.org/WebPage"))
        {
            IsHaveInternet = false;
        }
        else
        {
            IsHaveInternet = true;
            StartCoroutine(StartLoadAsset(id, url, aType));
        }
    }

    public void LoadAssetFromResourses(string id)
    {
        Object text = Resources.Load<Object>(id);
        // Read up front; it is an empty string when no persisted file exists.
        string savedData = LoadTextFileFromPersistentDataPath(id);

        if (text != null)
        {
            // Text assets that are not empty are raised as text; other objects are raised as objects.
            if (text is TextAsset && text.ToString().Length > 0)
            {
                // A resource that differs from the persisted copy, or has none, is saved and
                // raised; otherwise the persisted text, equal to it, is raised. On a first run
                // with no file, the bundled text is saved and sent.
                if (string.IsNullOrEmpty(savedData) || !text.ToString().Equals(savedData))
                {
                    SaveJsonFileToPersistentDataPath(id, text.ToString());

                    if (onLocalTextAssetLoaded != null)
                    {
                        onLocalTextAssetLoaded(id, text.ToString());
                    }
                }
                else
                {
                    if (onLocalTextAssetLoaded != null)
                    {
                        onLocalTextAssetLoaded(id, savedData);
                    }
                }
            }
            else
            {
                if (onLocalObjectAssetLoaded != null)
                {
                    onLocalObjectAssetLoaded(id, text);
                }
            }
        }
        else
        {
            // With no resource, only the persisted file can answer; nothing is raised when it is
            // missing or empty.
            string loadText = LoadTextFileFromPersistentDataPath(id);

            if (string.IsNullOrEmpty(loadText))
                return;
            if (onLocalTextAssetLoaded != null)
            {
                onLocalTextAssetLoaded(id, loadText);
            }
        }
    }

    private string LoadTextFileFromPersistentDataPath(string id)
    {
        string sData = string.Empty;
        // Files live at persistentDataPath/id.json, the same pattern used by the save and
        // existence checks.
        string sPath = Application.persistentDataPath + "/" + id + ".json";

        if (!File.Exists(sPath))
        {
            // A missing file and an empty file both come back as an empty string.
            return string.Empty;
        }
        using (FileStream fileStream = new FileStream(sPath, FileMode.Open))
        {
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream))
            {
                sData = streamReader.ReadToEnd();
            }
        }

        return sData;
    }

    public void SaveJsonFileToPersistentDataPath(string id, string text)
    {
        string sPath = Application.persistentDataPath + "/" + id + ".json";
        Debug.Log("sPath:" + sPath);
        // FileMode.Create replaces any existing file with the new text.
        using (FileStream fileStream = new FileStream(sPath, FileMode.Create))
        {
            using (StreamWriter streamWriter = new StreamWriter(fileStream))
            {
                streamWriter.Write(text);
            }
        }

        // Reads the file straight back to log what was written.
        Debug.Log("savedData:" + LoadTextFileFromPersistentDataPath(id));
    }

    public bool IsHaveStoreItemsFileInPersistentDataPath(string id)
    {
        string sPath = Application.persistentDataPath + "/" + id + ".json";
        return File.Exists(sPath);
    }

    private IEnumerator StartLoadAsset(string id, string url, LoadAssetType aType)
    {
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return www;

        if (onAssetLoaded != null)
        {
            // Only the Text case raises an event; for every type the WWW is disposed afterwards.
            switch (aType)
            {
                case LoadAssetType.Text:
                    {
                        onAssetLoaded(id, www.text, aType);
                    }
                    break;
            }
        }
        www.Dispose();
    }

    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Accepts status codes 200 through 298.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        // A single Read of up to 80 characters; every slot of the array is
                        // appended, so a successful answer is always 80 characters long, with
                        // unfilled slots left as the null character.
                        char[] cs = new char[80];
                        sr.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            // Any exception, including network failure, yields the empty string that
            // LoadAssetFromWWW treats as offline.
            return string.Empty;
        }

        return html;
    }

    public T GetJsonData<T>(string text)
    {
        return JsonUtility.FromJson<T>(text);
    }
}
