/*
 * Plays registration, the leaderboard and online battles against a GameServer.Server on a free
 * loopback port. Each Device call begins a fresh run on the map that points at that server.
 * Players saved on the server persist across Device calls within one test, which is how a second
 * device finds the first as its opponent. The last test points at a port where no server was
 * started and expects each press to close its windows instead of leaving them waiting.
 */
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>A fresh run (a new device) on the map at this level, its saved games on the given server.</summary>
    static void Device(string url, int level)
    {
        Play.Map(level);
        DataBase.DBPHP = url;
    }

    static void Register(string name, string email)
    {
        // Types into the username window's fields and saves; the first test expects the window to
        // stay open when a check fails.
        Play.Do("press Open_List_Player", "type InputField_Name " + name, "type InputField_Email " + email, "press Btn_SaveUserName");
    }

    [Fact]
    public void RegisteringChecksTheNameAndEMailAndTheLeaderboardOpens()
    {
        int port = Play.FreePort();
        using (GameServer.Server server = new GameServer.Server(port))
        {
            server.Start();
            Device("http://127.0.0.1:" + port + "/", 2);
            Register("", "ali@example.com");
            Assert.True(Play.Shown("Window_UserName"));
            Assert.Equal("Error : Your Name Is Empty!", Play.Text("Canvas/Window_UserName/ErrorMessage"));
            // The error text is cleared after about two seconds, so a 2.1 second wait must leave
            // it empty.
            Play.Do("wait 2.1");
            Assert.Equal("", Play.Text("Canvas/Window_UserName/ErrorMessage"));
            // Each address lacks an '@', a dot after it, or both, and each must give the same
            // email error.
            foreach (string bad in new[] { "ali", "ali@example", "ali.example" })
            {
                Play.Do("type InputField_Name Ali", "type InputField_Email " + bad, "press Btn_SaveUserName");
                Assert.Equal("Error : Email Is Incorrect!", Play.Text("Canvas/Window_UserName/ErrorMessage"));
            }
            Play.Do("type InputField_Email ali@example.com", "press Btn_SaveUserName");
            Assert.False(Play.Shown("Window_UserName"));
            Assert.Equal("Ali", PlayerPrefs.GetString("username"));

            Play.Do("press Close_ListPlayers", "press Open_List_Player");
            Assert.True(Play.Shown("Window_ListPlayers") && !Play.Shown("Window_UserName") && !Play.Shown("Window_Loading"));
            // The leaderboard shows the name in lower case, while PlayerPrefs keeps it as typed.
            Assert.Equal("ali", Play.Text("Canvas/Window_ListPlayers/List_10_Players/Row_1"));
            Assert.Equal("2", Play.Text("Canvas/Window_ListPlayers/PlayerLevel"));

            // No one else to fight online: the search ends and the roster stays.
            Play.Do("press Close_ListPlayers");
            Play.Roster(("Tank_1", 1));
            Play.Do("press StartBattle_online");
            Assert.True(Play.Shown("Window_Army") && !Play.Shown("Window_Searching") && !Play.Shown("Window_PlayerVSCom"));
        }
    }

    [Fact]
    public void AnOnlineBattleIsFoughtAgainstAnotherPlayersLevelAndItsResultIsReported()
    {
        int port = Play.FreePort();
        string url = "http://127.0.0.1:" + port + "/";
        using (GameServer.Server server = new GameServer.Server(port))
        {
            server.Start();
            Device(url, 7);
            Register("Ali", "ali@example.com");
            // A second fresh device at level 3 registers Bob, so when Bob searches, the only other
            // saved player is Ali.
            Device(url, 3);
            Register("Bob", "bob@example.com");
            Play.Do("press Close_ListPlayers");
            Play.Roster(("Tank_1", 10));
            Play.Do("press StartBattle_online");
            Assert.True(Play.Shown("Window_PlayerVSCom"));
            Assert.Equal("Bob\n-----\nlvl: 3", Play.Text("Canvas/Window_PlayerVSCom/Window/Player"));
            Assert.Equal("ali\n-----\nlvl: 0", Play.Text("Canvas/Window_PlayerVSCom/Window/Com"));
            // The versus window shows both sides for about three seconds before the battle starts,
            // so StartBattle stays false until the 3.1 second wait.
            Assert.False(GPManager.StartBattle);
            Play.Do("wait 3.1");
            Assert.True(GPManager.StartBattle && GPManager.OnlineBattle && Play.Shown("GamePlayPanel"));
            Assert.False(Play.Shown("Window_PlayerVSCom"));

            Play.Place("Tank_1", 10);
            // Ten tanks on tiles 1 to 10 are expected to win within 90 simulated seconds, checked
            // every quarter second.
            Assert.True(Play.Until(() => Play.Shown("Window_Win"), 90));
            Assert.Equal("150", Play.Text("Canvas/Window_Win/MessageBox/ExtraCoins"));
            Play.Do("press SaveGame_win", "press Open_List_Player");
            // After the win is saved, Bob's list counts one win, and bob is ranked first with
            // level 3 and one win.
            Assert.Equal("1", Play.Text("Canvas/Window_ListPlayers/PlayerWins"));
            Assert.Equal("bob", Play.Text("Canvas/Window_ListPlayers/List_10_Players/Row_1"));
            Assert.Equal("3", Play.Text("Canvas/Window_ListPlayers/List_10_Players/Row_1/Level"));
            Assert.Equal("1", Play.Text("Canvas/Window_ListPlayers/List_10_Players/Row_1/Wins"));
            Assert.False(GPManager.OnlineBattle);

            Play.Do("press Close_ListPlayers");
            Play.Roster(("Tank_1", 1));
            Play.Do("press StartBattle_online", "wait 3.1");
            // A single tank against the same opponent is expected to lose within 120 seconds.
            Assert.True(Play.Until(() => Play.Shown("Window_Lose"), 120));
            Play.Do("press SaveGame_lose", "press Open_List_Player");
            // Both have one win now; the older player comes first.
            Assert.Equal("ali", Play.Text("Canvas/Window_ListPlayers/List_10_Players/Row_1"));
            Assert.Equal("1", Play.Text("Canvas/Window_ListPlayers/List_10_Players/Row_1/Wins"));
        }
    }

    [Fact]
    public void WithTheServerStoppedThePressesLeaveNoWindowWaiting()
    {
        // No server is started on this port, so requests to it fail.
        Device("http://127.0.0.1:" + Play.FreePort() + "/", 2);
        // With a name and email already saved, the list press is expected to skip the username
        // window as well.
        PlayerPrefs.SetString("username", "Ali");
        PlayerPrefs.SetString("useremail", "ali@example.com");
        Play.Do("press Open_List_Player");
        Assert.False(Play.Shown("Window_Loading") || Play.Shown("Window_ListPlayers") || Play.Shown("Window_UserName"));
        Play.Roster(("Tank_1", 1));
        Play.Do("press StartBattle_online", "wait 3.1");
        Assert.False(Play.Shown("Window_Loading") || Play.Shown("Window_Searching") || Play.Shown("Window_PlayerVSCom") || GPManager.StartBattle);
    }
}
