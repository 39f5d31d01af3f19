// Plays the game's part: creates the script, then takes one command a line (see README.md).
using System;
using System.Globalization;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

static class Program
{
    /// <summary>
    /// Parses with the invariant culture, so "1.5" reads as one and a half whatever the machine's
    /// decimal separator is.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Main()
    {
        // The game's folder holds scripts/Pain_Killer.ini.
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        // Money the shop can take payment from.
        Game.Player.Money = 1000;
        var script = new Pain_Killer();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ');
            // Read afresh for each line, because "switch on" replaces the character and later
            // commands must reach the new one.
            Ped ped = Game.Player.Character;
            switch (words[0])
            {
                case "tick": script.RaiseTick(); break;
                case "key": script.RaiseKey((Keys)Enum.Parse(typeof(Keys), words[1], true)); break;
                case "health": ped.Health = int.Parse(words[1]); break;
                case "at": ped.Position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])); break;
                case "onfoot": ped.IsOnFoot = bool.Parse(words[1]); break;
                case "switch":
                    // Sets what the switch-in-progress native answers; "switch off" ends the
                    // switch but keeps the new character.
                    Function.Answers[Hash._IS_PLAYER_SWITCH_IN_PROGRESS] = words[1] == "on";
                    if (words[1] == "on")
                        Game.Player.Character = new Ped();
                    break;
            }
            // Printed after every line, including a command the switch does not know.
            Console.WriteLine("Health " + Game.Player.Character.Health + ", money " + Game.Player.Money);
        }
    }
}
