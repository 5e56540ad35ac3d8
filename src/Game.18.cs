using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Game : MonoBehaviour
{
    public IEnumerator CrewSendMessage() { return new fb(this).GetEnumerator(); }
    public IEnumerator CrewBoards(int List) { return new fd(List, this).GetEnumerator(); }

    internal sealed partial class fb : Boo.Lang.GenericGenerator<WWW>
    {
        internal Game self;

        public fb(Game self_)
        {
            self = self_;
        }

        public override IEnumerator<WWW> GetEnumerator()
        {
            return new fc(self);
        }

        internal sealed partial class fc : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            internal WWWForm agc;
            internal string agd;
            internal WWW age;
            internal string[] agf;
            internal int agg;
            internal Game agh;

            public fc(Game self_)
            {
                agh = self_;
            }

            /// <summary>
            /// Coroutine state: 1 means finished, 2 resumes after the send request returns, and
            /// anything else starts the send.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (string.IsNullOrEmpty(age.error))
                        {
                            // A success reply has four colon-separated parts: "1", the last
                            // message ID, the chat text to show, and a new secret. Any other part
                            // count fails the first check.
                            agf = Regex.Split(age.text, ":");
                            agg = default(int);
                            if (Extensions.get_length(agf) == 4 && agf[0] == "1" && int.TryParse(agf[1], out agg))
                            {
                                agh.CrewChatLastMessageID = agg;
                                agh.CrewShowMessages(agf[2]);
                                agh.CrewChatInput.text = string.Empty;
                                // The server replies with a new secret, and it is saved at once
                                // because the next send's checksum and Secret field read it from
                                // Saver.
                                Saver.Set("Secret", agf[3]);
                                Saver.Save();
                            }
                            else if (Extensions.get_length(agf) == 2 && agf[0] == "-1")
                            {
                                Menu.Popup(RuntimeServices.op_Addition(Loc.L("Error"), " 481"));
                                // A "-1" reply still carries a replacement secret, so it is stored
                                // even though the send failed.
                                Saver.Set("Secret", agf[1]);
                                Saver.Save();
                            }
                            else Menu.Popup(RuntimeServices.op_Addition(Loc.L("Error"), " 482"));
                        }
                        else Menu.Popup(RuntimeServices.op_Addition(Loc.L("Error"), " 483"));
                        // These lines run after every outcome, so the chat menus reappear and the
                        // wheel hides even after an error popup.
                        agh.CrewChatMenu.SetActive(true);
                        agh.CrewInMenu.SetActive(true);
                        agh.CrewLoadingWheel.SetActive(false);
                        YieldDefault(1);
                        return false;
                }
                agh.CrewLoadingWheel.SetActive(true);
                agh.CrewChatMenu.SetActive(false);
                agh.CrewInMenu.SetActive(false);
                // The ChatRefresh coroutine is stopped by name before the send, since Unity only
                // stops a coroutine by name if it was started by name.
                agh.StopCoroutine("ChatRefresh");
                agc = new WWWForm();
                agc.AddField("DeviceID", Settings.DeviceID);
                agc.AddField("CrewID", Saver.GetInt("CrewID").ToString());
                agc.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
                agc.AddField("Message", Menus.NEscapeURL(agh.CrewChatInput.text));
                agc.AddField("Secret", Saver.Get("Secret"));
                // LastMID tells the server which messages the client already holds, and a
                // successful reply replaces it.
                agc.AddField("LastMID", agh.CrewChatLastMessageID.ToString());
                // The checksum is Hash(Hash(DeviceID + SALT_1 + name) + SALT_2 + Hash(Secret +
                // SALT_3 + message + SALT_4 + CrewID)). It uses the same escaped name and message
                // as the form fields and the secret from before this reply replaces it, so the
                // server can rebuild it.
                agd = Menus.Hash(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            Menus.Hash(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        Settings.DeviceID, "SALT_1"),
                                    Menus.NEscapeURL(Menus.PlayerName))), "SALT_2"
                        ),
                        Menus.Hash(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(
                                            Saver.Get("Secret"), "SALT_3"),
                                        Menus.NEscapeURL(agh.CrewChatInput.text)), "SALT_4"),
                            (object)Saver.GetInt("CrewID")))));
                agc.AddField("scra", agd);
                age = new WWW("https://game-server.example/System/CivMiner/SendMessage.php", agc);
                return Yield(2, age);
            }
        }
    }

    [Serializable]
    internal sealed class fd : Boo.Lang.GenericGenerator<WWW>
    {
        internal int list;
        internal Game self;

        public fd(int List, Game self_)
        {
            list = List;
            self = self_;
        }

        public override IEnumerator<WWW> GetEnumerator()
        {
            return new Enumerator(list, self);
        }

        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            internal WWWForm form;
            internal WWW request;
            internal string[] parts;
            internal List<Crew> crews;
            internal int index;
            internal int board;
            internal Game self;

            public Enumerator(int List, Game self_)
            {
                board = List;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (string.IsNullOrEmpty(request.error))
                        {
                            MonoBehaviour.print(request.text);
                            parts = Regex.Split(request.text, "`");
                            // The reply needs five backquote-separated parts, and both crew lists
                            // must parse before anything is shown.
                            if (Extensions.get_length(parts) == 5 && self.ParseUnfilled(parts[0]) && self.ParseUnfilled(parts[1]))
                            {
                                crews = new List<Crew>();
                                // The check above parsed parts[1] last, so parts[0] is parsed
                                // again before its crews are read from ParsedUnfilledCrew.
                                self.ParseUnfilled(parts[0]);
                                index = default(int);
                                for (; index < self.ParsedUnfilledCrew.Count; index++) crews.Add(self.ParsedUnfilledCrew[index]);
                                self.ParseUnfilled(parts[1]);
                                index = 0;
                                for (; index < self.ParsedUnfilledCrew.Count; index++)
                                {
                                    // The second list's first two entries are swapped, so [A, B,
                                    // C] is added as B, A, C. A one-entry list is added unchanged.
                                    if (index == 0 && self.ParsedUnfilledCrew.Count > 1) crews.Add(self.ParsedUnfilledCrew[1]);
                                    else if (index == 1) crews.Add(self.ParsedUnfilledCrew[0]);
                                    else crews.Add(self.ParsedUnfilledCrew[index]);
                                }

                                // int.Parse throws if parts[2] is not an integer.
                                self.ShowBoards(crews, int.Parse(parts[2]));
                            }
                            else self.CrewFormatError("7");
                        }
                        else self.CrewConnectionError();
                        YieldDefault(1);
                        return false;
                }
                self.CrewLoadingWheel.SetActive(true);
                self.CrewInMenu.SetActive(false);
                self.CrewBoardsMenu.SetActive(false);
                self.CrewChatMenu.SetActive(false);
                self.BoardToShow = board;
                // Board 0 is conquest and any other value is career. A counter at 60 or more
                // resets to 0 and fetches again. Otherwise the cached result is shown and the
                // coroutine ends without a request.
                if (board == 0)
                {
                    if (self.LastConquestBoardUpdate >= 60) self.LastConquestBoardUpdate = 0;
                    else
                    {
                        self.ShowBoards(self.LastConquestMessage, self.LastConquestRank);
                        return false;
                    }
                }
                else if (self.LastCareerBoardUpdate >= 60) self.LastCareerBoardUpdate = 0;
                else
                {
                    self.ShowBoards(self.LastCareerMessage, self.LastCareerRank);
                    return false;
                }

                form = new WWWForm();
                form.AddField("DeviceID", Settings.DeviceID);
                form.AddField("IsCareer", board);
                request = new WWW("https://game-server.example/System/CivMiner/CrewBoards.php", form);
                return Yield(2, request);
            }
        }
    }
    [Serializable]
    internal sealed class ff : Boo.Lang.GenericGenerator<WWW>
    {
        internal Game self;
        public ff(Game self_) => self = self_;
        public override IEnumerator<WWW> GetEnumerator() => new Enumerator(self);
        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            internal WWWForm form;
            internal int privacy;
            internal int crewId;
            internal string motto;
            internal string checksum;
            internal WWW request;
            internal Game self;
            public Enumerator(Game self_) => self = self_;
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    // The reply text is only printed. The motto is applied locally whatever the
                    // server answered.
                    case 2:
                        MonoBehaviour.print(request.text);
                        self.CrewMottoMenu.SetActive(false);
                        // The local motto keeps the unescaped box text, while the server got the
                        // escaped form.
                        self.YourCrew.Motto = self.CrewMottoSubmitBox.text;
                        self.MyCrewShowMotto();
                        YieldDefault(1);
                        return false;
                }
                form = new WWWForm();
                privacy = default(int);
                // Privacy is sent as 1 when the toggle is on and 0 otherwise, and the same digit
                // goes into the checksum.
                if (self.CrewMottoPrivacy.isOn) privacy = 1;
                crewId = Saver.GetInt("CrewID");
                motto = Menus.NEscapeURL(self.CrewMottoSubmitBox.text);
                // The checksum is Hash(Hash(SALT_5 + DeviceID + SALT_6) + SALT_7 + Hash(escaped
                // motto + SALT_8 + privacy)).
                checksum = Menus.Hash(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            Menus.Hash(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        "SALT_5", Settings.DeviceID), "SALT_6")), "SALT_7"),
                        Menus.Hash(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    motto, "SALT_8"), privacy.ToString()))));
                form.AddField("DeviceID", Settings.DeviceID);
                form.AddField("CrewID", Saver.GetInt("CrewID").ToString());
                form.AddField("CrewPrivacy", privacy.ToString());
                form.AddField("CrewMotto", motto);
                form.AddField("scra", checksum);
                // The local privacy flag changes before the request is even sent.
                self.YourCrew.IsPrivate = self.CrewMottoPrivacy.isOn;
                request = new WWW("https://game-server.example/System/CivMiner/CrewMottoP.php", form);
                return Yield(2, request);
            }
        }
    }
}
