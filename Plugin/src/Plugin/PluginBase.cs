/*
 * Defines the contract a host uses to drive a telephony plugin, plus an abstract base that does
 * the shared bookkeeping. The base stores what the host hands it: file path, language, sign-in
 * method, credentials, licences, client values, user settings and portal settings. Its public
 * members pass queries to abstract or virtual hooks such as GetConnected and GetName, which a
 * derived class supplies. Start records the file path and works out the icon path. UpdateSettings
 * or the Enabled setter drives Activate and Deactivate. The derived class reports back through
 * protected helpers, and each helper raises one of the events synchronously on the calling thread.
 */
using StringList;
using System;
using System.Collections.Generic;

namespace Plugin
{
    /// <summary>
    /// Built only by PerformNewCall from its arguments and handed to OnNewCall handlers inside
    /// PluginCallFieldsRecordEventArgs.
    /// </summary>
    public class PluginCallFieldsRecord
    {
        public string LookupNumber { get; set; }
        public string CallerNumber { get; set; }
        public string CallerName { get; set; }
        public string DeviceNumber { get; set; }
        public string DeviceName { get; set; }
        public string DdiNumber { get; set; }
        public string DdiName { get; set; }
        public DateTime StartTime { get; set; }
    }

    public class PluginLogEventArgs : EventArgs
    {
        public string Message { get; set; }
        public PluginLogLevelEnum LogLevel { get; set; }
    }

    public class PluginCallFieldsRecordEventArgs : EventArgs
    {
        public PluginCallFieldsRecord CallFieldsRecord { get; set; }
    }

    public class PluginNotificationEventArgs : EventArgs
    {
        public string Body { get; set; }
        public string Header { get; set; }
        /// <summary>
        /// Passed through unchanged from the aFlags argument of ShowNotification; this code gives
        /// the bits no meaning.
        /// </summary>
        public uint Flags { get; set; }
    }

    public enum PluginLogLevelEnum
    {
        Error,
        Warning,
        Info,
        Trace
    }

    /// <summary>
    /// PluginBase implements every member by storing the host's values or forwarding to protected
    /// hooks, so a host can work against this interface alone.
    /// </summary>
    public interface ICTIPlugin
    {
        void Start(string aFilePath, int aLanguageId, string aSigninMethod);

        void Stop();

        bool DllLoaded();

        void MakeCall(string aNumber, string aDeviceId);

        void SetClientInfo(string aIdentifier, string aValue);

        void SetLanguageId(int aLanguageId);

        void SetLicences(bool aClickToDial, bool aScreenpop);

        void SignIn(string aUsername, string aPassword);

        void ShowConfiguration();

        /// <summary>
        /// In PluginBase the licences, user settings and portal settings are applied before the
        /// enabled state, so Activate or Deactivate already sees the new values.
        /// </summary>
        void UpdateSettings(bool aEnabled, bool aClickToDialLicence, bool aScreenpopLicence, Dictionary<string, object> aUserSettings, string aPortalSettings);

        /// <summary>
        /// Write-only; PluginBase passes each entry to SetClientInfo instead of keeping the
        /// dictionary.
        /// </summary>
        Dictionary<string, object> ClientSettings { set; }
        bool Connected { get; }
        string Description { get; }
        int DeviceCount { get; }
        string DeviceId(int aIndex);
        bool Enabled { get; set; }
        string FilePath { get; }
        string IconPath { get; }
        string Name { get; }
        string NumberName(string aNumber);
        string PortalSettings { set; }
        string SecurityToken { set; }
        Dictionary<string, object> UserSettings { get; set; }

        event EventHandler<PluginLogEventArgs> OnLog;
        event EventHandler<PluginCallFieldsRecordEventArgs> OnNewCall;
        event EventHandler<EventArgs> OnPerformScreenpop;
        event EventHandler<PluginNotificationEventArgs> OnShowNotification;
        event EventHandler<EventArgs> OnStateChanged;
        event EventHandler<EventArgs> OnUserSettingsChanged;
    }

    public abstract class PluginBase : ICTIPlugin
    {
        /// <summary>
        /// Changed only through SetEnabled, which compares against it so that Activate and
        /// Deactivate run only on a real transition.
        /// </summary>
        private bool mEnabled = false;
        private string mFilePath;
        /// <summary>
        /// Empty when no icon file sits beside the plugin file; it is set only by Start.
        /// </summary>
        private string mIconPath;
        protected string mClientUsername = "";
        protected string mClientPassword = "";
        protected string mClientSecurityToken = "";
        /// <summary>
        /// Keys are never null or empty and values are never null, because SetClientInfo filters
        /// keys and maps a null value to "".
        /// </summary>
        protected Dictionary<string, string> mClientCustomValues = new Dictionary<string, string>();
        protected string mClientSigninMethod;
        protected int mLanguageId;
        protected bool mUserHasClickToDialLicence = false;
        protected bool mUserHasScreenpopLicence = false;
        /// <summary>
        /// Filled entry by entry by SetUserSettings; readers get a copy from GetUserSettings, so
        /// changes to the copy do not reach this dictionary.
        /// </summary>
        protected Dictionary<string, object> mUserSettings = new Dictionary<string, object>();
        /// <summary>
        /// Holds the portal settings text split into one entry per line, so name=value lines can be
        /// read with GetValue.
        /// </summary>
        protected TStringList mPortalSettings = new TStringList();

