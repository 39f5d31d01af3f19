// A plain stand-in for the game GTA V and its script hook (v2 API): only what src/Pain_Killer.cs calls.
// Health, money and position are plain values; what only the game could do is printed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using GTA.Math;

namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }
}

namespace GTA.Native
{
    public enum Hash
    {
        _SET_NOTIFICATION_TEXT_ENTRY, _ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, _SET_NOTIFICATION_MESSAGE_CLAN_TAG,
        _IS_PLAYER_SWITCH_IN_PROGRESS, SET_PLAYER_HEALTH_RECHARGE_MULTIPLIER, PLAY_FACIAL_ANIM,
        _PLAY_AMBIENT_SPEECH1, ANIMPOSTFX_PLAY, ANIMPOSTFX_STOP
    }

    public static class Function
    {
        // What Call<T> answers, set by the host.
        public static readonly Dictionary<Hash, object> Answers = new Dictionary<Hash, object>();

        public static void Call(Hash hash, params object[] args) =>
            Console.WriteLine("Native " + hash + "(" + string.Join(", ", args) + ")");

        /// <summary>
        /// A hash with no answer gives default(T), such as false for the switch check, instead of
        /// asking the game; an answer of another type throws InvalidCastException.
        /// </summary>
        public static T Call<T>(Hash hash, params object[] args) =>
            Answers.TryGetValue(hash, out object answer) ? (T)answer : default(T);
    }
}

namespace GTA
{
    public class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown, KeyUp;
        /// <summary>
        /// Only stored: ticks come when the host raises them, whereas the script hook waits this
        /// long between Tick events.
        /// </summary>
        public int Interval { get; set; }

        // How the host drives the script: one tick, or a key pressed and released.
        public void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);

        public void RaiseKey(Keys key)
        {
            KeyDown?.Invoke(this, new KeyEventArgs(key));
            KeyUp?.Invoke(this, new KeyEventArgs(key));
        }
    }

    public class ScriptSettings
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        // Reads "[section]" and "name=value" lines; a missing file gives empty settings.
        public static ScriptSettings Load(string path)
        {
            var settings = new ScriptSettings();
            string section = "";
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string[] parts = line.Trim().Split(new[] { '=' }, 2);
                if (parts[0].StartsWith("["))
                    section = parts[0].Trim('[', ']');
                else if (parts.Length == 2)
                    settings.values[section + "]" + parts[0].Trim()] = parts[1].Trim();
            }
            return settings;
        }

        // A missing value, or one that doesn't convert to T, gives the default.
        public T GetValue<T>(string section, string name, T defaultValue)
        {
            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(values[section + "]" + name]);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }

    public static class Game
    {
        public static Player Player { get; set; } = new Player();
    }

    public class Player
    {
        public Ped Character { get; set; } = new Ped();
        public int Money { get; set; }
    }

    public class Ped
    {
        public int Health { get; set; } = 100;
        public bool IsDead => Health <= 0;
        public bool IsOnFoot { get; set; } = true;
        public Vector3 Position { get; set; }

        public bool IsInRangeOf(Vector3 position, float range)
        {
            float x = Position.X - position.X, y = Position.Y - position.Y, z = Position.Z - position.Z;
            return x * x + y * y + z * z <= range * range;
        }

        public void ClearBloodDamage() => Console.WriteLine("Blood damage cleared");
    }

    public enum BlipSprite { Drugs }

    public class Blip
    {
        public BlipSprite Sprite { set => Console.WriteLine("Blip sprite " + value); }
    }

    public static class World
    {
        public static Blip CreateBlip(Vector3 position)
        {
            Console.WriteLine("Blip at " + position);
            return new Blip();
        }
    }

    public static class UI
    {
        public static void Notify(string message) => Console.WriteLine("Notice: " + message);
    }
}
