// Stand-in for Unity's Android bridge (com.unity3d.player.UnityPlayer), written for this project;
// not the real thing. It only carries what BxAds.cs and the plugin stand-in use.
using System;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        // BxAds.cs reads this with GetStatic<AndroidJavaObject>("currentActivity")
        // and then calls getApplicationContext on it.
        public static readonly object currentActivity = new Activity();

        // Queues a SendMessage to that GameObject for the start of the next frame.
        public static void UnitySendMessage(string objectName, string methodName, string argument)
        {
            Console.WriteLine("[plugin] UnitySendMessage(" + objectName + ", " + methodName + ", " + argument + ")");
            UnityEngine.Host.QueueMessage(objectName, methodName, argument);
        }

        public sealed class Activity
        {
            private readonly Context _context = new Context();

            public Context getApplicationContext()
            {
                return _context;
            }

            public override string ToString() { return "Activity (stand-in)"; }
        }

        public sealed class Context
        {
            public override string ToString() { return "Context (stand-in)"; }
        }
    }
}
