/*
 * Exercises PluginBase through TestPlugin, which answers its hooks with fixed values and records
 * each Activate, Deactivate and LanguageChanged call in Calls. The constructor subscribes to six
 * host events and turns each raised event into one string in mEvents, so a test can assert which
 * events fired and in what order. Tests mostly hold the plugin as ICTIPlugin, since the members
 * under test belong to that interface and forward to the protected hooks. xUnit creates a fresh
 * instance per test, so Calls and mEvents start empty each time.
 */
using Plugin;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    public class PluginBaseTests
    {
        private class TestPlugin : PluginBase
        {
            public List<string> Calls = new List<string>();

            protected override void Activate()
            {
                // Reads the protected state the base filled in before activating, so the recorded
                // string shows which licences, user setting and portal text UpdateSettings passed
                // on.
                Calls.Add("Activate " + mUserHasClickToDialLicence + " " + mUserHasScreenpopLicence + " " + mUserSettings["key"] + " " + mPortalSettings.CommaText);
            }

            protected override void Deactivate()
            {
                Calls.Add("Deactivate");
            }

            protected override bool GetConnected()
            {
                return true;
            }

            protected override string GetDescription()
            {
                return "Test description";
            }

            protected override int GetDeviceCount()
            {
                return 2;
            }

            protected override string GetDeviceId(int aIndex)
            {
                return "Device" + aIndex;
            }

            protected override string GetName()
            {
                return "Test";
            }

            protected override string GetNumberName(string aNumber)
            {
                return "Name of " + aNumber;
            }

            protected override void LanguageChanged()
            {
                Calls.Add("Language " + mLanguageId);
            }

            public override void ShowConfiguration()
            {
                LogInfo("info");
                LogWarning("warning");
                LogError("error");
                PerformScreenpop();
                ShowNotification("Header", "Body", 3);
                StateChanged();
                UserSettingsChanged();
            }

            public void NewCall()
            {
                // The eight arguments land in LookupNumber, CallerNumber, CallerName,
                // DeviceNumber, DeviceName, DdiNumber, DdiName and StartTime in that order, as the
                // OnNewCall handler's output shows.
                PerformNewCall("1", "2", "Caller", "3", "Device", "4", "Ddi", new DateTime(2026, 1, 2));
            }

            public string Identity()
            {
                return mClientUsername + " " + mClientPassword + " " + mClientSecurityToken + " " + mClientSigninMethod + " " + mUserHasClickToDialLicence + " " + mUserHasScreenpopLicence;
            }

            public Dictionary<string, string> ClientCustomValues
            {
                get { return mClientCustomValues; }
            }
        }

        private readonly TestPlugin mPlugin = new TestPlugin();
        private readonly List<string> mEvents = new List<string>();

        public PluginBaseTests()
        {
            mPlugin.OnLog += (aSender, aEvent) => mEvents.Add(aEvent.LogLevel + " " + aEvent.Message);
            mPlugin.OnNewCall += (aSender, aEvent) =>
            {
                PluginCallFieldsRecord lRecord = aEvent.CallFieldsRecord;
                // Only the date part of StartTime is kept, so the expected string needs no time.
                mEvents.Add(string.Join(" ", lRecord.LookupNumber, lRecord.CallerNumber, lRecord.CallerName, lRecord.DeviceNumber, lRecord.DeviceName, lRecord.DdiNumber, lRecord.DdiName, lRecord.StartTime.ToString("yyyy-MM-dd")));
            };
            mPlugin.OnPerformScreenpop += (aSender, aEvent) => mEvents.Add("Screenpop");
            mPlugin.OnShowNotification += (aSender, aEvent) => mEvents.Add(aEvent.Header + " " + aEvent.Body + " " + aEvent.Flags);
            mPlugin.OnStateChanged += (aSender, aEvent) => mEvents.Add("StateChanged");
            mPlugin.OnUserSettingsChanged += (aSender, aEvent) => mEvents.Add("UserSettingsChanged");
        }

        [Fact]
        public void StartFindsTheIconBesideTheDllOrNone()
        {
            ICTIPlugin lPlugin = mPlugin;
            string lDirectory = Directory.CreateTempSubdirectory().FullName;
            string lDllPath = Path.Combine(lDirectory, "Plugin.dll");

            // No DLL is written: Start stores the path as given, and IconPath stays empty while no
            // Plugin.png sits beside it.
            lPlugin.Start(lDllPath, 1, "Email");
            Assert.Equal(lDllPath, lPlugin.FilePath);
            Assert.Equal("", lPlugin.IconPath);

            // An empty Plugin.png with the DLL's base name is enough for the second Start to
            // report it as the icon.
            File.WriteAllText(Path.Combine(lDirectory, "Plugin.png"), "");
            lPlugin.Start(lDllPath, 1, "Email");
            Assert.Equal(Path.Combine(lDirectory, "Plugin.png"), lPlugin.IconPath);
            Assert.True(lPlugin.DllLoaded());
            lPlugin.Stop();
            Directory.Delete(lDirectory, true);
        }

        [Fact]
        public void UpdateSettingsActivatesAndDeactivatesOnlyOnAChange()
        {
            ICTIPlugin lPlugin = mPlugin;
            Dictionary<string, object> lSettings = new Dictionary<string, object> { { "key", "value" } };

            // The arguments are enabled, click-to-dial licence, screenpop licence, user settings
            // and portal text with one setting per line.
            lPlugin.UpdateSettings(true, true, false, lSettings, "a=1" + Environment.NewLine + "b=2 3");
            // Enabled stays true, so Activate does not run again even though the portal text
            // differs.
            lPlugin.UpdateSettings(true, true, false, lSettings, "a=1");
            lPlugin.Enabled = false;
            lPlugin.Enabled = false;

            // The portal lines a=1 and b=2 3 come back as a=1,"b=2 3": they are joined by a comma,
            // with the second quoted for its space. The two false assignments yield one
            // Deactivate.
            Assert.Equal(new[] { "Activate True False value a=1,\"b=2 3\"", "Deactivate" }, mPlugin.Calls);
            Assert.False(lPlugin.Enabled);
        }

        [Fact]
        public void UserSettingsGiveACopy()
        {
            ICTIPlugin lPlugin = mPlugin;
            lPlugin.UserSettings = new Dictionary<string, object> { { "key", "value" } };

            // Each read of UserSettings returns a new copy, so this edit and the Add below touch
            // only discarded dictionaries.
            lPlugin.UserSettings["key"] = "changed";
            lPlugin.UserSettings.Add("other", 1);

            Assert.Equal(new Dictionary<string, object> { { "key", "value" } }, lPlugin.UserSettings);
        }

        [Fact]
        public void ClientIdentityIsStored()
        {
            ICTIPlugin lPlugin = mPlugin;
            lPlugin.Start("Plugin.dll", 1, "Email");
            lPlugin.SignIn("user", "secret");
            lPlugin.SecurityToken = "token";
            lPlugin.SetLicences(true, true);
            lPlugin.SetClientInfo("", "ignored");
            lPlugin.ClientSettings = new Dictionary<string, object> { { "a", "1" }, { "b", null } };
            lPlugin.SetLanguageId(2);

            Assert.Equal("user secret token Email True True", mPlugin.Identity());
            // ClientSettings values are turned into strings, with a null value becoming an empty
            // string.
            Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "" } }, mPlugin.ClientCustomValues);
            // Only the language entry appears, so none of the sign-in or licence setters runs
            // Activate or Deactivate.
            Assert.Equal(new[] { "Language 2" }, mPlugin.Calls);
        }

        [Fact]
        public void CallsAreLoggedRaisedAndNamed()
        {
            ICTIPlugin lPlugin = mPlugin;
            lPlugin.MakeCall("0456", "Device0");
            mPlugin.NewCall();

            // Without an override, MakeCall only writes the Info log line, and the call event
            // comes from NewCall alone.
            Assert.Equal(new[] { "Info Plugin calling 0456 with deviceid Device0", "1 2 Caller 3 Device 4 Ddi 2026-01-02" }, mEvents);
            Assert.Equal("Name of 0456", lPlugin.NumberName("0456"));
        }

        [Fact]
        public void PluginEventsReachTheHost()
        {
            mPlugin.ShowConfiguration();

            // ShowConfiguration calls each helper once, so the events must arrive in exactly this
            // order, with flags 3 passed through unchanged.
            Assert.Equal(new[] { "Info info", "Warning warning", "Error error", "Screenpop", "Header Body 3", "StateChanged", "UserSettingsChanged" }, mEvents);
        }

        [Fact]
        public void StateQueriesAskThePlugin()
        {
            ICTIPlugin lPlugin = mPlugin;

            // Each interface property forwards to the matching Get hook, so DeviceId(1) yields
            // Device1.
            Assert.True(lPlugin.Connected);
            Assert.Equal("Test description", lPlugin.Description);
            Assert.Equal(2, lPlugin.DeviceCount);
            Assert.Equal("Device1", lPlugin.DeviceId(1));
            Assert.Equal("Test", lPlugin.Name);
        }
    }
}
