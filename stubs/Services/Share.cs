// Stand-in for the social network's share dialog: it writes what it was given to the log.
using UnityEngine;

namespace Services
{
    public static class Share
    {
        public static void Post(string text, string link)
        {
            Debug.Log("[Share] " + text + (string.IsNullOrEmpty(link) ? "" : " " + link));
        }
    }
}
