/*
 * Shared definitions for the scripts: the game types, mutable global state that they read and
 * write (Act sets SelectedGameType before showing a result), fixed keys, codes and messages, the
 * server addresses, and lookups that turn a result code into a colour, a name or an index. The
 * service URLs are properties recomputed from ServiceBaseURL on every read, so changing the base
 * redirects all of them. The result lists are built once, in declaration order, when
 * Static_ResultList is first used.
 */
using Microsoft.Win32;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Static
{
    /// <summary>
    /// Act parses these names exactly, case included. The declaration order fixes the underlying
    /// values 0 to 23, so inserting a member renumbers those after it.
    /// </summary>
    public enum GameType
    {
        Spin_to_Win,
        Spin2WinTwist,
        Andar_Bahar,
        DoubleTwist,
        Triple_Chance,
        TripleTwist,
        Amerikan_Roulette,
        European_Roulette,
        Mini_Roulette,
        Card_Joker,
        Card_12Twist,
        Card_16,
        Card16Twist,
        Card_20,
        Card_24,
        Card52,
        Card120,
        LC10,
        LC12,
        LCHorse,
        LCAB,
        LCard,
        CrownAnchor,
        Rashi
    }

    public static class Static_RuntimeVariable
    {
        public static bool LockUserInput;
        /// <summary>
        /// Both objects start as empty instances rather than null.
        /// </summary>
        public static Common_Request Common_Request = new Common_Request();
        public static RetailerLogin_Response Retailer_Data = new RetailerLogin_Response();
        public static List<KeyValuePair<string, string>> CommonSettings;
        public static GameType SelectedGameType;

        /// <summary>
        /// A fresh empty response replaces the old one instead of null, so readers never meet null.
        /// Any reference taken to the old object keeps its old values.
        /// </summary>
        public static void Retailer_Data_clear()
        {
            Retailer_Data = new RetailerLogin_Response();
        }
    }

    public static class Static_FixedVariable
    {
        public const string Key_UserName = "UserName";
        public const string Key_Password = "Password";
        public const string Key_SystemID = "SystemID";
        public const int AppVersionID = 7;
        public static int AppVersionIDServer;
        public static bool AppVersionForceRequired;
        public const string Error_Code_NetworkIssue = "E101";
        /// <summary>
        /// Unlike Error_Code_NetworkIssue, this one holds the code and its message in one string.
        /// </summary>
        public const string Error_Code_RequiredInput = "E102: Enter the retailer code and the password.";
        public const string Message_PleaseWait = "Please wait...";
        public const string Message_Saved = "Password saved.";
        public const string Message_Removed = "Password removed.";
        public const string SceneName_Updater = "Updater";
        public const string SceneName_GameSelection = "GameSelection";
    }

    public static class Static_ServiceVariable
    {
        // The game server's address: this machine unless GAME_SERVER_URL says otherwise.
        public static string ServiceBaseURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:5080/";
        public const string AccessCode = "RT-TERMINAL";
        public static string ServiceURL_UpdateCheck => ServiceBaseURL + "api/UpdateCheck/{0}";
        public static string ServiceURL_SettKeyValList => ServiceBaseURL + "api/SettKeyValList";
        public static string ServiceURL_RetailerLogin => ServiceBaseURL + "api/RetailerLogin";
        public static string ServiceURL_RetailerVersionIDUpdate => ServiceBaseURL + "api/RetailerVersionIDUpdate/{0}";
        public static string ServiceURL_TestPrintStatusUpdate => ServiceBaseURL + "api/TestPrintStatusUpdate";
        public const int ServiceRequestTimeout = 10;
        public const string ServiceRequestContentHeader = "Content-Type";
        public const string ServiceRequestContentType = "application/json";
    }

    public static class Static_Keyboard
    {
        public const KeyCode Key_Close = KeyCode.Escape;
    }

    public static class Static_Function
    {
        public enum RegistryKeyList
        {
            UserCode
        }

        /// <summary>
        /// The red numbers of a standard roulette wheel. Any other number except 0 is black.
        /// </summary>
        private static readonly int[] RouletteRed = { 1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36 };
        private static readonly string[] HorseNames = { "Thunder", "Blaze", "Comet", "Shadow", "Storm", "Spirit" };
        private static readonly Color[] HorseColors = { Color.red, Color.blue, Color.green, Color.yellow, Color.black, Color.white };
        private static readonly string[] CrownAnchorSymbols = { "Crown", "Anchor", "Heart", "Diamond", "Spade", "Club" };

        public static string TruncateLongString(string value, int maxLength)
        {
            // "ABCDEFG" with maxLength 4 gives "ABCD", and a string no longer than the limit comes
            // back unchanged. A negative maxLength makes Substring throw.
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        // Only called on Windows.
        public static string ReadFromRegistry(RegistryKeyList key)
        {
            // Registry.GetValue gives null when the key is missing and the default "" when the
            // value is missing, so both cases end as an empty string.
            return Registry.GetValue(@"HKEY_CURRENT_USER\Software\RetailTerminal", key.ToString(), "")?.ToString() ?? "";
        }

        // 0 and 00 are green; mini roulette's 1 to 12 are coloured as on the full wheel.
        public static Color RouletteColorByResult(string result, bool mini = false)
        {
            // "00" parses to 0 and so comes out green. "23" is in the red list and gives red, "24"
            // gives black, and text that is not a number throws FormatException.
            int number = int.Parse(result);
            return number == 0 ? Color.green : RouletteRed.Contains(number) ? Color.red : Color.black;
        }

        // 1 to 4 red, 5 to 8 green, 9 to 12 blue.
        public static Color LC12ColorByResult(string result)
        {
            // "7" gives (7 - 1) / 4 = 1, green, and "12" gives 11 / 4 = 2, blue. "0" gives -1 / 4,
            // which truncates to 0, red. "13" or above throws IndexOutOfRangeException.
            return new[] { Color.red, Color.green, Color.blue }[(int.Parse(result) - 1) / 4];
        }

        public static Color LCHorseColorByResult(string result)
        {
            // "1" to "6" give red, blue, green, yellow, black and white. "0" or "7" throws
            // IndexOutOfRangeException, as does the name lookup below.
            return HorseColors[int.Parse(result) - 1];
        }

        public static string GetHorseNameByResult(string result)
        {
            return HorseNames[int.Parse(result) - 1];
        }

        public static int GetImageIndexByName_CrownAnchor(string name)
        {
            // The match is case-sensitive, and a name not in the list gives -1.
            return Array.IndexOf(CrownAnchorSymbols, name);
        }
    }

    // The result codes of each game in the order of its sprites; a card is its rank and its suit, 10 being T.
    public static class Static_ResultList
    {
        /// <summary>
        /// Suits are the outer loop, so Cards("JQK") gives JS, QS, KS, JH, QH, KH, then diamonds
        /// and clubs: 12 codes in all.
        /// </summary>
        private static List<string> Cards(string ranks)
        {
            return (from suit in "SHDC" from rank in ranks select rank.ToString() + suit).ToList();
        }

        private static List<string> Numbers(int first, int count)
        {
            // Numbers(1, 12) gives "1" to "12".
            return Enumerable.Range(first, count).Select(number => number.ToString()).ToList();
        }

        /// <summary>
        /// Each list's size matches its name, for example Cards("TJQKA") gives 5 × 4 = 20.
        /// ResultList_12 and ResultList_12Twist are separate lists with equal contents.
        /// </summary>
        public static readonly List<string> ResultList_SC = Numbers(0, 10);
        public static readonly List<string> ResultList_12 = Cards("JQK");
        public static readonly List<string> ResultList_12Twist = Cards("JQK");
        public static readonly List<string> ResultList_16 = Cards("JQKA");
        public static readonly List<string> ResultList_20 = Cards("TJQKA");
        public static readonly List<string> ResultList_24 = Cards("9TJQKA");
        public static readonly List<string> ResultList_52 = Cards("A23456789TJQK");
        public static readonly List<string> ResultList_LC10 = Numbers(0, 10);
        public static readonly List<string> ResultList_LC12 = Numbers(1, 12);
        public static readonly List<string> ResultList_LCHR = Numbers(1, 6);
        public static readonly List<string> ResultList_Rashi = new List<string> { "Mesh", "Vrishabh", "Mithun", "Kark", "Simha", "Kanya", "Tula", "Vrishchik", "Dhanu", "Makar", "Kumbh", "Meen" };
        // Andar (A) or Bahar (B) and the card.
        public static readonly List<string> ResultList_LCAB_104 = ResultList_52.Select(card => "A" + card).Concat(ResultList_52.Select(card => "B" + card)).ToList();
    }
}
