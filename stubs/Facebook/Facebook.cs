// Stand-in for the Facebook SDK, a sign-in service: it only logs that it started.
using Hive;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FacebookHostExtensions
    {
        public static HostBuilder AddFacebook(this HostBuilder builder)
        {
            return builder.Add(() => Debug.Log("Facebook: initialised"));
        }
    }
}
