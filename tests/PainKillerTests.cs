/*
 * Drives Pain_Killer through the stub game and judges it by health, money and counted console
 * text. Start sets the ini file, a fresh player, empty native answers and captured output before
 * building the script, so each script reads its own test's settings. Tick and Key then set the
 * current character's health and raise one event.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

// The stand-in's state is static: one class, whose tests xunit runs one at a time.
public class PainKillerTests
{
    const string Path = "scripts/Pain_Killer.ini";
    static readonly string Shipped;
    static readonly Vector3 Shop = new Vector3(-1174.468f, -1573.587f, 4.370462f);
    /// <summary>
    /// xunit makes a new instance per test, so each test counts only its own output.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    Pain_Killer script;

    /// <summary>
    /// Saves the shipped settings once, before any Start deletes or rewrites the file; the relative
    /// path resolves from the test binaries' folder.
    /// </summary>
    static PainKillerTests()
    {
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        Shipped = File.ReadAllText(Path);
    }

    // Settings "" for no file, null for the shipped one.
    void Start(string settings = null)
    {
        File.Delete(Path);
        if (settings != "")
            File.WriteAllText(Path, settings ?? Shipped);
        Game.Player = new Player { Money = 1000 };
        Function.Answers.Clear();
        Console.SetOut(output);
        script = new Pain_Killer();
    }

    Ped Player => Game.Player.Character;

    /// <summary>
    /// Splitting gives one more piece than there are matches: "a-b-a" split on "a" gives three
    /// pieces, so 2.
    /// </summary>
    int Count(string text) => output.ToString().Split(new[] { text }, StringSplitOptions.None).Length - 1;

    void Tick(int health)
    {
        Player.Health = health;
        script.RaiseTick();
    }

    void Key(Keys key, int health)
    {
        Player.Health = health;
        script.RaiseKey(key);
    }

    [Fact]
    public void Settings_are_read_from_the_file()
    {
        // Swaps each shipped value: H for J, 40 for 60, 50 for 30, 8 for 3; J at 60 then heals to
        // 60 + 30 = 90 and leaves 3 − 1 = 2.
        Start(Shipped.Replace("=H", "=J").Replace("=40", "=60").Replace("=50", "=30").Replace("=8", "=3"));
        Key(Keys.J, 60);
        Assert.Equal(90, Player.Health);
        Assert.Equal(1, Count("remaining : 2"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void A_missing_file_or_bad_values_give_the_code_defaults(bool file)
    {
        // A value like "x40" fails to convert and so gives the code's default; the presses show
        // those: 21 heals nothing, 20 heals by 50 to 70, leaving 7.
        Start(file ? Shipped.Replace("=", "=x") : "");
        Key(Keys.H, 21);
        Assert.Equal(21, Player.Health);
        Key(Keys.H, 20);
        Assert.Equal(70, Player.Health);
        Assert.Equal(1, Count("remaining : 7"));
    }

    [Fact]
    public void The_first_tick_alone_announces_the_shop()
    {
        Start();
        script.RaiseTick();
        script.RaiseTick();
        Assert.Equal(1, Count("Blip at " + Shop));
        Assert.Equal(1, Count("Blip sprite Drugs"));
        Assert.Equal(1, Count("Smoke On The Water, You)"));
    }

    [Fact]
    public void An_injury_warns_once_and_its_effect_stops_above_the_minimum_or_on_death()
    {
        Start();
        Tick(41);
        Tick(40);
        Tick(40);
        // Once per tick, the 41 included; the stub's Player has no ToString, so it prints as
        // GTA.Player.
        Assert.Equal(3, Count("RECHARGE_MULTIPLIER(GTA.Player, 0)"));
        Assert.Equal(1, Count("Press ~y~H~s~ to ~r~kill your pain~s~."));
        Assert.Equal(1, Count("SCR_Torture"));
        Assert.Equal(1, Count("SHOCKED_HIGH"));
        Assert.Equal(1, Count("PLAY(RaceTurbo"));
        Tick(41);
        Tick(30);
        Tick(0);
        Tick(0);
        Key(Keys.H, 0);
        Assert.Equal(0, Player.Health);
        Assert.Equal(4, Count("STOP(RaceTurbo)"));
        Tick(30);
        Assert.Equal(2, Count("Press ~y~H"));
    }

    [Fact]
    public void A_pill_heals_at_or_below_the_minimum_until_none_are_left()
    {
        Start();
        Tick(40);
        Key(Keys.H, 40);
        Assert.Equal(90, Player.Health);
        Assert.Equal(1, Count("remaining : 7"));
        Key(Keys.H, 41);
        Assert.Equal(41, Player.Health);
        Tick(40);
        Assert.Equal(2, Count("Press ~y~H"));
        // Health is reset to 30 before each press, so seven pills go one by one and the eighth
        // press finds none.
        for (int pill = 7; pill > 0; pill--)
            Key(Keys.H, 30);
        Key(Keys.H, 30);
        Assert.Equal(30, Player.Health);
        Assert.Equal(1, Count("buy some at ~g~Smoke On The Water"));
    }

    [Fact]
    public void The_shop_hints_once_a_pill_and_E_within_8_refills_on_foot()
    {
        Start();
        Player.Position = Shop;
        Tick(100);
        Key(Keys.H, 30);
        Tick(80);
        Tick(80);
        Assert.Equal(1, Count("Here you can buy"));
        // 8.1² = 65.61 exceeds 8² = 64 in IsInRangeOf, so no sale; at 7.9² = 62.41 it is in range,
        // but the player is not on foot.
        Player.Position = new Vector3(Shop.X + 8.1f, Shop.Y, Shop.Z);
        Key(Keys.E, 80);
        Player.Position = new Vector3(Shop.X + 7.9f, Shop.Y, Shop.Z);
        Player.IsOnFoot = false;
        Key(Keys.E, 80);
        Assert.Equal(1000, Game.Player.Money);
        Player.IsOnFoot = true;
        Key(Keys.E, 80);
        Key(Keys.E, 80);
        Assert.Equal(990, Game.Player.Money);
        Assert.Equal(1, Count("bought 1 ~r~Interfectum painkillers~s~ for ~g~10$"));
        Player.Position = Shop;
        Key(Keys.H, 30);
        Tick(80);
        Assert.Equal(2, Count("Here you can buy"));
    }

    [Fact]
    public void During_a_switch_the_script_follows_the_new_character_and_waits()
    {
        Start();
        Function.Answers[Hash._IS_PLAYER_SWITCH_IN_PROGRESS] = true;
        // The new Ped starts at 100; Tick and Key set 30 on it through Player.
        Game.Player.Character = new Ped();
        Tick(30);
        Key(Keys.H, 30);
        Assert.Equal(0, Count("Press"));
        Assert.Equal(30, Player.Health);
        Function.Answers[Hash._IS_PLAYER_SWITCH_IN_PROGRESS] = false;
        Tick(30);
        Key(Keys.H, 30);
        Assert.Equal(1, Count("Press"));
        Assert.Equal(80, Player.Health);
    }
}
