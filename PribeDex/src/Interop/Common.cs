using System;
using System.Net;
using System.Net.Cache;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Geometry;
using System.Runtime.Serialization.Json;

namespace PribeDex.Interop;

public class Common
{
    #region public Data
    /// <summary>
    /// Returns a new array with s appended; the input array is not modified.
    /// </summary>
    public static string[] Summarize(string[] array, string s)
    {
        var output = new string[array.Length + 1];
        int i = 0;
        for (; i < array.Length; ++i)
            output[i] = array[i];
        output[i] = s;
        return output;
    }



    /// <summary>
    /// Wraps func inside a try-catch block and catches any possible exception, thereby returning null.
    /// </summary>
    /// <typeparam name="T">The return type of the given function</typeparam>
    /// <param name="func">The function which might return a null reference, we are otherwise not able to return any null references from our own function.</param>
    /// <returns>The output of func if it does not throw, otherwise null is returned.</returns>
    private static T TryNull<T>(Func<T> func) where T : class
    {
        try
        {
            return func();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// True if any string in left contains any string in right, ignoring case; an empty right list
    /// gives false.
    /// </summary>
    public static bool ContainsText(List<string> left, List<string> right) => left.Any(x => right.Any(s => x.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0));

    /// <summary>
    /// Used for downloading a single file of known extension and from a given path.
    /// </summary>
    /// <param name="webPath">The web path of where the file is located.</param>
    /// <param name="localPath">The path to and name of the file to be stored. Notice that the full filename is included.</param>
    public static void DownloadFile(string webPath, string localPath)
    {
        var client = new WebClient();

        //Avoid caching. Append Utc ticks to the URL.
        RequestCachePolicy noCachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
        client.CachePolicy = noCachePolicy;

        // These are .NET ticks, counted in 100 ns units since year 1, not a Unix timestamp. They
        // only serve to make the URL unique.
        long unixTimestamp = DateTime.UtcNow.Ticks;

        // The query is appended with "?", so a webPath that already has a query string gets a
        // second "?".
        client.DownloadFile(webPath + "?" + unixTimestamp.ToString(), localPath);
    }

    #endregion

    #region public Classes
    public class IniFile
    {
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key)
        {
            // Values longer than 254 characters are truncated, since the buffer size includes the
            // terminating null.
            StringBuilder temp = new StringBuilder(255);
            // A missing key or section returns an empty string.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }

    #endregion
}
