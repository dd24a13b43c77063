/*
 * Shows a host driving a plugin from start to stop. ExamplePlugin answers the abstract hooks of
 * PluginBase with fixed values, while Main reaches it only through ICTIPlugin, whose members call
 * those hooks. After printing the active branding, Main attaches console handlers to six plugin
 * events before any call that raises them. It then starts, signs in, enables, calls, configures,
 * disables and stops the plugin, echoing each event as a console line. The first argument is the
 * number dialled, and further arguments become portal setting lines.
 */
using DesktopClient2021;
using Plugin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Example
{
    /// <summary>
    /// The smallest plugin; a real one is its own DLL that the host loads.
    /// </summary>
    public class ExamplePlugin : PluginBase
    {
        protected override void Activate()
        {
            // CommaText joins the portal lines with commas, quoting any line that holds a space.
            LogInfo("Connecting with portal settings " + mPortalSettings.CommaText);
            StateChanged();
        }

        protected override void Deactivate()
        {
            LogInfo("Disconnecting");
            StateChanged();
        }

        /// <summary>
        /// Connected mirrors Enabled, so each printed state line shows Enabled as it stands when
        /// StateChanged fires.
        /// </summary>
        protected override bool GetConnected()
        {
            return Enabled;
        }

        protected override string GetDescription()
        {
            return "Example plugin";
        }

        protected override int GetDeviceCount()
        {
            return 1;
        }

        protected override string GetDeviceId(int aIndex)
        {
            return "Device" + aIndex;
        }

        protected override string GetName()
        {
            return "Example";
        }

        /// <summary>
        /// Reads the number as a name in the portal settings, so an argument 0456=Sales names a
        /// call to 0456 Sales.
        /// </summary>
        protected override string GetNumberName(string aNumber)
        {
            return mPortalSettings.GetValue(aNumber);
        }

        public override void ShowConfiguration()
        {
            UserSettingsChanged();
        }

        public override void MakeCall(string aNumber, string aDeviceId)
        {
            base.MakeCall(aNumber, aDeviceId);
            string lName = NumberName(aNumber);
            // The dialled number fills both the lookup and caller number, while device name and
            // both DDI fields stay empty.
            PerformNewCall(aNumber, aNumber, lName, aDeviceId, "", "", "", DateTime.Now);
            ShowNotification("Call", lName, 0);
        }
    }

    public class Program
    {
        public static void Main(string[] aArgs)
        {
            BrandingRecord lBranding = BrandingRecord.ActiveSettings();
            Console.WriteLine(lBranding.Application + " (" + lBranding.Product + "), signs in by " + lBranding.UsernameIdentifier);
            Console.WriteLine("Plugins allowed: " + string.Join(", ", lBranding.CTIPluginsAllowed) + "; always enabled: " + string.Join(", ", lBranding.CTIPluginsEnabledAlways));
            Console.WriteLine("Main colour: " + lBranding.ColorMain);

            ICTIPlugin lPlugin = new ExamplePlugin();
            ButtonPluginTag lTag = new ButtonPluginTag { PluginId = 0 };
            Console.WriteLine("Button of " + lPlugin.Name + " tagged with plugin id " + lTag.PluginId);
            lPlugin.OnLog += (aSender, aEvent) => Console.WriteLine("[" + aEvent.LogLevel + "] " + aEvent.Message);
            lPlugin.OnNewCall += (aSender, aEvent) => Console.WriteLine("New call from " + aEvent.CallFieldsRecord.CallerNumber + " (" + aEvent.CallFieldsRecord.CallerName + ") on " + aEvent.CallFieldsRecord.DeviceNumber);
            lPlugin.OnPerformScreenpop += (aSender, aEvent) => Console.WriteLine("Screenpop");
            lPlugin.OnShowNotification += (aSender, aEvent) => Console.WriteLine("Notification: " + aEvent.Header + ": " + aEvent.Body);
            lPlugin.OnStateChanged += (aSender, aEvent) => Console.WriteLine("State changed: connected " + lPlugin.Connected);
            lPlugin.OnUserSettingsChanged += (aSender, aEvent) => Console.WriteLine("User settings changed");

            lPlugin.Start(typeof(Program).Assembly.Location, 1, lBranding.SigninMethod);
            lPlugin.SignIn("user@example.com", "");
            // Enables the plugin without licences or user settings, which runs Activate once.
            lPlugin.UpdateSettings(true, false, false, new Dictionary<string, object>(), string.Join(Environment.NewLine, aArgs.Skip(1)));
            lPlugin.MakeCall(aArgs[0], lPlugin.DeviceId(0));
            lPlugin.ShowConfiguration();
            // Runs Deactivate, and a second false would not run it again.
            lPlugin.Enabled = false;
            lPlugin.Stop();
        }
    }
}
