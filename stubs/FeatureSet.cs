// Stand-in for the host framework's Utility.FeatureSet: the id, short name, item names and data
// versions of the corridor-mode feature.

namespace Utility
{
    public static class FeatureSet
    {
        public static class CorridorMode
        {
            public const string FeatureId = "CorridorMode";
            public const string ShortName = "Corridor";

            public const string NormalLevel = "NormalLevel";
            public const string BackgroundLevel = "BackgroundLevel";
            public const string FadeTime = "FadeTime";
            public const string ProlongTime = "ProlongTime";
            public const string ActivationTime = "ActivationTime";
            public const string FadeDelayTime = "FadeDelayTime";
            public const string Enabled = "Enabled";

            // Stored data starts at version 1; these are the versions after it.
            public const int VersionInitial = 2;
            public const int VersionFadeInDelayTimeSeparate = 3;
            public const int VersionAlwaysEnabled = 4;
        }
    }
}
