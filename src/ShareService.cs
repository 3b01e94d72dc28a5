/*
 * Builds share links for the Facebook feed dialog, the Twitter intent, Google+ and VK, and opens
 * each one with Application.OpenURL. Every link points to the Google Play URL. Apart from
 * Facebook, the text is first prefixed with the hashtags. Text over each service's limit is cut
 * and ends in "...".
 */
using UnityEngine;

public class ShareService : MonoBehaviour
{
    const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
    private const string FB_SHARE_URL = "http://www.facebook.com/dialog/feed";
	// You will have to replace the icon url with the URL of an image to one of YOUR screenshots
    private const string ICON_URL = "https://files.example/icon_mp_144.png";
    private const string GooglePlayUrl = "http://app.example/g";
    private const string AppStoreUrl = "http://app.example/a";

    private const string HashTag = "#catsvsbirds #DraleDor\n";

    private static string AppName
    {
        get { return ("Cats vs Birds"); }
    }

    /// <summary>
    /// Returns the Google Play link for every service.
    /// </summary>
    private static string GetMobileAppUrl
    {
        get
        {

            return GooglePlayUrl;
        }
    }

    /// <summary>
    /// A description over 300 characters is cut to 296 and given "..."; for example, a
    /// 500-character description becomes 299 characters.
    /// </summary>
    public void ShareFB(string description)
    {
        int charLimit = 300;

        if (description.Length > charLimit)
        {
            description = description.Substring(0, charLimit - 4) + "...";

        }

        Application.OpenURL(FB_SHARE_URL +
                            "?app_id=" + FB_APP_ID +
                            "&link=" + WWW.EscapeURL(GetMobileAppUrl) +
                            "&name=" + WWW.EscapeURL(AppName) +
                            "&caption=" + WWW.EscapeURL(AppName) +
                            "&description=" + WWW.EscapeURL(description) +
                            "&redirect_uri=" + WWW.EscapeURL("http://facebook.com"));
    }

    public void ShareTW(string text)
    {
        text = HashTag + " " + text;
        // The combined length of text and link is kept to 140. When it is over, the text keeps 140
        // minus the link length minus 6 characters, then gets "...".
        if (text.Length + GetMobileAppUrl.Length > 140)
        {
		    text = text.Substring(0, (140 - GooglePlayUrl.Length - 6)) + "...";
        }
        // The related parameter is sent empty and the language is fixed to ru.
        Application.OpenURL("http://twitter.com/intent/tweet?text=" +
                            WWW.EscapeURL(text) + "&url=" +
                            WWW.EscapeURL(GetMobileAppUrl) +
                            "&related=" + "&lang=" + WWW.EscapeURL("ru"));
    }

    /// <summary>
    /// After the hashtag prefix, text over 350 characters is cut to 346 plus "...", giving 349.
    /// </summary>
    public void ShareGooglePlus(string text)
    {
        int charLimit = 350;

        text = HashTag + " " + text;

        if (text.Length > charLimit)
        {
            text = text.Substring(0, charLimit - 4) + "...";

        }

        Application.OpenURL("http://plus.google.com/share?url=" +
                            WWW.EscapeURL(GetMobileAppUrl) +"&title="+
                            WWW.EscapeURL(AppName) +
                            "&description=" + 
                            WWW.EscapeURL(text)+
                            "&noparse=true");
    }

    /// <summary>
    /// Unlike the other share methods this one is static, so it can be called without a component
    /// instance. Trimming works the same way as in ShareGooglePlus.
    /// </summary>
    public static void ShareVK(string text)
    {
        int charLimit = 350;

        text = HashTag + " " + text;

        if (text.Length > charLimit)
        {
            text = text.Substring(0, charLimit - 4) + "...";

        }

        Application.OpenURL("http://vk.com/share.php?url=" +
                            WWW.EscapeURL(GetMobileAppUrl) + "&title=" +
                            WWW.EscapeURL(AppName) +
                            "&description=" +
                            WWW.EscapeURL(text)+ "&noparse=true");
    }
}
