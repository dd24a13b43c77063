/*
 * Checks that BrandingRecord.ActiveSettings returns the expected application and product names,
 * sign-in identifier, allowed and always-enabled plugin DLLs, and main colour.
 */
using System.Drawing;
using DesktopClient2021;
using Xunit;

namespace Tests
{
    public class BrandingRecordTests
    {
        [Fact]
        public void ActiveSettingsGiveTheClientsBranding()
        {
            BrandingRecord lBranding = BrandingRecord.ActiveSettings();

            Assert.Equal("PelveVio Client", lBranding.Application);
            Assert.Equal("Telderel", lBranding.Product);
            Assert.Equal("Email", lBranding.UsernameIdentifier);
            // Assert.Equal compares these sequences in order, so listing the same DLLs in another
            // order fails.
            Assert.Equal(new[] { "PluginTelderel.dll", "PluginAndroid.dll" }, lBranding.CTIPluginsAllowed);
            Assert.Equal(new[] { "PluginTelderel.dll" }, lBranding.CTIPluginsEnabledAlways);
            Assert.Equal(Color.FromArgb(229, 0, 50), lBranding.ColorMain);
        }
    }
}
