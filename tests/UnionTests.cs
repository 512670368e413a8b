/*
 * Drives the client's union, chat, profile, config, contact and debug-level coroutines through the
 * shared game fixture, then checks both the client's singletons and the server's stored state.
 * Each test gets a new instance, so the constructor resets the server and writes the logged-in
 * player (id 1) into AccountManager before any call runs. Most tests follow one pattern: run a
 * call, read a list again, and assert on what came back. The data-process tests call
 * UnionDataProcess and ChatDataProcess directly, with no server.
 */
extern alias server;

using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;
using PlayerState = server::GameServerStandIn.PlayerState;

/// <summary>
/// Union, chat, profile, config, contact and the debug level: their coroutines and data processes
/// against the server stand-in, and the rules they rest on.
/// </summary>
[Collection("game")]
public class UnionTests
{
    /// <summary>
    /// Shared by the "game" collection; Run drives a coroutine to its end, and Logged searches what
    /// the calls wrote to the log.
    /// </summary>
    private readonly GameFixture game;

    public UnionTests(GameFixture fixture)
    {
        game = fixture;
        // Runs first so every test starts from the seed data the assertions name (Runner 9002,
        // union 1 "Vanguard", muted player 2).
        game.ResetServer();
        // The logged-in player as the client holds it (login and home/index fill it in the game).
        MonoSingleton<AccountManager>.Instance.LoginData.id = 1;
        // The chat test expects its written message back under the name "Player".
        MonoSingleton<AccountManager>.Instance.MyPageData = new PlayerData { id = 1, name = "Player", level = 5, recommend_player_unit_id = 1 };
    }

    /// <summary>
    /// Server state, used to check what a call actually stored rather than what the client
    /// believes.
    /// </summary>
    private static PlayerState S
    {
        get { return GameServer.State; }
    }

    private static APIRequest Api
    {
        get { return MonoSingleton<APIRequest>.Instance; }
    }

    private static UnionDataProcess Union
    {
        get { return MonoSingleton<UnionDataProcess>.Instance; }
    }

    private static ChatDataProcess Chat
    {
        get { return MonoSingleton<ChatDataProcess>.Instance; }
    }

    // ---------------------------------------------------------------- union

    [Fact]
    public void UnionCreatedAndServantAgreedShowsInTheFamilyList()
    {
        // The new union's id is above 1 because union 1 is already the seed's Vanguard.
        game.Run(Api.coUnionCreate("Lions"));
        Assert.True(Union.MyUnionID > 1);
        Assert.Equal("Lions", Union.MyUnionName);
        Assert.Equal("Lions", Union.MyUnionData.name);

        // The seed's waiting invitation: Runner (9002) as a servant.
        game.Run(Api.coUnionServantRequestList());
        // Assert.Single fails unless there is exactly one entry, and returns that entry.
        ServantRequestData waiting = Assert.Single(Union.InstanceServantWaitList);
        Assert.Equal(9002, waiting.player_id);
        int done = 0;
        // The callback receives 1 when the agreement succeeds.
        game.Run(Api.coUnionServantAgree(waiting.id, v => done = v));
        Assert.Equal(1, done);

        // Agreeing does not fill MyServantList by itself; the family list read does.
        game.Run(Api.coUnionMyFamilyList(1));
        UnionServant servant = Assert.Single(Union.MyServantList);
        Assert.Equal(9002, servant.servant_id);
        Assert.Equal("Runner", servant.player.name);
        Assert.Equal(1002, servant.player.player_unit.unit_id);
        game.Run(Api.coUnionServantRequestList());
        // Once agreed, the invitation no longer waits.
        Assert.Empty(Union.InstanceServantWaitList);
    }

    [Fact]
    public void InvitationSentWaitsAndCancelledLeavesTheList()
    {
        game.Run(Api.coUnionCreate("Lions"));
        game.Run(Api.coUnionServantRequest(9001));
        game.Run(Api.coUnionServantRequestList());
        // The seed's invitation stays first and the new one is appended, so index 1 below is the
        // one just sent.
        Assert.Equal(new[] { 9002, 9001 }, Union.InstanceServantWaitList.ConvertAll(r => r.player_id));

        int done = 0;
        // Cancelling takes the request's id, not the invited player's id.
        game.Run(Api.coUnionServantCancel(Union.InstanceServantWaitList[1].id, v => done = v));
        Assert.Equal(1, done);
        game.Run(Api.coUnionServantRequestList());
        Assert.Equal(9002, Assert.Single(Union.InstanceServantWaitList).player_id);
        game.Run(Api.coUnionMyFamilyList(1));
        // Neither invitation was agreed, so the union still has no servants.
        Assert.Empty(Union.MyServantList);
    }

