// Stand-in for App Center's analytics and crash reporting (Microsoft.AppCenter.Analytics and
// .Crashes): each tracked event or error writes one line to standard output.
using System;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name)
        {
            Console.WriteLine("Analytics: " + name);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Console.WriteLine("Crashes: " + exception.Message);
        }
    }
}
