// The start: it does Unity's part. It builds the scene in code and wires it as the Inspector would, then
// takes one user action a line from standard input and runs frames after each until nothing is pending.
using Assets.scripts.Print;
using Assets.scripts.Utility;
using Static;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole UI in code and keeps the wired components as fields so that Act can drive them.
/// Creating a second Scene discards the first one's objects through Host.Reset.
/// </summary>
public class Scene
{
    public readonly LoginScript Login;
    public readonly MessageScript Message;
    public readonly MigrationWindow Migration;
    public readonly OldResultCard Card;
    public readonly ErrorMessageBox ErrorBox;
    public readonly popupScript Popup;
    public readonly PrintHandler Printer;
    /// <summary>
    /// Maps the click names that Act accepts to the handlers they run. The delegates are bound to
    /// this scene's components when the constructor runs.
    /// </summary>
    public readonly Dictionary<string, Action> Buttons;

    public Scene()
    {
        // The host is cleared before any GameObject is made, because each new GameObject registers
        // itself in the host's list. Without this, objects of an earlier scene would keep getting
        // Start and Update.
        Host.Reset();
        ErrorBox = Add<ErrorMessageBox>("ErrorBox");
        ErrorBox.lblCode = Add<Text>("ErrorCode");
        ErrorBox.lblMessage = Add<Text>("ErrorMessage");
        ErrorBox.lblButton = Add<Text>("ErrorButton");
        // The box stays hidden until ShowError activates it. While it is inactive, its components
        // get neither Start nor Update in the frame loop.
        ErrorBox.gameObject.SetActive(false);
        Popup = Add<popupScript>("Popup");
        Popup.lblMessage = Add<Text>("PopupMessage");
        Login = Add<LoginScript>("Login");
        Login.TextEmail = Add<InputField>("TextEmail");
        Login.TextPassword = Add<InputField>("TextPassword");
        Login.ErrorMsgBox = ErrorBox;
        Login.PopupDialog = Popup;
        Login.lblVersionInfo = Add<Text>("VersionInfo");
        Login.lblDateLabel = Add<Text>("DateLabel");
        Login.toggle = Add<Toggle>("RememberPassword");
        // The toggle's new value is dropped: CredToggleChanged runs on every set of isOn, and the
        // RememberPassword click below sets it too.
        Login.toggle.onValueChanged.AddListener(isOn => Login.CredToggleChanged());
        // Pressing the error box's button passes the category of the last ShowError to the login
        // script.
        ErrorBox.OnButtonClick.AddListener(Login.OnSystemError_Handler);
        Message = Add<MessageScript>("Message");
        // MessageScript, MigrationWindow and OldResultCard hold these references in non-public
        // fields, so they are set by reflection before any Start runs.
        Wire(Message, "_PopupMessageBox", Popup);
        Wire(Message, "_ErrorDialog", ErrorBox);
        Migration = Add<MigrationWindow>("Migration");
        Wire(Migration, "ErrorMsgBox", ErrorBox);
        Wire(Migration, "PopupDialog", Popup);
        Printer = Add<PrintHandler>("Printer");
        Card = Add<OldResultCard>("ResultCard");
        // The card's own object also carries an Image and an Animator, where GetComponent on that
        // object can find them.
        Card.gameObject.AddComponent<Image>();
        Card.gameObject.AddComponent<Animator>();
        // These are sprites with only a name, Result0 to Result103. The count of 104 equals the
        // entries of ResultList_LCAB_104.
        Card.resultImages = Sprites("Result", 104);
        Card.resultImages_Snd = Sprites("ResultJackpot", 104);
        Card.jackpotSprites = Sprites("Jackpot", 10);
        Card.imgResult = Add<Image>("ResultImage");
        Card.imgResult1 = Add<Image>("ResultImage1");
        Card.imgResult2 = Add<Image>("ResultImage2");
        Card.txtDrawTime = Add<Text>("DrawTime");
        Card.txtMultiply = Add<Text>("Multiply");
        Card.ResultText = Add<Text>("ResultText");
        Card.ResultText2 = Add<Text>("ResultText2");
        Card.ResultText3 = Add<Text>("ResultText3");
        Card.ResultTextHorse = Add<Text>("ResultTextHorse");
        Wire(Card, "jackpotImage", Add<Image>("JackpotImage"));
        Card.CurrentResult = true;
        Card.ShowBackground = true;
        // An unknown name makes Act throw KeyNotFoundException, which Main prints before reading
        // the next line.
        Buttons = new Dictionary<string, Action>
        {
            ["TextEmail"] = Login.TextEmail.Select,
            ["TextPassword"] = Login.TextPassword.Select,
            ["Login"] = Login.LoginValidate,
            ["RememberPassword"] = () => Login.toggle.isOn = !Login.toggle.isOn,
            ["ErrorButton"] = ErrorBox.ButtonClick,
            ["CloseError"] = Login.CloseErrorDialog,
            ["BackToGameSelection"] = Message.CloseButtonClick_BackToGameSelection,
            ["PrintSample"] = Migration.PrintSample,
            ["Exit"] = Migration.ExitApplication
        };
    }