    [Fact]
    public void UnionDataOfAnotherUnionIsKeptBesideTheOwn()
    {
        // The seed player belongs to no union, so reading the family leaves MyUnionID at 0.
        game.Run(Api.coUnionMyFamilyList(1));
        UnionData got = null;
        game.Run(Api.coUnionGetData(1, d => got = d));

        Assert.Equal("Vanguard", got.name);
        // The process keeps the same object the callback received, looked up by union id.
        Assert.Same(got, Union.GetUnionData(1));
        // Reading another union's data does not make it the player's own.
        Assert.Equal(0, Union.MyUnionID);
    }

    [Fact]
    public void UnionDataProcessTakesTheUnionFromTheOfficersAndReplacesTheServants()
    {
        UnionDataProcess p = Union;
        UnionServant s1 = new UnionServant { id = 1 };
        // Both officers carry union 5, and the name asserted below is the last officer's ("B").
        p.SetMyFamily(new UnionFamily
        {
            officer = new List<UnionOfficer> { new UnionOfficer { union_id = 5, name = "A" }, new UnionOfficer { union_id = 5, name = "B" } },
            servant = new List<UnionServant> { s1, new UnionServant { id = 2 } },
        });
        Assert.Equal(5, p.MyUnionID);
        Assert.Equal("B", p.MyUnionName);

        // No officer keeps the union; the servants are replaced, not added to.
        p.SetMyFamily(new UnionFamily { officer = new List<UnionOfficer>(), servant = new List<UnionServant> { s1 } });
        Assert.Equal(5, p.MyUnionID);
        // Only s1 remains; the second servant from the first call is gone.
        Assert.Equal(new[] { s1 }, p.MyServantList);

        // The own union's data names it.
        p.SetUnionData(new UnionData { id = 5, name = "Lions" });
        // A second SetUnionData for the same id overwrites the name. Because id 5 matches
        // MyUnionID, it also becomes MyUnionData.
        p.SetUnionData(new UnionData { id = 5, name = "Lions II" });
        Assert.Equal("Lions II", p.MyUnionName);
        Assert.Equal(5, p.MyUnionData.id);
    }

    // ---------------------------------------------------------------- chat

    [Fact]
    public void ChatMessageWrittenComesBackInTheIndex()
    {
        game.Run(Api.coChatIndex(1, 1));
        // Rooms keep the server's order (1, 2, 4, 3), and the room that was read (type 1) becomes
        // current.
        Assert.Equal(new[] { 1, 2, 4, 3 }, Chat.ChatRoomList.ConvertAll(r => r.room_type));
        Assert.Equal(1, Chat.CurrentChatRoom.room_type);
        Assert.Equal(new[] { 1, 2 }, Chat.MessageList[1].ConvertAll(m => m.id));

        game.Run(Api.coChatWrite(1, 0, "Hello"));
        // The written message is appended locally at once, as the third entry, before any read.
        Assert.Equal("Hello", Chat.MessageList[1][2].message);

        // The index read again has it from the server, last; the union room keeps its own.
        game.Run(Api.coChatIndex(2, 1));
        game.Run(Api.coChatIndex(1, 1));
        List<MessageList> room1 = Chat.MessageList[1];
        // The count is 3, not 4: the read replaces the room's list with the server's instead of
        // appending to the local copy.
        Assert.Equal(3, room1.Count);
        Assert.Equal("Player", room1[2].name);
        // 1001 is the unit of player unit 1, the recommend unit set in the constructor.
        Assert.Equal(1001, room1[2].unit_id);
        Assert.Equal("Vanguard, gather.", Assert.Single(Chat.MessageList[2]).message);
    }

    [Fact]
    public void ChatDataProcessKeepsRoomsApartAndReadsStampsAndReplays()
    {
        ChatDataProcess chat = Chat;
        // Starts from no rooms so lists from earlier calls do not count.
        chat.MessageList.Clear();
        // Adding to room 9, which has no list yet, creates it. SetMessageList and AddChatData then
        // fill room 8 separately.
        chat.AddChatData(new MessageList { id = 1, room_id = 9, message = "a" });
        chat.SetMessageList(8, new List<MessageList> { new MessageList { id = 2, room_id = 8 } });
        chat.AddChatData(new MessageList { id = 3, room_id = 8 });
        chat.AddChatData(new MessageList { id = 4, room_id = 9 });

        Assert.Equal(new[] { 1, 4 }, chat.MessageList[9].ConvertAll(m => m.id));
        Assert.Equal(new[] { 2, 3 }, chat.MessageList[8].ConvertAll(m => m.id));

        // The tag matches regardless of case, and text before it is ignored.
        Assert.Equal(12, chat.IsStampID("look (STAMP:[12])"));
        // An empty bracket yields -1, not 0.
        Assert.Equal(-1, chat.IsStampID("(stamp:[])"));
        Assert.Equal(7, chat.IsReplayID("(replay:[7])"));
        // A stamp tag is not read as a replay.
        Assert.Equal(-1, chat.IsReplayID("(stamp:[7])"));
    }

