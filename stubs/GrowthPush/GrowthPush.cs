// Stand-in for the GrowthPush push-notification SDK: accepts the calls and sends nothing; it keeps the
// application it was set up for and the tags set on the device.
using System.Collections.Generic;

public class GrowthPush
{
    public enum Environment
    {
        Unknown,
        Development,
        Production,
    }

    static readonly GrowthPush instance = new GrowthPush();

    readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    public string ApplicationId { get; private set; }
    public Environment CurrentEnvironment { get; private set; }

    public static GrowthPush GetInstance()
    {
        return instance;
    }

    public void Initialize(string applicationId, string credentialId, Environment environment)
    {
        ApplicationId = applicationId;
        CurrentEnvironment = environment;
    }

    public void RequestDeviceToken(string senderId) { }

    public void TrackEvent(string name, string value = "") { }

    public void SetTag(string name, string value = "")
    {
        tags[name] = value;
    }
}
