/*
 * Builds the branding record the client uses: fixed product names, plugin file lists and a main
 * color.
 */
using System.Drawing;

namespace DesktopClient2021
{
	public class BrandingRecord : BrandingRecordBase
	{
		public static BrandingRecord ActiveSettings()
		{
			return new BrandingRecord
			{
                SigninMethod = "",
				Product = "Telderel",
				ProductHeader = "PelveVio",
				Application = "PelveVio Client",
				ApplicationRecognitionConfigurationTool = "PelveVio Recognition Configuration Tool",
				UsernameIdentifier = "Email",
				WebsiteAddress = "",
				ManualFile = "",
				CTIPluginsAllowed = {
					"PluginTelderel.dll",
					"PluginAndroid.dll"
				},
				CTIPluginsEnabledAlways = {
					"PluginTelderel.dll"
				},
				ColorMain = Color.FromArgb(229, 0, 50)
			};
		}
	}
}
