/*
 * Holds branding settings as settable properties whose defaults are never null (empty strings,
 * empty lists and white), so a record left unfilled can be read without null checks.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DesktopClient2021
{
    public class BrandingRecordBase
    {
        public string SigninMethod { get; set; } = "";
        public string Product { get; set; } = "";
        public string ProductHeader { get; set; } = "";
        public string Application { get; set; } = "";
        public string ApplicationRecognitionConfigurationTool { get; set; } = "";
        public string UsernameIdentifier { get; set; } = "";
        public string WebsiteAddress { get; set; } = "";
        public string ManualFile { get; set; } = "";
        /// <summary>
        /// Each instance gets its own list, so adding names to one record's list leaves other
        /// records unchanged.
        /// </summary>
        public List<string> CTIPluginsAllowed { get; set; } = new List<string>();
        public List<string> CTIPluginsEnabledAlways { get; set; } = new List<string>();
        public Color ColorMain { get; set; } = Color.White;
    }
}
