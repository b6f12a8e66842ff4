/*
 * Talks to a remote PHP script by posting a form whose mode field picks the request, then parses a
 * reply split on ';' into records and on '|' into fields. Open_List_Player, Send_To_DB and
 * Btn_SaveUserName start requests, and Get_Informations builds the form for each mode and then
 * fills either the leaderboard UI or the opponent list. A successful searchforplayer reply leads
 * to ChosePCPlayerTOBattle, which picks an opponent and shows the versus window. Three seconds
 * later StartBattleNow hands control to ArmyManager. The player's name and email persist in
 * PlayerPrefs, and the device identifier read in Start goes with most requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DataBase : MonoBehaviour
{
    /// <summary>
    /// Every request posts to this address, with its fields in the form body.
    /// </summary>
    public static string DBPHP = "https://www.gameserver.example/My-Files/Online/Games/PlayersInfos/ConquerTheWorld_Get_Set_Info.php?";

    /// <summary>
    /// Set in Awake so other scripts can reach the live component; a later instance replaces it.
    /// </summary>
    public static DataBase instance;

    public GameObject Windwo_UserName;
    public GameObject Window_ListPlayers;
    public GameObject LoadingScreen;
    public GameObject Window_PlayerVSCom;

    public Transform List_10_Players;
    public Text PlayerNameUI;
    public Text PlayerLevelUI;
    public Text PlayerWinsUI;

    public Text ErrorMessage;
    public InputField emailInputField;

    /// <summary>
    /// Filled only by Btn_SaveUserName and sent only with the register request; the other modes
    /// read PlayerPrefs instead.
    /// </summary>
    private string UserName = string.Empty;
    private string UserEmail = string.Empty;

    /// <summary>
    /// These fields describe the opponent picked by ChosePCPlayerTOBattle, and PCPlayerID is what
    /// the pcwin request sends.
    /// </summary>
    private int PCPlayerID;
    private string PCPlayerName;
    [HideInInspector] public string PCPlayerLevel;
    private int PlayerWins;

    /// <summary>
    /// Rebuilt from each successful searchforplayer reply.
    /// </summary>
    public List<PCPlayersList> PCPlayerList;
    [System.Serializable]
    public struct PCPlayersList
    {
        public int PCPlayerID;
        public string PCPlayerName;
        public string PCPlayerLevel;
    }

    private string imei;

    private void Awake()
    {
        instance = this;
    }


    // Use this for initialization
    void Start()
    {
        // Requests read this field, so they rely on Start having run first.
        imei = SystemInfo.deviceUniqueIdentifier;
    }

    public void Open_List_Player()
    {
        // Shows the name window when no name is stored or the name equals the stored email; the
        // leaderboard request below is sent either way.
        if (PlayerPrefs.GetString("username") == string.Empty || PlayerPrefs.GetString("username") == PlayerPrefs.GetString("useremail") || PlayerPrefs.GetString("username") == null || PlayerPrefs.GetString("useremail") == null)
        {
            Windwo_UserName.SetActive(true);
        }

        LoadingScreen.SetActive(true);
        StartCoroutine(Get_Informations("getToplist"));
    }

    public void Send_To_DB(string command)
    {
        StartCoroutine(Get_Informations(command));
    }

    /// <summary>
    /// Any mode other than the five listed sends only the mode field. Nothing in the reply is read
    /// unless the first field of its first record is "1".
    /// </summary>
    IEnumerator Get_Informations(string mode)
    {
        WWWForm form = new WWWForm();
        form.AddField("mode", mode);
        if (mode == "register")
        {
            form.AddField("imei", imei);
            form.AddField("name", UserName);
            form.AddField("email", UserEmail);
        }
        else if (mode == "searchforplayer")
        {
            form.AddField("imei", imei);
            form.AddField("name", PlayerPrefs.GetString("username"));
            form.AddField("email", PlayerPrefs.GetString("useremail"));
            form.AddField("level", GPManager.LevelNum.ToString());
        }
        else if (mode == "getToplist")
        {
            form.AddField("imei", imei);
        }
        else if (mode == "playerwin")
        {
            form.AddField("imei", imei);
        }
        else if (mode == "pcwin")
        {
            form.AddField("pcid", PCPlayerID);
        }

        WWW www = new WWW(DBPHP, form);
        // Suspends the coroutine until the download finishes; on an error the parsing is skipped,
        // but the windows at the end are still closed.
        yield return www;
        if (www.error == null)
        {
            string[] data = www.text.Split(';');
            string[] First = data[0].Split('|');
            if (First[0] == "1")
            {
                if (mode == "searchforplayer")
                {
                    PCPlayerList.Clear();
                    // Starts at 1 to skip the status record and stops before the last segment,
                    // which follows the trailing ';'. Example: "1;7|p1|4;9|p2|2;" splits into four
                    // parts and yields two players.
                    for (int i = 1; i < data.Length - 1; i++)
                    {
                        string[] fields = data[i].Split('|');
                        PCPlayersList player = new PCPlayersList();
                        player.PCPlayerID = int.Parse(fields[0]);
                        player.PCPlayerName = fields[1].ToLower();
                        player.PCPlayerLevel = fields[2];

                        PCPlayerList.Add(player);
                    }

                    // With no other player to fight, the search just ends.
                    if (PCPlayerList.Count > 0)
                        ChosePCPlayerTOBattle();
                }
                else if (mode == "getToplist")
                {
                    // In this mode the status record carries the player's win count as its second
                    // field.
                    PlayerWins = int.Parse(First[1]);

                    for (int i = 1; i < data.Length - 1; i++)
                    {
                        string[] fields = data[i].Split('|');
                        fields[0] = ArabicSupport.ArabicFixer.Fix(fields[0]);
                        // Reply row i fills child i-1 of the list, with the name on the row itself
                        // and the next two fields on its first two children, so the list needs at
                        // least as many children as the reply has rows.
                        List_10_Players.GetChild(i - 1).GetComponent<Text>().text = fields[0].ToLower();
                        List_10_Players.GetChild(i - 1).GetChild(0).GetComponent<Text>().text = fields[1];
                        List_10_Players.GetChild(i - 1).GetChild(1).GetComponent<Text>().text = fields[2];
                    }

                    PlayerNameUI.text = ArabicSupport.ArabicFixer.Fix(PlayerPrefs.GetString("username").ToLower());
                    PlayerLevelUI.text = GPManager.LevelNum.ToString();
                    PlayerWinsUI.text = PlayerWins.ToString();

                    Window_ListPlayers.SetActive(true);
                }

            }



        }
        // Reached both on success and on an error, closing the search and loading windows once the
        // request ends.
        ArmyManager.instance.Window_SearchingForFighter.SetActive(false);
        LoadingScreen.SetActive(false);
    }

    /// <summary>
    /// Index of the previous pick; it starts at 0, so the first pick also avoids index 0 when there
    /// are two or more players.
    /// </summary>
    int oldPlayer;
    void ChosePCPlayerTOBattle()
    {
        int _id = UnityEngine.Random.Range(0, PCPlayerList.Count);
        // Redraws until the index differs from the previous pick, and with one player the loop is
        // skipped. Example: with three players and oldPlayer 1, a draw of 1 is repeated until it
        // gives 0 or 2.
        while (_id == oldPlayer && PCPlayerList.Count > 1)
        {
            _id = UnityEngine.Random.Range(0, PCPlayerList.Count);
        }
        oldPlayer = _id;
        PCPlayerID = PCPlayerList[_id].PCPlayerID;
        PCPlayerName = PCPlayerList[_id].PCPlayerName;
        PCPlayerLevel = PCPlayerList[_id].PCPlayerLevel;

        Window_PlayerVSCom.transform.Find("Window/Player").GetComponent<Text>().text = ArabicSupport.ArabicFixer.Fix(PlayerPrefs.GetString("username")) + "\n-----\nlvl: " + GPManager.LevelNum;
        Window_PlayerVSCom.transform.Find("Window/Com").GetComponent<Text>().text = PCPlayerName + "\n-----\nlvl: " + PCPlayerLevel;
        Window_PlayerVSCom.SetActive(true);

        // The level is kept as text in the list and is parsed here, which throws if it is not a
        // whole number.
        PC_Plans.instance.PCFightersPlanes(int.Parse(PCPlayerLevel));

        // Keeps the versus window on screen for three seconds before StartBattleNow closes it.
        Invoke("StartBattleNow", 3f);
    }
    private void StartBattleNow()
    {
        Window_PlayerVSCom.SetActive(false);
        Window_ListPlayers.SetActive(false);

        GPManager.OnlineBattle = true;
        ArmyManager.instance.StartOnlineBattle();
    }


    public void Btn_SaveUserName(InputField input)
    {
        // The name must be non-empty and the email must pass Check_Email_Format before anything is
        // stored or sent; each failure shows a message that HideMessage clears two seconds later.
        if (input.text != string.Empty && input.text != null)
        {
            if (Check_Email_Format(emailInputField))
            {
                PlayerPrefs.SetString("username", input.text);
                PlayerPrefs.SetString("useremail", emailInputField.text);
                UserName = input.text;
                UserEmail = emailInputField.text;

                // UserName and UserEmail are set just above because the register form reads them,
                // not PlayerPrefs.
                StartCoroutine(Get_Informations("register"));

                PlayerNameUI.text = ArabicSupport.ArabicFixer.Fix(input.text);
                Windwo_UserName.SetActive(false);
            }
            else
            {
                ErrorMessage.text = "Error : Email Is Incorrect!";
                Invoke("HideMessage", 2f);
            }
        }
        else
        {
            ErrorMessage.text = "Error : Your Name Is Empty!";
            Invoke("HideMessage", 2f);
        }
    }

    /// <summary>
    /// Passes when the text holds at least one '@' and at least one '.', in any position or order;
    /// "a.b@c" passes and "abc@def" fails.
    /// </summary>
    bool Check_Email_Format(InputField input)
    {
        bool hasAt = false;
        bool hasDot = false;

        for (int z = 0; z < input.text.Length; z++)
        {
            string _txt = input.text[z].ToString();
            if (_txt == "@")
            {
                hasAt = true;
            }
            else if (_txt == ".")
            {
                hasDot = true;
            }
        }

        return hasAt && hasDot;
    }

    void HideMessage()
    {
        ErrorMessage.text = string.Empty;
    }
}
