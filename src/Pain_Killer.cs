/*
 * Runs as a GTA V script that turns off natural health regeneration and gives the player a limited
 * stock of painkillers for healing. OnTick places a shop blip once, refreshes the player ped
 * during a character switch, and when health drops to the threshold shows a prompt, sound and
 * screen effect once per injury. OnKeyUp uses a painkiller on the configured key while health is
 * at or below that threshold. Pressing E near the shop refills the stock to the maximum if the
 * player can pay for every missing pill. The is_injured and show_message flags keep notifications
 * from repeating each tick.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;
public class Pain_Killer : Script
{
    ScriptSettings config;

    Blip smk_wtr_blip;

    bool is_script_initialized = false;
    /// <summary>
    /// Captured at construction and reassigned only while a player switch is in progress.
    /// </summary>
    Ped player = Game.Player.Character;
    /// <summary>
    /// Set when the injury prompt is shown and cleared on healing or death, so the prompt appears
    /// once per drop below the threshold.
    /// </summary>
    Boolean is_injured = false;
    bool switchingChar;

    Keys key = Keys.H;
    int min_health = 40;
    int health_to_add = 50;
    int max_number_of_painkillers = 8;
    int number_of_painkillers = 8;

    int painkiller_price = 10;
    /// <summary>
    /// Keeps the shop notice to one showing; it is re-armed only when a painkiller is used.
    /// </summary>
    bool show_message = true;

    public Pain_Killer()
    {
        Tick += OnTick;
        KeyDown += OnKeyDown;
        KeyUp += OnKeyUp;

        Interval = 10; // You don't really need high values for accuracy anyway.

        // Must run before the GetValue calls below, which read from config.
        LoadIniFile("scripts//Pain_Killer.ini");

        key = config.GetValue<Keys>("Pain Killer Settings", "Key to press to use painkiller", Keys.H);
        // If the key is missing, the default 20 replaces the field's initial 40.
        min_health = config.GetValue<int>("Pain Killer Settings", "Minimum health at which you can use painkiller", 20);
        health_to_add = config.GetValue<int>("Pain Killer Settings", "Health to restore after using painkiller", 50);
        // Both counts read the same key, so the player starts fully stocked.
        number_of_painkillers = config.GetValue<int>("Pain Killer Settings", "Max number of painkiller you can carry around", 8);
        max_number_of_painkillers = config.GetValue<int>("Pain Killer Settings", "Max number of painkiller you can carry around", 8);
    }

    /// <summary>
    /// Load our Ini file which holds the settings.
    /// </summary>
    /// <param name="iniName">The path from root to our Ini file, relative to the GTA V main directory.</param>
    void LoadIniFile(String iniName)
    {
        try
        {
            config = ScriptSettings.Load(iniName);
        }
        catch (Exception)
        {
            UI.Notify("~r~Error~w~: Config.ini Failed To Load.");
        }
    }

    /// <summary>
    /// Builds a notification whose picture comes from the texture dictionary named by texture, with
    /// sender and subject as its header lines.
    /// </summary>
    void CelMSG(string sender, string subject, string text, int image = 1, string texture = "CHAR_DEFAULT")
    {
        Function.Call(GTA.Native.Hash._SET_NOTIFICATION_TEXT_ENTRY, "STRING");
        Function.Call(Hash._ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
        Function.Call(Hash._SET_NOTIFICATION_MESSAGE_CLAN_TAG, texture, texture, 1, image, sender, subject);
    }

    void OnTick(Object sender, EventArgs e)
    {
        // One-time setup on the first tick: the shop blip and the advert message.
        if (!(is_script_initialized))
        {
            smk_wtr_blip = World.CreateBlip(new Vector3(-1174.468f, -1573.587f, 4.370462f));
            smk_wtr_blip.Sprite = BlipSprite.Drugs;
            CelMSG("Smoke On The Water", "You", "The #1 medical marijuana dispensary is glad to inform you that we are now also selling Interfectum painkillers!", 1, "CHAR_PROPERTY_WEED_SHOP");
            is_script_initialized = true;
        }

        // During a switch the injury check is skipped and the prompt cannot fire.
        switchingChar = Function.Call<Boolean>(Hash._IS_PLAYER_SWITCH_IN_PROGRESS);
        if (switchingChar)
        {
            player = Game.Player.Character;
        }

        //Disable natural health recharge.
        Function.Call(GTA.Native.Hash.SET_PLAYER_HEALTH_RECHARGE_MULTIPLIER, Game.Player, 0);

        if (player.Health <= min_health && !switchingChar)
        {
            // Guarded by is_injured so sound, animation and effect start once, not every 10 ms
            // tick.
            if (!(is_injured) && !player.IsDead)
            {
                UI.Notify("Press ~y~" + key.ToString() + "~s~ to ~r~kill your pain~s~.");

                Function.Call(Hash.PLAY_FACIAL_ANIM, player, "SCR_Torture", 0, 0);
                Function.Call(Hash._PLAY_AMBIENT_SPEECH1, player, "GENERIC_SHOCKED_HIGH", "SPEECH_PARAMS_FORCE", 1);
                Function.Call(Hash.ANIMPOSTFX_PLAY, "RaceTurbo", 0, true);

                is_injured = true;
            }
        }
        else
        {
            // Runs whenever health is above min_health or a switch is in progress.
            Function.Call(Hash.ANIMPOSTFX_STOP, "RaceTurbo");
        }

        //Display message if player is at the shop and can buy painkillers.
        if (player.IsInRangeOf(new Vector3(-1174.468f, -1573.587f, 4.370462f), 6.5f) && (number_of_painkillers < max_number_of_painkillers) && show_message)
        {
           // Shown within 6.5 units, inside the 8-unit purchase radius, so the notice comes before
           // the player can buy.
           UI.Notify("Here you can buy some ~r~Interfectum painkillers~s~ pressing ~y~'E'~s~.");
           show_message = false;
        }

        // Resets the injury state so the prompt can show again after respawn.
        if (player.IsDead)
        {
            is_injured = false;
             Function.Call(Hash.ANIMPOSTFX_STOP, "RaceTurbo");
        }
    }

    void OnKeyDown(Object sender, KeyEventArgs e)
    {
       
    }

    void OnKeyUp(Object sender, KeyEventArgs e)
    {
        //Checking if player is injured.
        if (!(player.Health > min_health))
        {
            // The key works only when health is at or below min_health, for example 20 with the
            // default setting.
            if (e.KeyCode == key && !player.IsDead && !switchingChar)
            {
               if (number_of_painkillers > 0)
               {
                    show_message = true;
                    player.ClearBloodDamage();
                    Function.Call(Hash._PLAY_AMBIENT_SPEECH1, player, "ROLLERCOASTER_CHAT_NORMAL", "SPEECH_PARAMS_FORCE_FRONTEND", 1);

                    is_injured = false;
                     // With health 20 and health_to_add 50, health becomes 70.
                     player.Health += health_to_add;
                     Function.Call(Hash.ANIMPOSTFX_PLAY, "PeyoteOut", 0, false);

                    number_of_painkillers--;

                    UI.Notify("~r~Interfectum painkillers~s~ remaining : " + number_of_painkillers.ToString());
               } else
               {
                    UI.Notify("Actually you can't ~r~kill your pain~s~! You can buy some at ~g~Smoke On The Water~s~ shop.");
               }
            }
            
        }

        // Buys all missing pills at once: with 3 of 8 left, 5 pills cost 50; with less than 50
        // money nothing happens, as there is no partial purchase.
        if ((e.KeyCode == Keys.E) && (player.IsInRangeOf(new Vector3(-1174.468f, -1573.587f, 4.370462f), 8f)) && (number_of_painkillers < max_number_of_painkillers) && player.IsOnFoot && Game.Player.Money >= (max_number_of_painkillers - number_of_painkillers) * painkiller_price)
        {
            int pills_bought = max_number_of_painkillers - number_of_painkillers;
            number_of_painkillers = max_number_of_painkillers;

            UI.Notify("You have bought " + pills_bought.ToString() + " ~r~Interfectum painkillers~s~ for ~g~" + ((pills_bought) * painkiller_price).ToString() + "$~s~.");
            Game.Player.Money -= (pills_bought) * painkiller_price;
        }
    }
}