        /// <summary>
        /// Called by SetEnabled right after mEnabled turns true, so Enabled already reads true
        /// while it runs.
        /// </summary>
        protected abstract void Activate();
        protected abstract void Deactivate();
        protected abstract bool GetConnected();
        protected abstract string GetDescription();
        protected abstract int GetDeviceCount();
        protected abstract string GetDeviceId(int aIndex);
        protected abstract string GetName();
        public abstract void ShowConfiguration();

        /// <summary>
        /// Runs after SetLanguageId has stored the new id in mLanguageId, so an override can read
        /// the new value.
        /// </summary>
        protected virtual void LanguageChanged() { }

        /// <summary>
        /// The three log helpers differ only in the level attached; handlers run before the helper
        /// returns.
        /// </summary>
        protected void LogInfo(string aMessage)
        {
            OnLog.Invoke(this, new PluginLogEventArgs { Message = aMessage, LogLevel = PluginLogLevelEnum.Info });
        }

        protected void LogWarning(string aMessage)
        {
            OnLog.Invoke(this, new PluginLogEventArgs { Message = aMessage, LogLevel = PluginLogLevelEnum.Warning });
        }

        protected void LogError(string aMessage)
        {
            OnLog.Invoke(this, new PluginLogEventArgs { Message = aMessage, LogLevel = PluginLogLevelEnum.Error });
        }

        /// <summary>
        /// Packs the eight call fields into one PluginCallFieldsRecord and raises OnNewCall with
        /// it, in argument order.
        /// </summary>
        protected void PerformNewCall(string aLookupNumber, string aCallerNumber, string aCallerName, string aDeviceNumber, string aDeviceName, string aDdiNumber, string aDdiName, DateTime aStartTime)
        {
            OnNewCall.Invoke(this, new PluginCallFieldsRecordEventArgs
            {
                CallFieldsRecord = new PluginCallFieldsRecord
                {
                    LookupNumber = aLookupNumber,
                    CallerNumber = aCallerNumber,
                    CallerName = aCallerName,
                    DeviceNumber = aDeviceNumber,
                    DeviceName = aDeviceName,
                    DdiNumber = aDdiNumber,
                    DdiName = aDdiName,
                    StartTime = aStartTime
                }
            });

        }

        protected void PerformScreenpop()
        {
            OnPerformScreenpop.Invoke(this, EventArgs.Empty);
        }

        protected void ShowNotification(string aHeader, string aBody, uint aFlags)
        {
            OnShowNotification.Invoke(this, new PluginNotificationEventArgs { Header = aHeader, Body = aBody, Flags = aFlags });
        }

        protected void StateChanged()
        {
            OnStateChanged.Invoke(this, EventArgs.Empty);
        }

        protected void UserSettingsChanged()
        {
            OnUserSettingsChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The base returns "" for every number; NumberName passes through to this, so a derived
        /// class overrides it to resolve names.
        /// </summary>
        protected virtual string GetNumberName(string aNumber)
        {
            return "";
        }

        /// <summary>
        /// A null value converts through dynamic to a null string and is stored as "" by
        /// SetClientInfo; an empty key is dropped there.
        /// </summary>
        protected void SetClientSettings(Dictionary<string, object> aClientSettings)
        {
            foreach (KeyValuePair<string, object> keyValuePair in aClientSettings)
            {
                SetClientInfo(keyValuePair.Key, (string)(dynamic)keyValuePair.Value);
            }
        }

        /// <summary>
        /// Builds a new dictionary with the same keys and value references, so a caller can add or
        /// remove keys without touching mUserSettings.
        /// </summary>
        protected Dictionary<string, object> GetUserSettings()
        {
            Dictionary<string, object> lUserSettings = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> keyValuePair in mUserSettings)
            {
                lUserSettings[keyValuePair.Key] = keyValuePair.Value;
            }
            return lUserSettings;
        }

        /// <summary>
        /// Setting the same value twice does nothing the second time. For example, Enabled = true
        /// twice calls Activate once.
        /// </summary>
        protected void SetEnabled(bool aEnabled)
        {
            if (aEnabled != mEnabled)
            {
                mEnabled = aEnabled;
                if (mEnabled)
                {
                    Activate();
                }
                else
                {
                    Deactivate();
                }
            }
        }

        /// <summary>
        /// Clears first, so keys missing from aUserSettings are removed rather than kept from
        /// earlier settings; this does not raise OnUserSettingsChanged.
        /// </summary>
        protected void SetUserSettings(Dictionary<string, object> aUserSettings)
        {
            mUserSettings.Clear();
            foreach (KeyValuePair<string, object> keyValuePair in aUserSettings)
            {
                mUserSettings[keyValuePair.Key] = keyValuePair.Value;
            }
        }