    public static void Main()
    {
        var scene = new Scene();
        // Runs the first frames so that every Start has run before the first input line is read.
        Host.RunUntilIdle();
        string line;
        // The loop ends at the end of input, or once Application.Quit has set Host.quit.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                scene.Act(line);
            }
            catch (Exception e)
            {
                // GetBaseException reaches the innermost exception, so a failure in Start or
                // Update, which the host calls by reflection, prints its own message rather than
                // the wrapper's. If Act throws, its closing RunUntilIdle is skipped, and pending
                // frames wait for the next line.
                Console.WriteLine(e.GetBaseException().Message);
            }
        }
    }

    // key KEY, type TEXT (into the focused field), click NAME, or result GAMETYPE,RESULT,DRAWTIME,MULTIPLIER.
    public void Act(string line)
    {
        // Splits at the first space only, so "type a b" gives the command type and the text "a b".
        // An empty line gives the command "" and falls through to the help text.
        string[] words = line.Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "key":
                // Enum.Parse is case-sensitive here and throws on a name outside KeyCode. A number
                // such as "1" is also accepted and gives Return.
                Host.Press(Enum.Parse<KeyCode>(argument));
                break;
            case "type":
                // With no focused field, or a read-only one, the text is silently dropped.
                // Otherwise it replaces the field's whole text rather than appending to it.
                if (InputField.focused != null && !InputField.focused.readOnly)
                {
                    InputField.focused.text = argument;
                }
                break;
            case "click":
                Buttons[argument]();
                break;
            case "result":
                // For "result LC12,7,10:30,2" the game type becomes LC12 and ShowResult gets "7",
                // "10:30" and "2". Fewer than four parts throws IndexOutOfRangeException, and a
                // comma inside a value splits that value.
                string[] result = argument.Split(',');
                Card.gameType = Static_RuntimeVariable.SelectedGameType = Enum.Parse<GameType>(result[0]);
                Card.ShowResult(result[1], result[2], result[3]);
                break;
            default:
                Console.WriteLine("Actions: key KEY, type TEXT, click " + string.Join("|", Buttons.Keys) + ", result GAMETYPE,RESULT,DRAWTIME,MULTIPLIER");
                break;
        }
        // Frames run after every action so that Update sees a key just pressed, since the first
        // frame clears the keys. Coroutines started by the action also run until done.
        Host.RunUntilIdle();
    }

    /// <summary>
    /// Each call makes its own GameObject of that name, registered with the host, holding one
    /// component of type T that carries the same name.
    /// </summary>
    private static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    private static Sprite[] Sprites(string name, int count)
    {
        // Names run from the prefix plus 0 to the prefix plus count - 1, so Sprites("Jackpot", 10)
        // gives Jackpot0 to Jackpot9.
        return Enumerable.Range(0, count).Select(index => new Sprite { name = name + index }).ToArray();
    }

    // Sets a private serialized field, as the Inspector does.
    private static void Wire(object target, string field, object value)
    {
        // Only a non-public instance field is found. For a misspelt or public field, GetField
        // gives null and SetValue then throws NullReferenceException, so the Scene constructor
        // fails.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
