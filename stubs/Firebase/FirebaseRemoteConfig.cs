// Stand-in for Firebase Remote Config (FirebaseRemoteConfig, ConfigValue), written from what the
// game's scripts call. Nothing remote is reached: the fetched values come from a setting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    /// <summary>
    /// Defaults, fetched and active values, as strings (as Firebase keeps them). FetchAsync reads
    /// the environment variable REMOTE_CONFIG, a JSON object of values (bools, numbers or strings),
    /// e.g. {"show_interstitials":true,"show_interstitials_interval":0}; none set fetches nothing,
    /// bad JSON gives a faulted task. ActivateFetched puts the fetched values over the defaults.
    /// Thread-safe: the game activates from a task continuation.
    /// </summary>
    public static class FirebaseRemoteConfig
    {
        public const string Setting = "REMOTE_CONFIG";

        static readonly object _lock = new object();
        static Dictionary<string, string> _defaults = new Dictionary<string, string>();
        static Dictionary<string, string> _fetched;
        static Dictionary<string, string> _active = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            lock (_lock)
            {
                _defaults = new Dictionary<string, string>();
                foreach (var pair in defaults)
                {
                    _defaults[pair.Key] = ToConfigString(pair.Value);
                }
            }
        }

        public static Task FetchAsync()
        {
            string json = Environment.GetEnvironmentVariable(Setting);
            if (string.IsNullOrWhiteSpace(json)) return Task.CompletedTask;
            var fetched = new Dictionary<string, string>();
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        var value = property.Value;
                        fetched[property.Name] = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                    }
                }
            }
            catch (Exception e)
            {
                Engine.Report("remote config: fetch failed (" + e.Message + ")");
                return Task.FromException(e);
            }
            lock (_lock)
            {
                _fetched = fetched;
            }
            Engine.Report("remote config: fetched " + json.Trim());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns whether fetched values were there to activate. Active values are then the
        /// defaults with the fetched values over them, and the fetched set is used up.
        /// </summary>
        public static bool ActivateFetched()
        {
            lock (_lock)
            {
                if (_fetched == null) return false;
                _active = _fetched;
                _fetched = null;
                return true;
            }
        }

        /// <summary>
        /// The active value, else the default; a key in neither has no value (false, 0), as in
        /// Firebase.
        /// </summary>
        public static ConfigValue GetValue(string key)
        {
            lock (_lock)
            {
                string value;
                if (_active.TryGetValue(key, out value)) return new ConfigValue(key, value);
                if (_defaults.TryGetValue(key, out value)) return new ConfigValue(key, value);
                return new ConfigValue(key, null);
            }
        }

        static string ToConfigString(object value)
        {
            if (value == null) return "";
            if (value is bool) return (bool)value ? "true" : "false";
            if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }

    /// <summary>
    /// A value as Firebase keeps it (a string), converted on reading. A value that does not convert
    /// throws FormatException, as in Firebase.
    /// </summary>
    public struct ConfigValue
    {
        readonly string _key;
        readonly string _value;

        internal ConfigValue(string key, string value)
        {
            _key = key;
            _value = value;
        }

        public bool BooleanValue
        {
            get
            {
                if (_value == null) return false;
                switch (_value.Trim().ToLowerInvariant())
                {
                    case "true": case "1": return true;
                    case "false": case "0": case "": return false;
                }
                throw new FormatException("remote config: " + _key + " = \"" + _value + "\" is not a boolean");
            }
        }

        public long LongValue
        {
            get { return _value == null ? 0 : long.Parse(_value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture); }
        }
    }
}