    [Fact]
    public void ChatUserInfoOfTheWriter()
    {
        game.Run(Api.coChatIndex(1, 1));
        // Index 1 is the seed's second message, written by Runner.
        MessageList message = Chat.MessageList[1][1];

        List<PlayerData> info = null;
        // SB.Str turns the id into the string the call takes; the callback gets one entry per
        // player.
        game.Run(Api.coPlayerGetPlayerObjects(SB.Str(message.player_id), l => info = l));
        Assert.Equal("Runner", info[0].name);
        Assert.Equal(1002, info[0].recommend_unit_id);
    }

    // ---------------------------------------------------------------- profile

    [Fact]
    public void ProfileIsReadAndEdited()
    {
        game.Run(Api.coPlayerGetProfile());
        // Logged("code:0") checks that the response carried code 0.
        Assert.True(game.Logged("code:0"));
        game.Run(Api.coPlayerGetGuestProfile(9001));
        Assert.True(game.Logged("code:0"));

        game.Run(Api.coPlayerUpdateName("Hero"));
        game.Run(Api.coPlayerUpdateComment("Hi all"));
        // The name is updated in the client's page data; the comment is checked only on the
        // server.
        Assert.Equal("Hero", MonoSingleton<AccountManager>.Instance.MyPageData.name);
        Assert.Equal("Hi all", S.Player["comment"].ToString());

        // The favourite unit becomes the captain.
        CharacterDataProcess chars = MonoSingleton<CharacterDataProcess>.Instance;
        // Both units must be known locally so the captain can be resolved from player unit id 2.
        chars.AddOrRefreshChar(new PlayerUnit { id = 1, player_id = 1, unit_id = 1001, level = 10 });
        chars.AddOrRefreshChar(new PlayerUnit { id = 2, player_id = 1, unit_id = 1002, level = 8 });
        game.Run(Api.coPlayerUpdateRecommendUnit(2));
        Assert.Equal(2, chars.CaptainChar.Data.id);
        Assert.Equal(2, MonoSingleton<AccountManager>.Instance.MyPageData.recommend_player_unit_id);
    }

    // ---------------------------------------------------------------- config, contact, debug

    [Fact]
    public void MutedUserDroppedLeavesTheList()
    {
        List<PlayerGetConfigData.Data.Mute> mute = null;
        // RequestAsync posts to a path and hands the parsed response to the callback; the seed
        // mutes exactly player 2.
        game.Run(Api.RequestAsync<PlayerGetConfigData>("player/getConfigData", null, d => mute = d.data.mute));
        Assert.Equal(2, Assert.Single(mute).id);

        // Parameters are given as flat name, value pairs.
        game.Run(Api.RequestAsync<PlayerDropMute>("player/dropMute", new object[] { "target_player_id", 2 }, null));
        game.Run(Api.RequestAsync<PlayerGetConfigData>("player/getConfigData", null, d => mute = d.data.mute));
        Assert.Empty(mute);
    }

    [Fact]
    public void SoundVolumesAreReadBackAtTheStart()
    {
        AccountManager account = MonoSingleton<AccountManager>.Instance;
        account.setBGM_Volume(0.3f);
        account.setEff_Volume(0f);
        // The fields are overwritten after the setters, so the checks below pass only if
        // Initialize reads the stored values back.
        account.fBGM_Volume = account.fEff_Volume = 1f;

        account.Initialize();

        Assert.Equal(0.3f, account.fBGM_Volume);
        // A stored 0 is kept, not replaced by a default.
        Assert.Equal(0f, account.fEff_Volume);
    }

    [Fact]
    public void InquirySentIsKept()
    {
        bool sent = false;
        // The last argument is a plain completion callback; it must run for the call to count as
        // sent.
        game.Run(Api.coInquirySend(1, "device", "os", 1700000000, 1, "error_message", "me@mail.example", 99, "It broke.", () => sent = true));
        Assert.True(sent);
        JsonNode inquiry = Assert.Single(S.List("inquiries"));
        Assert.Equal("It broke.", inquiry["content"].ToString());
        // PlayerState.I reads a JSON node as an int.
        Assert.Equal(99, PlayerState.I(inquiry["category"]));
    }

    [Fact]
    public void CheatLevelIsSetAndReadBackWithTheHomeData()
    {
        game.Run(Api.coDebugUpdatePlayerLevel(20));

        Assert.Equal(20, PlayerState.I(S.Player["level"]));
        // The client's page data shows the new level as well as the server.
        Assert.Equal(20, MonoSingleton<AccountManager>.Instance.MyPageData.level);
    }
}
