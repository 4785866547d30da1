/*
 * These tests drive the login scene through a Scene object by sending it text actions such as
 * "click X", "type text", "key K" and "result game,value,time,multiplier", then check widget
 * state, the loaded scene name, shared static variables and captured console output. Each test
 * gets its own preferences file and a base URL on a free loopback port where nothing listens until
 * GameServer is started, so tests without a server see a refused connection. Parallel runs are
 * disabled because all of this state is static and shared between tests.
 */
using Static;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ErrorCategory = Assets.scripts.Utility.ErrorCategory;
using ErrorSeverity = Assets.scripts.Utility.ErrorSeverity;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests : IDisposable
{
    /// <summary>
    /// Console output is sent here by the constructor, so print jobs and logged widget states can
    /// be checked as plain text.
    /// </summary>
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Stays null unless Start is called with withServer, which is why Dispose closes it with a
    /// null check.
    /// </summary>
    private HttpListener server;

    public JobTests()
    {
        // Port 0 makes the system pick a free port; the listener is stopped right away so the port
        // is free for GameServer, and until then connections to it are refused.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Static_ServiceVariable.ServiceBaseURL = "http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        // A fresh temp file per test keeps a password saved in one test from showing up in
        // another, while repeated Start calls within one test still share it, as after a restart.
        ZPlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        // Retailer data is static, so a login from an earlier test would otherwise carry over.
        Static_RuntimeVariable.Retailer_Data_clear();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        server?.Close();
        // File.Delete does not throw when the file was never written.
        File.Delete(ZPlayerPrefs.FilePath);
    }

    /// <summary>
    /// The server has to be running before the Scene is built, because the checks made at startup
    /// run during RunUntilIdle; calling Start again in the same test stands for restarting the
    /// terminal.
    /// </summary>
    private Scene Start(bool withServer = false)
    {
        if (withServer)
        {
            server = GameServer.Start(Static_ServiceVariable.ServiceBaseURL);
        }
        var scene = new Scene();
        Host.RunUntilIdle();
        return scene;
    }

    /// <summary>
    /// The field is clicked first so it takes focus and the typed text goes into it.
    /// </summary>
    private static void Type(Scene scene, string field, string text)
    {
        scene.Act("click " + field);
        scene.Act("type " + text);
    }

    /// <summary>
    /// These credentials are accepted by GameServer: a later test sees retailer ID 1001 after
    /// logging in with them.
    /// </summary>
    private Scene StartAndEnter()
    {
        var scene = Start(withServer: true);
        Type(scene, "TextEmail", "R1001");
        Type(scene, "TextPassword", "pass1001");
        return scene;
    }

    [Fact]
    public void LoginStartShowsDateAndSavedPasswordAndStaysLockedWithoutAnswer()
    {
        // The password is written before the scene starts so that login reads it at startup; with
        // no server, the lock on input is never lifted.
        ZPlayerPrefs.SetString(Static_FixedVariable.Key_Password, "secret");
        var scene = Start();
        Assert.Equal(DateTime.Now.ToString("MMM dd yyyy"), scene.Login.lblDateLabel.text);
        Assert.Equal("secret", scene.Login.TextPassword.text);
        Assert.True(scene.Login.toggle.isOn);
        Assert.True(Static_RuntimeVariable.LockUserInput);
    }

    [Fact]
    public void RememberToggleSavesAndRemovesThePassword()
    {
        var scene = Start();
        scene.Act("click RememberPassword");
        // Clicking with an empty password asks for input and stores nothing.
        Assert.Equal(Static_FixedVariable.Error_Code_RequiredInput, scene.Popup.lblMessage.text);
        Assert.False(ZPlayerPrefs.HasKey(Static_FixedVariable.Key_Password));
        // The toggle is turned off without firing its handler, so the next click takes the save
        // path.
        scene.Login.toggle.SetIsOnWithoutNotify(false);
        Type(scene, "TextPassword", "pw");
        scene.Act("click RememberPassword");
        Assert.Equal(Static_FixedVariable.Message_Saved, scene.Popup.lblMessage.text);
        scene = Start();
        Assert.Equal("pw", scene.Login.TextPassword.text);
        // The saved password left the toggle on, so this click removes it.
        scene.Act("click RememberPassword");
        Assert.Equal(Static_FixedVariable.Message_Removed, scene.Popup.lblMessage.text);
        scene = Start();
        Assert.Equal("", scene.Login.TextPassword.text);
        Assert.False(scene.Login.toggle.isOn);
    }

    [Fact]
    public void KeyboardQuitsAtOnceAndMovesFocusOnceUnlocked()
    {
        var scene = Start();
        // Escape quits even while input is locked, but Tab moves no focus until the lock is
        // lifted.
        scene.Act("key Escape");
        Assert.True(Host.quit);
        scene.Act("key Tab");
        Assert.Null(InputField.focused);
        Static_RuntimeVariable.LockUserInput = false;
        scene.Act("key Tab");
        Assert.True(scene.Login.TextEmail.isFocused);
        scene.Act("key Tab");
        Assert.True(scene.Login.TextPassword.isFocused);
        // Only the password field was focused and nothing was typed, so Enter reports required
        // input.
        scene.Act("key KeypadEnter");
        Assert.Equal(Static_FixedVariable.Error_Code_RequiredInput, scene.Popup.lblMessage.text);
    }

    [Fact]
    public void LoginAsksToWaitWhileLockedAndForBothFields()
    {
        var scene = Start();
        // The lock is checked before the fields, so the wait message comes even though both fields
        // are empty.
        scene.Act("click Login");
        Assert.Equal(Static_FixedVariable.Message_PleaseWait, scene.Popup.lblMessage.text);
        Static_RuntimeVariable.LockUserInput = false;
        Type(scene, "TextPassword", "pw");
        scene.Act("click Login");
        Assert.Equal(Static_FixedVariable.Error_Code_RequiredInput, scene.Popup.lblMessage.text);
    }

    [Fact]
    public void NetworkFailureShowsTheErrorBoxWithQuit()
    {
        // No server was started, so the startup request is refused and the box offers Quit.
        var scene = Start();
        Assert.True(scene.ErrorBox.gameObject.activeSelf);
        Assert.Equal(Static_FixedVariable.Error_Code_NetworkIssue, scene.ErrorBox.lblCode.text);
        Assert.StartsWith("Connection refused", scene.ErrorBox.lblMessage.text);
        Assert.Equal("Quit", scene.ErrorBox.lblButton.text);
        // "abcdef" cut to 3 keeps the first three characters, "abc".
        Assert.Equal("abc", Static_Function.TruncateLongString("abcdef", 3));
    }

    [Fact]
    public void ErrorBoxButtonQuitsUpdatesOrCloses()
    {
        var scene = Start();
        // The box still holds the network error from startup, so its button quits and hides the
        // box.
        scene.Act("click ErrorButton");
        Assert.True(Host.quit);
        Assert.False(scene.ErrorBox.gameObject.activeSelf);
        scene.ErrorBox.ShowError("E", "update", ErrorSeverity.Warning, "Update", ErrorCategory.Update);
        scene.Act("click ErrorButton");
        Assert.Equal(Static_FixedVariable.SceneName_Updater, SceneManager.loadedScene);
        // The earlier click set quit, so it is cleared here for the checks that follow to see only
        // the new clicks.
        Host.quit = false;
        scene.ErrorBox.ShowError("E", "note", ErrorSeverity.Warning, "OK", ErrorCategory.None);
        scene.Act("click ErrorButton");
        Assert.False(Host.quit || scene.ErrorBox.gameObject.activeSelf);
        scene.ErrorBox.ShowError("E", "note", ErrorSeverity.Warning, "OK", ErrorCategory.Ethernet);
        scene.Act("click CloseError");
        Assert.False(Host.quit || scene.ErrorBox.gameObject.activeSelf);
    }

    [Fact]
    public void MessagePanelCloseGoesBackToGameSelection()
    {
        var scene = Start();
        scene.Act("click BackToGameSelection");
        Assert.Equal(Static_FixedVariable.SceneName_GameSelection, SceneManager.loadedScene);
    }

    [Fact]
    public void TestPrintPrintsOnlyWithAPrintHandler()
    {
        // The printer object is turned off before startup runs, so the scene has no print handler
        // and the sample click prints nothing.
        var scene = new Scene();
        scene.Printer.gameObject.SetActive(false);
        Host.RunUntilIdle();
        scene.Act("click PrintSample");
        Assert.DoesNotContain("TEST", output.ToString());
        Assert.False(Static_RuntimeVariable.Retailer_Data.IsPrintTicket);
        // The game type is chosen before restarting, and the sample ticket names it, for example
        // "Game: LC12".
        Static_RuntimeVariable.SelectedGameType = GameType.LC12;
        scene = Start();
        scene.Act("click PrintSample");
        Assert.Contains("*** TEST ***" + Environment.NewLine + "Game: LC12", output.ToString());
        Assert.True(Static_RuntimeVariable.Retailer_Data.IsPrintTicket);
    }

    [Fact]
    public void ResultCardShowsEachGameTypesResult()
    {
        var scene = Start();
        var card = scene.Card;
        Assert.True(card.gameObject.GetComponent<Image>().enabled);
        Assert.Contains("ResultCard.CurrentResult = True", output.ToString());
        // For each game type, the last entry of its list must show sprite "Result" plus that
        // entry's position; a list of 12 entries gives "Result11".
        var lists = new Dictionary<GameType, List<string>>
        {
            [GameType.Spin2WinTwist] = Static_ResultList.ResultList_SC,
            [GameType.Card_Joker] = Static_ResultList.ResultList_12,
            [GameType.Card16Twist] = Static_ResultList.ResultList_16,
            [GameType.Card_20] = Static_ResultList.ResultList_20,
            [GameType.Card_24] = Static_ResultList.ResultList_24,
            [GameType.Card_12Twist] = Static_ResultList.ResultList_12Twist,
            [GameType.Card52] = Static_ResultList.ResultList_52,
            [GameType.LC10] = Static_ResultList.ResultList_LC10,
            [GameType.LC12] = Static_ResultList.ResultList_LC12,
            [GameType.LCHorse] = Static_ResultList.ResultList_LCHR,
            [GameType.Rashi] = Static_ResultList.ResultList_Rashi,
            [GameType.LCard] = Static_ResultList.ResultList_LCAB_104
        };
        foreach (var list in lists)
        {
            scene.Act("result " + list.Key + "," + list.Value.Last() + ",10:00,N");
            Assert.Equal("Result" + (list.Value.Count - 1), card.imgResult.sprite.name);
        }
        Assert.Equal(104, Static_ResultList.ResultList_LCAB_104.Distinct().Count());
        Assert.Equal(("Spirit", Color.white), (card.ResultTextHorse.text, card.ResultText.color));
        // The captured output is cleared so the next checks only see the jackpot lines logged from
        // here on.
        output.GetStringBuilder().Clear();
        scene.Act("result Spin_to_Win,7,10:00,N");
        Assert.Contains("JackpotImage.active = True" + Environment.NewLine + "JackpotImage.sprite = Jackpot0", output.ToString());
        // Calling ShowResult directly with multiplier N on Card52 hides the jackpot image.
        card.gameType = GameType.Card52;
        card.ShowResult("KH", "10:00", "N");
        Assert.Contains("JackpotImage.active = False", output.ToString());
        // Once jackpots are switched on, the multiplier "3X" is expected to give sprites
        // ResultJackpot25 and Jackpot2.
        Static_RuntimeVariable.Retailer_Data.ShowJackpot = true;
        scene.Act("result Card52,KH,10:00,3X");
        Assert.Equal("ResultJackpot25", card.imgResult.sprite.name);
        Assert.Contains("JackpotImage.sprite = Jackpot2", output.ToString());
        // The result "TD" is split into one character per text field, and the multiplier K is
        // shown as text.
        scene.Act("result Andar_Bahar,TD,10:00,K");
        Assert.Equal(("T", "D", "K"), (card.ResultText.text, card.ResultText2.text, card.txtMultiply.text));
        // For "478" the second and third texts hold the endings "78" and "8"; multiplier N leaves
        // the multiplier text empty.
        scene.Act("result TripleTwist,478,10:00,N");
        Assert.Equal(("78", "8", ""), (card.ResultText2.text, card.ResultText3.text, card.txtMultiply.text));
        // Each tuple gives a game, a result value and the color its result text must take.
        foreach (var (game, result, color) in new[] { ("Amerikan_Roulette", "00", Color.green), ("European_Roulette", "32", Color.red), ("Mini_Roulette", "11", Color.black), ("LC12", "9", Color.blue) })
        {
            scene.Act("result " + game + "," + result + ",10:00,N");
            Assert.Equal(color, card.ResultText.color);
        }
        // The three parts split at "-" each set one image.
        scene.Act("result CrownAnchor,Anchor-Spade-Club,10:00,N");
        Assert.Equal(("Result1", "Result4", "Result5"), (card.imgResult.sprite.name, card.imgResult1.sprite.name, card.imgResult2.sprite.name));
        // An empty result hides the whole card.
        scene.Act("result Card52,,10:00,N");
        Assert.False(card.gameObject.activeSelf);
    }

    [Fact]
    public void VersionCheckShowsBothVersionsAndUnlocks()
    {
        var scene = Start(withServer: true);
        // With the server up, the server version and the running version are shown on two lines,
        // and input is unlocked.
        Assert.Equal("Server Version: 8" + Environment.NewLine + "Running Version: 7", scene.Login.lblVersionInfo.text);
        Assert.False(Static_RuntimeVariable.LockUserInput);
    }

    [Fact]
    public void SettingsLoadFromTheServer()
    {
        Start(withServer: true);
        Assert.Contains(new KeyValuePair<string, string>("Currency", "INR"), Static_RuntimeVariable.CommonSettings);
    }

    [Fact]
    public void RetailerLogsInByReturnAndIsRefusedAWrongPassword()
    {
        var scene = StartAndEnter();
        // Return logs in, loads game selection and fills the common request with the retailer ID,
        // ShowAllDraw on and a 32-character token.
        scene.Act("key Return");
        Assert.Equal(Static_FixedVariable.SceneName_GameSelection, SceneManager.loadedScene);
        Assert.Equal(1001, Static_RuntimeVariable.Retailer_Data.ID);
        Assert.Equal((1001, true), (Static_RuntimeVariable.Common_Request.RetailerID, Static_RuntimeVariable.Common_Request.ShowAllDraw));
        Assert.Equal(32, Static_RuntimeVariable.Common_Request.AuthToken.Length);
        // A second login with the wrong password shows the server's message and resets the
        // retailer ID to 0.
        Type(scene, "TextPassword", "wrong");
        scene.Act("click Login");
        Assert.Equal("Wrong password.", scene.Popup.lblMessage.text);
        Assert.Equal(0, Static_RuntimeVariable.Retailer_Data.ID);
    }

    [Fact]
    public void LoginWithTheServerStoppedShowsReload()
    {
        var scene = StartAndEnter();
        // The server answered the startup checks and is closed only now, so just the login request
        // fails, with code E101 and a Reload button.
        server.Close();
        scene.Act("click Login");
        Assert.Equal(("E101", "Reload"), (scene.ErrorBox.lblCode.text, scene.ErrorBox.lblButton.text));
    }

    [Fact]
    public void TestPrintIsRecordedForTheNextLogin()
    {
        var scene = StartAndEnter();
        scene.Act("click Login");
        Assert.False(Static_RuntimeVariable.Retailer_Data.IsPrintTicket);
        scene.Act("click PrintSample");
        // Retailer data is cleared before logging in again, so IsPrintTicket being true must come
        // from that second login.
        Static_RuntimeVariable.Retailer_Data_clear();
        scene.Act("click Login");
        Assert.True(Static_RuntimeVariable.Retailer_Data.IsPrintTicket);
    }
}
