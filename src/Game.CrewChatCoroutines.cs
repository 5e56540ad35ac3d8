/*
 * Runs the crew chat, crew leaderboard and crew motto network requests as Boo generator state
 * machines exposed as IEnumerator coroutines. Each enumerator's MoveNext first runs its setup
 * path: it hides or shows Game's crew menus, posts a WWWForm and yields the WWW with state 2. When
 * resumed, state 2 parses the reply and updates Game, and state 1 ends the sequence. Message and
 * motto posts carry a nested-hash checksum field, and message replies replace the saved Secret
 * used in the next checksum. Board requests are skipped in favour of cached results until Game's
 * per-board update counter reaches 60.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Each call builds a fresh generator and enumerator, so fields such as the reply parts are
    /// never shared between sends.
    /// </summary>
    public IEnumerator CrewSendMessage() { return new CrewSendMessageGenerator(this).GetEnumerator(); }
    /// <summary>
    /// List picks the board: 0 uses the conquest cache, and any other value uses the career cache,
    /// as checked in CrewBoardsEnumerator.
    /// </summary>
    public IEnumerator CrewBoards(int List) { return new CrewBoardsGenerator(List, this).GetEnumerator(); }

    internal sealed partial class CrewSendMessageGenerator : Boo.Lang.GenericGenerator<WWW>
    {
        internal Game self;

        public CrewSendMessageGenerator(Game self_)
        {
            self = self_;
        }

        public override IEnumerator<WWW> GetEnumerator()
        {
            return new CrewSendMessageEnumerator(self);
        }

        internal sealed partial class CrewSendMessageEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            internal WWWForm messageForm;
            internal string messageChecksum;
            internal WWW sendRequest;
            internal string[] replyParts;
            /// <summary>
            /// Receives the ID parsed from the reply and stays 0 when int.TryParse fails.
            /// </summary>
            internal int lastMessageId;
            internal Game game;

            public CrewSendMessageEnumerator(Game self_)
            {
                game = self_;
            }

            /// <summary>
            /// State 2 handles the reply and state 1 means finished. Any other state, including the
            /// initial one, falls through the switch and sends the message.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // A transport error skips parsing and shows code 483, but the menus are
                        // still restored below.
                        if (string.IsNullOrEmpty(sendRequest.error))
                        {
                            // A success reply has four colon-separated fields: status "1", the ID
                            // to store as CrewChatLastMessageID, the text for CrewShowMessages and
                            // a new Secret.
                            replyParts = Regex.Split(sendRequest.text, ":");
                            lastMessageId = default(int);
                            if (Extensions.get_length(replyParts) == 4 && replyParts[0] == "1" && int.TryParse(replyParts[1], out lastMessageId))
                            {
                                // The stored ID is sent back as LastMID on the next send.
                                game.CrewChatLastMessageID = lastMessageId;
                                game.CrewShowMessages(replyParts[2]);
                                game.CrewChatInput.text = string.Empty;
                                // The reply's Secret replaces the saved one, and Saver.Save
                                // persists it, so the next send's Secret field and checksum use
                                // the new value.
                                Saver.Set("Secret", replyParts[3]);
                                Saver.Save();
                            }
                            else if (Extensions.get_length(replyParts) == 2 && replyParts[0] == "-1")
                            {
                                // A two-part reply starting with "-1" shows code 481, but it still
                                // carries a Secret, which is saved so later requests stay in step.
                                Menu.Popup(RuntimeServices.op_Addition(Loc.L("Error"), " 481"));
                                Saver.Set("Secret", replyParts[1]);
                                Saver.Save();
                            }
                            else Menu.Popup(RuntimeServices.op_Addition(Loc.L("Error"), " 482"));
                        }
                        else Menu.Popup(RuntimeServices.op_Addition(Loc.L("Error"), " 483"));
                        // Runs after every outcome, reversing the hiding done before the request.
                        game.CrewChatMenu.SetActive(true);
                        game.CrewInMenu.SetActive(true);
                        game.CrewLoadingWheel.SetActive(false);
                        // State 1 makes any further MoveNext return false.
                        YieldDefault(1);
                        return false;
                }
                game.CrewLoadingWheel.SetActive(true);
                game.CrewChatMenu.SetActive(false);
                game.CrewInMenu.SetActive(false);
                // The chat refresh coroutine is stopped by name; nothing in this enumerator
                // restarts it.
                game.StopCoroutine("ChatRefresh");
                messageForm = new WWWForm();
                messageForm.AddField("DeviceID", Settings.DeviceID);
                messageForm.AddField("CrewID", Saver.GetInt("CrewID").ToString());
                // Name and message are escaped with Menus.NEscapeURL, and the checksum below
                // hashes the same escaped strings, so both must change together.
                messageForm.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
                messageForm.AddField("Message", Menus.NEscapeURL(game.CrewChatInput.text));
                // Secret is read from Saver before the reply replaces it, so the form and the
                // checksum carry the previously saved value.
                messageForm.AddField("Secret", Saver.Get("Secret"));
                messageForm.AddField("LastMID", game.CrewChatLastMessageID.ToString());
                // The checksum is Hash(Hash(DeviceID + salt + name) + salt + Hash(Secret + salt +
                // message + salt + CrewID)), with each string joined by
                // RuntimeServices.op_Addition.
                messageChecksum = Menus.Hash(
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
                                        Menus.NEscapeURL(game.CrewChatInput.text)), "SALT_4"),
                            (object)Saver.GetInt("CrewID")))));
                messageForm.AddField("scra", messageChecksum);
                sendRequest = new WWW("https://game-server.example/System/CivMiner/SendMessage.php", messageForm);
                // Yield(2, ...) records state 2 and hands the WWW to Unity, which resumes this
                // enumerator once the request finishes.
                return Yield(2, sendRequest);
            }
        }
    }

    [Serializable]
    internal sealed class CrewBoardsGenerator : Boo.Lang.GenericGenerator<WWW>
    {
        internal int list;
        internal Game self;

        public CrewBoardsGenerator(int List, Game self_)
        {
            list = List;
            self = self_;
        }

        public override IEnumerator<WWW> GetEnumerator()
        {
            return new CrewBoardsEnumerator(list, self);
        }

        [Serializable]
        internal sealed class CrewBoardsEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            internal WWWForm form;
            internal WWW request;
            internal string[] parts;
            internal List<Crew> crews;
            internal int index;
            /// <summary>
            /// Board 0 uses the conquest cache and counter. Any other value uses the career ones
            /// and is also sent as IsCareer.
            /// </summary>
            internal int board;
            internal Game self;

            public CrewBoardsEnumerator(int List, Game self_)
            {
                board = List;
                self = self_;
            }

            /// <summary>
            /// Either shows cached boards without a request, or posts CrewBoards and, in state 2,
            /// merges two parsed crew lists for ShowBoards.
            /// </summary>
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
                            // The reply splits on backticks into five fields: two crew lists, an
                            // integer rank for ShowBoards and two fields not read here.
                            parts = Regex.Split(request.text, "`");
                            // Both lists are parsed here only to validate them; a failure reports
                            // format error 7.
                            if (Extensions.get_length(parts) == 5 && self.ParseUnfilled(parts[0]) && self.ParseUnfilled(parts[1]))
                            {
                                crews = new List<Crew>();
                                // ParsedUnfilledCrew holds the last parse result, which after the
                                // check above is parts[1], so parts[0] has to be parsed again
                                // before copying.
                                self.ParseUnfilled(parts[0]);
                                index = default(int);
                                for (; index < self.ParsedUnfilledCrew.Count; index++) crews.Add(self.ParsedUnfilledCrew[index]);
                                // Reparsing overwrites ParsedUnfilledCrew, which is fine because
                                // the first list was already copied into crews.
                                self.ParseUnfilled(parts[1]);
                                index = 0;
                                for (; index < self.ParsedUnfilledCrew.Count; index++)
                                {
                                    // The first two entries of the second list swap places: [A, B,
                                    // C] is added as B, A, C, and a single-entry list [A] is added
                                    // unchanged.
                                    if (index == 0 && self.ParsedUnfilledCrew.Count > 1) crews.Add(self.ParsedUnfilledCrew[1]);
                                    else if (index == 1) crews.Add(self.ParsedUnfilledCrew[0]);
                                    else crews.Add(self.ParsedUnfilledCrew[index]);
                                }

                                // int.Parse throws if parts[2] is not an integer, since only the
                                // two lists were validated.
                                self.ShowBoards(crews, int.Parse(parts[2]));
                            }
                            else self.CrewFormatError("7");
                        }
                        else self.CrewConnectionError();
                        // Network and format errors both skip ShowBoards and end here.
                        YieldDefault(1);
                        return false;
                }
                // These UI changes happen even when the cached path returns below without a
                // request.
                self.CrewLoadingWheel.SetActive(true);
                self.CrewInMenu.SetActive(false);
                self.CrewBoardsMenu.SetActive(false);
                self.CrewChatMenu.SetActive(false);
                // BoardToShow records the requested board on both the cached and the network path.
                self.BoardToShow = board;
                // A counter at 60 or more is reset to 0 and a fresh request follows. Below 60, the
                // last message and rank are shown and MoveNext returns false, ending at once. For
                // example, a LastCareerBoardUpdate of 75 fetches, while 30 shows the cache.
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
                // IsCareer carries the raw board number, so 0 means conquest and any other value
                // is sent as is.
                form.AddField("IsCareer", board);
                request = new WWW("https://game-server.example/System/CivMiner/CrewBoards.php", form);
                return Yield(2, request);
            }
        }
    }
    /// <summary>
    /// Posts the crew motto and privacy flag, then applies the motto locally when the reply
    /// arrives.
    /// </summary>
    [Serializable]
    internal sealed class CrewMottoSubmitGenerator : Boo.Lang.GenericGenerator<WWW>
    {
        internal Game self;
        public CrewMottoSubmitGenerator(Game self_) => self = self_;
        public override IEnumerator<WWW> GetEnumerator() => new CrewMottoSubmitEnumerator(self);
        [Serializable]
        internal sealed class CrewMottoSubmitEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            internal WWWForm form;
            internal int privacy;
            internal int crewId;
            internal string motto;
            internal string checksum;
            internal WWW request;
            internal Game self;
            public CrewMottoSubmitEnumerator(Game self_) => self = self_;
            /// <summary>
            /// Uses the same state scheme: the initial state posts, state 2 applies the result and
            /// state 1 is finished.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The reply text is only printed, with no error or content check, so the
                        // motto is applied locally whatever the server answered.
                        MonoBehaviour.print(request.text);
                        self.CrewMottoMenu.SetActive(false);
                        // The shown motto comes from the text box as typed, not the escaped value
                        // that was sent.
                        self.YourCrew.Motto = self.CrewMottoSubmitBox.text;
                        self.MyCrewShowMotto();
                        YieldDefault(1);
                        return false;
                }
                form = new WWWForm();
                privacy = default(int);
                // Privacy is 1 when the toggle is on and 0 otherwise, and it feeds both the form
                // and the checksum.
                if (self.CrewMottoPrivacy.isOn) privacy = 1;
                crewId = Saver.GetInt("CrewID");
                motto = Menus.NEscapeURL(self.CrewMottoSubmitBox.text);
                // The checksum is Hash(Hash(salt + DeviceID + salt) + salt + Hash(motto + salt +
                // privacy)), using the escaped motto sent as CrewMotto. Unlike chat, no Secret is
                // involved.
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
                // IsPrivate is updated locally as soon as the request is built, before any reply
                // arrives.
                self.YourCrew.IsPrivate = self.CrewMottoPrivacy.isOn;
                request = new WWW("https://game-server.example/System/CivMiner/CrewMottoP.php", form);
                // Unity resumes the enumerator in state 2 after the post completes.
                return Yield(2, request);
            }
        }
    }
}
