// Part of the plain stand-in of the Unity engine: WWW and WWWForm, over real HTTP (HttpClient).
// The request starts when the WWW is made; isDone turns true when it has finished.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine;

public sealed class WWWForm
{
    private readonly StringBuilder m_Body = new StringBuilder();

    public void AddField(string fieldName, string value)
    {
        if (m_Body.Length > 0)
        {
            m_Body.Append('&');
        }
        m_Body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
    }

    public void AddField(string fieldName, int i)
    {
        AddField(fieldName, i.ToString());
    }

    // application/x-www-form-urlencoded.
    public byte[] data => Encoding.UTF8.GetBytes(m_Body.ToString());

    public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
}

public sealed class WWW
{
    // Cookies are not managed here: the game sends its own COOKIE header.
    private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false });

    private volatile bool m_Done;
    private byte[] m_Bytes = new byte[0];
    private string m_Error;
    private Dictionary<string, string> m_Headers = new Dictionary<string, string>();

    public WWW(string url)
    {
        Start(new HttpRequestMessage(HttpMethod.Get, url));
    }

    public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

    // Posts postData with the given headers (a COOKIE header goes out as Cookie).
    public WWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, url);
        request.Content = new ByteArrayContent(postData ?? new byte[0]);
        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
        if (headers != null)
        {
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    request.Content.Headers.Remove(h.Key);
                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                else
                {
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
        }
        Start(request);
    }

    public bool isDone => m_Done;

    // Empty, never null, until done and on failure.
    public byte[] bytes => m_Bytes;

    public string text => Encoding.UTF8.GetString(m_Bytes);

    // Null on success; a message for a failed connection or an HTTP status of 400 or more.
    public string error => m_Error;

    // Upper-case names, e.g. "SET-COOKIE".
    public Dictionary<string, string> responseHeaders => m_Headers;

    private void Start(HttpRequestMessage request)
    {
        Task.Run(async () =>
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    var headers = new Dictionary<string, string>();
                    foreach (var h in response.Headers)
                    {
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    foreach (var h in response.Content.Headers)
                    {
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    m_Headers = headers;
                    if ((int)response.StatusCode >= 400)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    else
                    {
                        m_Bytes = body;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            finally
            {
                request.Dispose();
                m_Done = true;
            }
        });
    }
}
