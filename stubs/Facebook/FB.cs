// Stand-in for the Facebook SDK for Unity (6.x): FB in the global namespace with the members the game calls
// (UserId, API), FBResult, FacebookDelegate and Facebook.HttpMethod. Not the real SDK: nothing logs into
// Facebook. The host sets who is logged in (UserId) and where Graph calls go (GraphUrl, the stand-in game
// server's graph endpoint); FB.API makes the call there for real, with the user id as its access token, and
// calls back when the answer is in. With no GraphUrl a call fails at once.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { POST }
}

/// <summary>What a Graph call answered: the reply's text, or the error.</summary>
public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public delegate void FacebookDelegate(FBResult result);

public static class FB
{
    /// <summary>The logged-in Facebook user's id; empty when nobody is.</summary>
    public static string UserId { get; set; } = string.Empty;

    /// <summary>The Graph API's base address (no trailing slash); not Facebook's own.</summary>
    public static string GraphUrl { get; set; }

    /// <summary>
    /// A Graph call: query is the path ("/me/..."), posted with formData as a form.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        FBResult result;
        if (string.IsNullOrEmpty(GraphUrl))
        {
            result = new FBResult(string.Empty, "no Graph server");
        }
        else
        {
            var form = new WWWForm();
            form.AddField("access_token", UserId);
            if (formData != null)
            {
                foreach (var field in formData) form.AddField(field.Key, field.Value);
            }
            WWW www = new WWW(GraphUrl + query, form);
            result = new FBResult(www.text, www.error);
        }
        if (callback != null) callback(result);
    }
}
