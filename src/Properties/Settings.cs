using System;
using System.Configuration;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Doodle_Jump_PC.Properties
{
    /// <summary>
    /// The player's settings and statistics, saved per user (ApplicationSettingsBase).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Saves every setting with its value: Mono's provider writes settings still at their default as empty
        /// values, which read back as "" for strings.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in this.Properties)
                this[property.Name] = this[property.Name];
            base.Save();
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool iPhoneShow
        {
            get { return (bool)this["iPhoneShow"]; }
            set { this["iPhoneShow"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int useCustomMaps
        {
            get { return (int)this["useCustomMaps"]; }
            set { this["useCustomMaps"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool submitScore
        {
            get { return (bool)this["submitScore"]; }
            set { this["submitScore"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool cursorSteering
        {
            get { return (bool)this["cursorSteering"]; }
            set { this["cursorSteering"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool useSound
        {
            get { return (bool)this["useSound"]; }
            set { this["useSound"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool showScoreMarkers
        {
            get { return (bool)this["showScoreMarkers"]; }
            set { this["showScoreMarkers"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NetConnected
        {
            get { return (bool)this["NetConnected"]; }
            set { this["NetConnected"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool LatestVersion
        {
            get { return (bool)this["LatestVersion"]; }
            set { this["LatestVersion"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool FirstRun
        {
            get { return (bool)this["FirstRun"]; }
            set { this["FirstRun"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get { return (bool)this["UpgradeRequired"]; }
            set { this["UpgradeRequired"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CurrentVersion
        {
            get { return (string)this["CurrentVersion"]; }
            set { this["CurrentVersion"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string cpuInfo
        {
            get { return (string)this["cpuInfo"]; }
            set { this["cpuInfo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Name
        {
            get { return (string)this["Name"]; }
            set { this["Name"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RegisteredEmail
        {
            get { return (string)this["RegisteredEmail"]; }
            set { this["RegisteredEmail"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string ConnectionCheckHost
        {
            get { return (string)this["ConnectionCheckHost"]; }
            set { this["ConnectionCheckHost"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Left")]
        public Keys keyLeft
        {
            get { return (Keys)this["keyLeft"]; }
            set { this["keyLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Right")]
        public Keys keyRight
        {
            get { return (Keys)this["keyRight"]; }
            set { this["keyRight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("A")]
        public Keys keyFastLeft
        {
            get { return (Keys)this["keyFastLeft"]; }
            set { this["keyFastLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("D")]
        public Keys keyFastRight
        {
            get { return (Keys)this["keyFastRight"]; }
            set { this["keyFastRight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("NumPad4")]
        public Keys keyShootLeft
        {
            get { return (Keys)this["keyShootLeft"]; }
            set { this["keyShootLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("NumPad7")]
        public Keys keyShootTopLeft
        {
            get { return (Keys)this["keyShootTopLeft"]; }
            set { this["keyShootTopLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("NumPad8")]
        public Keys keyShootUp
        {
            get { return (Keys)this["keyShootUp"]; }
            set { this["keyShootUp"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("NumPad9")]
        public Keys keyShootTopRight
        {
            get { return (Keys)this["keyShootTopRight"]; }
            set { this["keyShootTopRight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("NumPad6")]
        public Keys keyShootRight
        {
            get { return (Keys)this["keyShootRight"]; }
            set { this["keyShootRight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long TimesPlayed
        {
            get { return (long)this["TimesPlayed"]; }
            set { this["TimesPlayed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LastScore
        {
            get { return (int)this["LastScore"]; }
            set { this["LastScore"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long TotalScore
        {
            get { return (long)this["TotalScore"]; }
            set { this["TotalScore"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float TotalJumps
        {
            get { return (float)this["TotalJumps"]; }
            set { this["TotalJumps"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float MaxJumps
        {
            get { return (float)this["MaxJumps"]; }
            set { this["MaxJumps"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float LastJumps
        {
            get { return (float)this["LastJumps"]; }
            set { this["LastJumps"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("00:00:00")]
        public TimeSpan PlayTime
        {
            get { return (TimeSpan)this["PlayTime"]; }
            set { this["PlayTime"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("00:00:00")]
        public TimeSpan LongestPlayTime
        {
            get { return (TimeSpan)this["LongestPlayTime"]; }
            set { this["LongestPlayTime"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("00:00:00")]
        public TimeSpan LastPlayTime
        {
            get { return (TimeSpan)this["LastPlayTime"]; }
            set { this["LastPlayTime"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long MonstersShot
        {
            get { return (long)this["MonstersShot"]; }
            set { this["MonstersShot"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long MonstersJumped
        {
            get { return (long)this["MonstersJumped"]; }
            set { this["MonstersJumped"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long UFOShot
        {
            get { return (long)this["UFOShot"]; }
            set { this["UFOShot"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long UFOJumped
        {
            get { return (long)this["UFOJumped"]; }
            set { this["UFOJumped"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long TimesFallen
        {
            get { return (long)this["TimesFallen"]; }
            set { this["TimesFallen"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long TimesKilled
        {
            get { return (long)this["TimesKilled"]; }
            set { this["TimesKilled"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long TimesUFO
        {
            get { return (long)this["TimesUFO"]; }
            set { this["TimesUFO"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long TimesHole
        {
            get { return (long)this["TimesHole"]; }
            set { this["TimesHole"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long SpringsHit
        {
            get { return (long)this["SpringsHit"]; }
            set { this["SpringsHit"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long SpringBootsUsed
        {
            get { return (long)this["SpringBootsUsed"]; }
            set { this["SpringBootsUsed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long TrampolineUsed
        {
            get { return (long)this["TrampolineUsed"]; }
            set { this["TrampolineUsed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long JetpackUsed
        {
            get { return (long)this["JetpackUsed"]; }
            set { this["JetpackUsed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long HatUsed
        {
            get { return (long)this["HatUsed"]; }
            set { this["HatUsed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long RocketUsed
        {
            get { return (long)this["RocketUsed"]; }
            set { this["RocketUsed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long shieldsUsed
        {
            get { return (long)this["shieldsUsed"]; }
            set { this["shieldsUsed"] = value; }
        }
    }
}