        /// <summary>
        /// Derived classes that override this should call it, because the file path, language and
        /// sign-in method are stored only here.
        /// </summary>
        public virtual void Start(string aFilePath, int aLanguageId, string aSigninMethod)
        {
            mFilePath = aFilePath;
            mLanguageId = aLanguageId;
            // String.Replace swaps every ".dll" in the path, so "plugins\Dial.dll" gives
            // "plugins\Dial.png".
            mIconPath = mFilePath.Replace(".dll", ".png");
            // With no icon file at that path, IconPath is left as "" rather than pointing at a
            // missing file.
            if (!System.IO.File.Exists(mIconPath))
            {
                mIconPath = "";
            }

            mClientSigninMethod = aSigninMethod;
        }

        public virtual void Stop()
        {
            //do nothing
        }

        /// <summary>
        /// Always true in the base, as the call can only reach this code once the plugin class is
        /// loaded and constructed.
        /// </summary>
        public bool DllLoaded()
        {
            return true;
        }

        /// <summary>
        /// The base only logs the request through OnLog; placing the call is left to an override.
        /// </summary>
        public virtual void MakeCall(string aNumber, string aDeviceId)
        {
            LogInfo("Plugin calling " + aNumber + " with deviceid " + aDeviceId);
        }

        /// <summary>
        /// An existing key is overwritten, so the last value set for an identifier wins.
        /// </summary>
        public void SetClientInfo(string aIdentifier, string aValue)
        {
            if (!string.IsNullOrEmpty(aIdentifier))
            {
                mClientCustomValues[aIdentifier] = aValue ?? "";
            }
        }

        public void SetLanguageId(int aLanguageId)
        {
            mLanguageId = aLanguageId;
            LanguageChanged();
        }

        public void SetLicences(bool aClickToDial, bool aScreenpop)
        {
            mUserHasClickToDialLicence = aClickToDial;
            mUserHasScreenpopLicence = aScreenpop;
        }

        /// <summary>
        /// Only stores the credentials for the derived class; no sign-in happens here.
        /// </summary>
        public void SignIn(string aUsername, string aPassword)
        {
            mClientUsername = aUsername;
            mClientPassword = aPassword;
        }

        /// <summary>
        /// SetEnabled runs last, so that a plugin switched on here activates with the licences and
        /// settings from the same call.
        /// </summary>
        public void UpdateSettings(bool aEnabled, bool aClickToDialLicence, bool aScreenpopLicence, Dictionary<string, object> aUserSettings, string aPortalSettings)
        {
            mUserHasClickToDialLicence = aClickToDialLicence;
            mUserHasScreenpopLicence = aScreenpopLicence;
            UserSettings = aUserSettings;
            PortalSettings = aPortalSettings;
            SetEnabled(aEnabled);
        }

        public Dictionary<string, object> ClientSettings
        {
            set
            {
                SetClientSettings(value);
            }
        }

        /// <summary>
        /// Connected, Description, DeviceCount, DeviceId and Name read their hook on every access;
        /// nothing is cached.
        /// </summary>
        public bool Connected
        {
            get
            {
                return GetConnected();
            }
        }

        public string Description
        {
            get
            {
                return GetDescription();
            }
        }

        public int DeviceCount
        {
            get
            {
                return GetDeviceCount();
            }
        }

        public string DeviceId(int aIndex)
        {
            return GetDeviceId(aIndex);
        }

        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                SetEnabled(value);
            }
        }

        public string FilePath
        {
            get
            {
                return mFilePath;
            }
        }

        public string IconPath
        {
            get
            {
                return mIconPath;
            }
        }

        public string Name
        {
            get
            {
                return GetName();
            }
        }

        public string NumberName(string aNumber)
        {
            return GetNumberName(aNumber);
        }

        /// <summary>
        /// Assigning splits the text on Environment.NewLine and replaces every earlier entry.
        /// </summary>
        public string PortalSettings
        {
            set
            {
                mPortalSettings.Text = value;
            }
        }

        public string SecurityToken
        {
            set
            {
                mClientSecurityToken = value;
            }
        }

        /// <summary>
        /// Reads return a fresh copy; writes replace the whole content through SetUserSettings.
        /// </summary>
        public Dictionary<string, object> UserSettings
        {
            get
            {
                return GetUserSettings();
            }
            set
            {
                SetUserSettings(value);
            }
        }

        /// <summary>
        /// The base raises these only through its protected helpers.
        /// </summary>
        public event EventHandler<PluginLogEventArgs> OnLog;
        public event EventHandler<PluginCallFieldsRecordEventArgs> OnNewCall;
        public event EventHandler<EventArgs> OnPerformScreenpop;
        public event EventHandler<PluginNotificationEventArgs> OnShowNotification;
        public event EventHandler<EventArgs> OnStateChanged;
        public event EventHandler<EventArgs> OnUserSettingsChanged;
    }
}
