/*
 * Checks BalanceArenaMgr against message bodies passed by sub id to Game.Push, then asserts on the
 * manager's public lists, maps and flags. Arena builds the shared state: a mode, opponents 11 and
 * 12, and hero lists over a table of five free ids in which free ids 1 and 4 lend the same card
 * 101. Several list tests turn on that duplicate. Enums travel as integers, which lets the tests
 * cast 1 to a mode or fight result that has no name. The last test reads the raw frames that the
 * request methods write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using core.ProtoEnum;
using CrystalNetClient;
using Xunit;

public class ArenaTests {
    /// <summary>
    /// Values beyond each enum's single named member, giving a non-default mode and a result that
    /// is not a win.
    /// </summary>
    static readonly BalanceArenaType OtherMode = (BalanceArenaType)1;
    static readonly FightResult Loss = (FightResult)1;

    /// <summary>
    /// Turns cards into free ids so that list assertions compare plain integers.
    /// </summary>
    static IEnumerable<int> FreeIds(IEnumerable<CardInfo> cards) {
        return cards.Select(c => c.BalanceArenaTeamfreeId);
    }

    /// <summary>
    /// Slot free ids in order, with 0 for an empty slot, plus the free id of the forbidden card.
    /// </summary>
    static object Team(int[] cards, int forbid) {
        return new { cards, forbid };
    }

    // The mode, the opponents 11 and 12, every card of the table, week-free 4 and unlocked 2 and 1.
    static BalanceArenaMgr Arena(BalanceArenaType model) {
        Game.Cards();
        BalanceArenaMgr mgr = Game.Mgr;
        Game.Push(0x19, new { model });
        Game.Push(0x01, new { infos = new[] { new { cid = 11L }, new { cid = 12L } } });
        Game.Push(0x02, new { free = new[] { 3 }, week = new[] { 4 }, unlock = new[] { 2, 1 } });
        return mgr;
    }

    [Fact]
    public void OpponentsAreKeptByCidAndEveryCardComesFromTheTable() {
        BalanceArenaMgr mgr = Arena(OtherMode);
        Assert.Equal(new long[] { 11, 12 }, mgr.otherThreeTeamInfoList.Keys);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, FreeIds(mgr.allCardList));
        // Free ids 1 and 4 both lend card 101, which lets later tests tell matching by free id
        // from matching by card.
        Assert.Equal(new[] { 101, 102, 103, 101, 105 }, mgr.allCardList.Select(c => c.cardData.ID));
        // Index 3 is free id 4, and its quality comes straight from its table row.
        Assert.Equal(17, mgr.allCardList[3].quality);
    }

    [Fact]
    public void HeroInfoFillsItsListsAndReadsTheSavedUnlockIdsSkippingABadOne() {
        long id = Game.NewPlayer();
        // "x" is not a number and is skipped, and the second 5 is a duplicate, so the keys are 5
        // then 2 while the raw string is kept as saved.
        LocalSave.SetString("BalanceUnlockId" + id, "5,x,2,5");
        BalanceArenaMgr mgr = Arena(OtherMode);
        Assert.Equal(new[] { 3 }, FreeIds(mgr.freeCardList));
        Assert.Equal(new[] { 4 }, FreeIds(mgr.weekFreeCardList));
        Assert.Equal(new[] { 2, 1 }, FreeIds(mgr.unlockCardList));
        Assert.Equal(new[] { 5, 2 }, mgr.NewUnLockCardBalanceIDList.Keys);
        Assert.Equal("5,x,2,5", mgr.newUnLockIdString);
    }

    [Fact]
    public void TeamInfoGoesToItsOwnerAndAnUnknownCidIsIgnored() {
        long id = Game.NewPlayer();
        BalanceArenaMgr mgr = Arena(OtherMode);
        Game.Push(0x04, new { own = new { cid = id } });
        Assert.Equal(id, mgr.myInfo.cid);
        // Slot 1 holds 0 and becomes a null entry, so the slots keep their positions and the
        // non-null ids are 3 and 5.
        Game.Push(0x03, new { cid = id, def = Team(new[] { 3, 0, 5 }, 1) });
        Game.Push(0x03, new { cid = 12, def = Team(new[] { 2 }, 4) });
        // Cid 99 is neither the player nor an opponent, so this message adds no key and changes
        // nothing.
        Game.Push(0x03, new { cid = 99, def = Team(new[] { 1 }, 1) });
        Assert.Equal(new[] { 3, 5 }, FreeIds(mgr.myInfo.defendTeam.recordBalanceTeamList.Where(c => c != null)));
        Assert.Null(mgr.myInfo.defendTeam.recordBalanceTeamList[1]);
        Assert.Equal(1, mgr.myInfo.defendTeam.forbidCard.BalanceArenaTeamfreeId);
        Assert.Equal(4, mgr.otherThreeTeamInfoList[12].defendTeam.forbidCard.BalanceArenaTeamfreeId);
        // Opponent 11 received no team message, so its defendTeam stays null.
        Assert.Null(mgr.otherThreeTeamInfoList[11].defendTeam);
        Assert.False(mgr.otherThreeTeamInfoList.ContainsKey(99));
    }

    [Fact]
    public void SetTeamReplacesTheTeamOnlyOnSuccess() {
        BalanceArenaMgr mgr = Arena(OtherMode);
        Game.Push(0x05, new { result = GeneralErrorResult.GENERAL_SUCCESS, team = Team(new[] { 2, 3 }, 5) });
        BalanceTeamData team = mgr.myInfo.defendTeam;
        Assert.Equal(new[] { 2, 3 }, FreeIds(team.recordBalanceTeamList));
        // Result 1 is not GENERAL_SUCCESS, so the earlier team object must survive as the same
        // reference.
        Game.Push(0x05, new { result = 1, team = Team(new[] { 1 }, 4) });
        Assert.Same(team, mgr.myInfo.defendTeam);
    }

    [Fact]
    public void RankInfoFillsTheServerAndTheOwnServerRanks() {
        BalanceArenaMgr mgr = Game.Mgr;
        // Pins which key fills which list: rank fills serverOtherRankList and ownServer fills
        // otherRankList.
        Game.Push(0x08, new { rank = new[] { new { cid = 1 }, new { cid = 2 } }, ownServer = new[] { new { cid = 3 } } });
        Assert.Equal(new long[] { 1, 2 }, mgr.serverOtherRankList.Select(i => i.cid));
        Assert.Equal(new long[] { 3 }, mgr.otherRankList.Select(i => i.cid));
    }

    static object Review(long saveTime, FightResult result) {
        return new { saveTime, result, fightType = FightType.FIGHT_TYPE_BALANCE };
    }

    [Fact]
    public void FightReviewsAreNewestFirstAndANewWinIsFlaggedOnce() {
        long id = Game.NewPlayer();
        BalanceArenaMgr mgr = Game.Mgr;
        // Saved out of order as 100, 300 and 200; the list comes back as 300, 200, 100, and 300,
        // the newest time in the batch, is the one saved even though that fight is a loss.
        object reviews = new { fightReview = new[] { Review(100, FightResult.FIGHT_RESULT_SELF_WIN), Review(300, Loss), Review(200, FightResult.FIGHT_RESULT_SELF_WIN) } };
        Game.Push(0x09, reviews);
        Assert.Equal(new long[] { 300, 200, 100 }, mgr.recordList.Select(r => r.saveTime));
        Assert.True(mgr.needShowRecordFlag);
        Assert.Equal("300", LocalSave.GetString(id + "BalanceArenaRecordFinalTime"));
        // Sending the same batch again brings nothing newer than the saved 300, so the flag goes
        // off.
        Game.Push(0x09, reviews);
        Assert.False(mgr.needShowRecordFlag);

        // A batch holding only a newer loss at 400 leaves the flag off and the saved time at 300.
        Game.Push(0x09, new { fightReview = new[] { Review(400, Loss) } });
        Assert.False(mgr.needShowRecordFlag);
        Assert.Equal("300", LocalSave.GetString(id + "BalanceArenaRecordFinalTime"));
        // Sub 0x14 adds one record: the win at 500 sets the flag and goes ahead of 400, which
        // shows that the last 0x09 batch replaced the list rather than adding to it.
        Game.Push(0x14, new { fightReview = Review(500, FightResult.FIGHT_RESULT_SELF_WIN) });
        Assert.True(mgr.needShowRecordFlag);
        Assert.Equal(new long[] { 500, 400 }, mgr.recordList.Select(r => r.saveTime));
    }

    [Fact]
    public void HotCardsAreSortedByRateAndBannedOnesByTimes() {
        BalanceArenaMgr mgr = Game.Mgr;
        // Rates 1/9, 3/7 and 2/8 order as 3/7, 2/8, 1/9, so the first three lists read 3, 2, 1,
        // and the banned list, ordered by TotalTimes, reads 9, 8, 7.
        object ranks = new[] { new { stageTimes = 1, TotalTimes = 9 }, new { stageTimes = 3, TotalTimes = 7 }, new { stageTimes = 2, TotalTimes = 8 } };
        Game.Push(0x15, new { def = ranks, atk = ranks, sup = ranks, ban = ranks });
        for (int i = 0; i < 3; i++)
            Assert.Equal(new[] { 3, 2, 1 }, mgr.hotCardList[i].Select(r => r.stageTimes));
        Assert.Equal(new[] { 9, 8, 7 }, mgr.hotCardList[3].Select(r => r.TotalTimes));
    }

    [Fact]
    public void DrawsAreSortedByIndexAndAChosenPrizeReplacesItsIndex() {
        BalanceArenaMgr mgr = Game.Mgr;
        // Arriving as indexes 2, 0 and 1, the rewards are ordered by index, which gives ids 8, 9,
        // 7.
        Game.Push(0x17, new { items = new[] { new { index = 2, id = 7 }, new { index = 0, id = 8 }, new { index = 1, id = 9 } } });
        Assert.Equal(new[] { 8, 9, 7 }, mgr.winRewardList.Select(r => r.id));
        // The chosen prize at index 1 takes the place of id 9 and brings its own count of 3.
        Game.Push(0x0c, new { items = new[] { new { index = 1, id = 6, count = 3 } } });
        Assert.Equal(new[] { 8, 6, 7 }, mgr.winRewardList.Select(r => r.id));
        Assert.Equal(3, mgr.winRewardList[1].count);
    }

    [Fact]
    public void BuyingTimesShowsSuccessOnlyWhenItSucceeds() {
        Game.Mgr.Init();
        StringWriter shown = new StringWriter();
        TextWriter console = Console.Out;
        // Console.Out is redirected to capture whatever the pushes print, and finally restores it
        // even if a push throws.
        Console.SetOut(shown);
        try {
            Game.Push(0x10, new { result = 1 });
            Game.Push(0x11, new { result = 1 });
            Game.Push(0x10, new { result = 0 });
            Game.Push(0x11, new { result = 0 });
        } finally {
            Console.SetOut(console);
        }
        // Only the two result-0 pushes print a line each, and the split leaves an empty string
        // after the last newline.
        Assert.Equal(new[] { "SSB_SUCCESS", "SSB_SUCCESS", "" }, shown.ToString().Split(Environment.NewLine));
    }

    [Fact]
    public void FunctionStatusKeepsTheModeAndTheTimesGivenInSeconds() {
        BalanceArenaMgr mgr = Game.Mgr;
        // The open and close times arrive as whole seconds, 1700000000 and 2000000000 after the
        // Unix epoch, and are checked as UTC DateTimes.
        Game.Push(0x19, new { functionStatus = 1, model = OtherMode, notifyType = 2, openTime = 1700000000, closeTime = 2000000000 });
        Assert.Equal(OtherMode, mgr.statue.model);
        Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), mgr.statue.openTime);
        Assert.Equal(new DateTime(2033, 5, 18, 3, 33, 20, DateTimeKind.Utc), mgr.statue.closeTime);
    }

    /// <summary>
    /// In the three-team mode, 1 is dropped because 4 already offers card 101. In the other mode, 4
    /// is dropped because 1 already offers it, and 5 follows 2 ahead of the free card 3.
    /// </summary>
    [Fact]
    public void ViewShowListOffersEachCardOnceInTheModesOrder() {
        // three teams: suggested cards only from week-free and unlocked ones, the first free id of a card kept
        Assert.Equal(new[] { 4, 2, 3, 5 }, FreeIds(Arena(BalanceArenaType.BalanceArena_Type_3_Teams).ViewShowList()));
        // other modes: suggested, then support, then normal cards
        Assert.Equal(new[] { 1, 2, 5, 3 }, FreeIds(Arena(OtherMode).ViewShowList()));
    }

    [Fact]
    public void DefViewShowListPutsTheSavedTeamFirstInItsOrder() {
        BalanceArenaMgr mgr = Arena(OtherMode);
        Game.Push(0x05, new { result = 0, team = Team(new[] { 3, 0, 5 }, 1) });
        List<CardInfo> list = mgr.DefViewShowList();
        // The saved slots 3 and 5 lead and the empty slot adds nothing; 4 is left out because 1
        // already offers card 101.
        Assert.Equal(new[] { 3, 5, 1, 2 }, FreeIds(list));
        // The list reuses the team's own CardInfo objects rather than copies of them.
        Assert.Same(mgr.myInfo.defendTeam.recordBalanceTeamList[0], list[0]);
    }

    [Fact]
    public void AtkViewShowListPutsTheForbiddenCardFirst() {
        BalanceArenaMgr mgr = Arena(OtherMode);
        mgr.enemyInfo = new BalanceArenaInfo();
        // An enemy with no defendTeam gives the same order as the plain view.
        Assert.Equal(new[] { 1, 2, 5, 3 }, FreeIds(mgr.AtkViewShowList()));
        Game.Push(0x03, new { cid = 11, def = Team(new[] { 1 }, 5) });
        mgr.enemyInfo = mgr.otherThreeTeamInfoList[11];
        // Opponent 11 forbids free id 5, so that card moves to the front.
        Assert.Equal(new[] { 5, 1, 2, 3 }, FreeIds(mgr.AtkViewShowList()));
        // adjacent cards with the forbidden card's ID all go first, in their order
        RefBalanceCard.balanceFreeCard[5].ID = 102;
        // Free id 5 now lends card 102, the same card as free id 2, so both go first in list
        // order, followed by 1 and 3.
        Assert.Equal(new[] { 2, 5, 1, 3 }, FreeIds(mgr.AtkViewShowList()));
    }

    [Fact]
    public void WeekFreeAndUnlockedCardsMatchByFreeId() {
        BalanceArenaMgr mgr = Arena(OtherMode);
        // Free ids 4 and 1 lend the same card 101, so only a match on the free id keeps the
        // week-free and unlocked lists apart.
        Assert.True(mgr.isWeekFreeCard(4));
        Assert.False(mgr.isWeekFreeCard(1));  // the same card, lent under another free id
        Assert.True(mgr.isUnlockCard(1));
        Assert.False(mgr.isUnlockCard(4));
    }

    [Fact]
    public void RequestsCarryTheirArgumentsOnTheWire() {
        using (TcpClient server = Game.Server()) {
            BalanceArenaMgr mgr = Game.Mgr;
            mgr.OnC2103_Balance_TeamInfo(2001);
            mgr.OnC2105_Balance_SetTeam(1, new List<int> { 3, 4, 0 });
            mgr.OnC2106_Balance_BeginFight(2, 2001, new List<int> { 1, 2 });
            mgr.OnC2107_Balance_CommitFight(Loss, new List<core.FightCheck.data>(), new core.FightReviewInfo.data());
            mgr.OnC210c_Balance_ChoosePrize(new List<int> { 0, 2 });
            mgr.OnC210d_Balance_ReadFightReview(99);
            mgr.OnC210e_Balance_RefreshBuyTimes(1);
            mgr.OnC2110_Balance_BuyFightTimes(2);
            mgr.OnC2111_Balance_BuyRevengeTimes(3);
            // Reads exactly nine frames from the far end of the connection in send order; a
            // NetworkStream read waits, so a request that is never sent would block here.
            string[] sent = Enumerable.Range(0, 9).Select(i => NetworkPacket.Read(server.GetStream())).Select(p => p.main.ToString("x2") + p.sub.ToString("x2") + " " + p.body).ToArray();
            Assert.Equal(new[] {
                "2103 {\"cid\":2001}",
                "2105 {\"type\":1,\"teamList\":[3,4,0]}",
                "2106 {\"type\":2,\"cid\":2001,\"cardIDlist\":[1,2]}",
                "2107 {\"fightResult\":1,\"checks\":[],\"fightDetail\":{}}",
                "210c {\"indexList\":[0,2]}",
                "210d {\"fightId\":99}",
                "210e {\"times\":1}",
                "2110 {\"times\":2}",
                "2111 {\"times\":3}",
            }, sent);
        }
    }
}
