/*
 * Checks that setting the Feature preset, which has no entry of its own, leaves the environment on
 * the Production preset.
 */
using Minerel;
using Xunit;

namespace Minerel.Tests
{
    public class EnvironmentSettingTests
    {
        [Fact]
        public void PresetWithoutEntryFallsBackToProduction()
        {
            EnvironmentSetting.SetPreset(EnvironmentSetting.PresetType.Feature);
            Assert.Equal(EnvironmentSetting.PresetType.Production, EnvironmentSetting.Environment.preset);
        }
    }
}
