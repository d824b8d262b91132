// Stand-in for Fabric's Answers and Crashlytics: accepts the calls and sends nothing; the user keys that
// Crashlytics would attach to a report are kept.
using System.Collections.Generic;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null) { }

        public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null) { }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null) { }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static string UserIdentifier { get; private set; }
        public static string UserName { get; private set; }

        public static void SetUserIdentifier(string identifier) { UserIdentifier = identifier; }

        public static void SetUserName(string name) { UserName = name; }
    }
}
