using System;

namespace Minerel
{
    /// <summary>
    /// Server endpoints for each preset. Environment holds one entry from the moment the static
    /// constructor has run.
    /// </summary>
    public static class EnvironmentSetting
    {
        public enum PresetType
        {
            Production,
            Staging,
            Sandbox,
            SandNext,
            Dev,
            Feature,
            Local,
        }

        public const PresetType DefaultPreset = PresetType.Production;

        public struct EnvironmentSet
        {
            public PresetType preset;
            public string gameServerUrl;
            public string assetServerUrl;
            public string webServerUrl;
            public string contactUrl;
            public int signaturePort;
        }
        
        private static readonly EnvironmentSet[] environments = new EnvironmentSet[]
        {
            new EnvironmentSet
            {
                preset = PresetType.Production,
                gameServerUrl = "https://api.game.example",
                assetServerUrl = "http://assets.example",
                webServerUrl = "https://webassets.example/production",
                contactUrl = "https://support.example/faq",
                signaturePort = 3001,
            },
            new EnvironmentSet
            {
                preset = PresetType.Local,
                gameServerUrl = "http://127.0.0.1:8080",
                assetServerUrl = "http://127.0.0.1:8080/assets",
                webServerUrl = "http://127.0.0.1:8080/web",
                contactUrl = "http://127.0.0.1:8080/contact",
                signaturePort = 8080,
            },
        };

        static EnvironmentSetting()
        {
            SetPreset(PresetType.Production);
        }

        public static EnvironmentSet Environment { get; private set; }

        /// <summary>
        /// An unknown preset falls back to Production, and then to the first entry, so the table
        /// must not be empty.
        /// </summary>
        public static void SetPreset(PresetType preset)
        {
            int index = Array.FindIndex(environments, e => e.preset == preset);
            if (index < 0)
                index = Array.FindIndex(environments, e => e.preset == PresetType.Production);
            Environment = index >= 0 ? environments[index] : environments[0];
        }
    }

} // namespace Minerel
