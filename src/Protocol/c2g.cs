/*
 * Builds the client's arena requests as NetworkPackets of main type 33 (0x21). Each make_ class
 * passes its arguments to Request.Make as an anonymous object, so each parameter's name becomes
 * its JSON key and the declaration order fixes the key order. The hex digits in a class name give
 * the main and sub bytes: C2103 is main 0x21, sub 0x03. Requests that take no arguments send {}.
 */
using System;
using System.Collections.Generic;
using core.ProtoEnum;
using CrystalNetClient;
using Newtonsoft.Json;

// The requests of main type 33: each puts its arguments in the body as JSON.
namespace c2g {
    internal static class Request {
        /// <summary>
        /// The packet holds the JSON text; NetworkPacket.Write later frames it and stores main and
        /// sub as single bytes, so both must stay below 256.
        /// </summary>
        public static NetworkPacket Make(int _sub, object _body) {
            return new NetworkPacket(33, _sub, JsonConvert.SerializeObject(_body));
        }
    }

    public static class make_C2101_Balance_OpponentInfo { public static NetworkPacket Make() { return Request.Make(0x01, new { }); } }
    public static class make_C2102_Balance_HeroInfo { public static NetworkPacket Make() { return Request.Make(0x02, new { }); } }
    /// <summary>
    /// Int64 goes out as a JSON number, and renaming cid would rename the key that is sent.
    /// </summary>
    public static class make_C2103_Balance_TeamInfo { public static NetworkPacket Make(Int64 cid) { return Request.Make(0x03, new { cid }); } }
    public static class make_C2104_Balance_OwnInfo { public static NetworkPacket Make() { return Request.Make(0x04, new { }); } }
    /// <summary>
    /// teamList keeps its order and any 0 entries as given: [3,4,0] is sent as written.
    /// </summary>
    public static class make_C2105_Balance_SetTeam { public static NetworkPacket Make(int type, List<int> teamList) { return Request.Make(0x05, new { type, teamList }); } }
    public static class make_C2106_Balance_BeginFight { public static NetworkPacket Make(int type, Int64 cid, List<int> cardIDlist) { return Request.Make(0x06, new { type, cid, cardIDlist }); } }
    public static class make_C2107_Balance_CommitFight {
        /// <summary>
        /// The enum goes out as an integer, so a result cast from 1 is sent as "fightResult":1, and
        /// an empty FightReviewInfo.data is sent as {}.
        /// </summary>
        public static NetworkPacket Make(FightResult fightResult, List<core.FightCheck.data> checks, core.FightReviewInfo.data fightDetail) {
            return Request.Make(0x07, new { fightResult, checks, fightDetail });
        }
    }
    public static class make_C2108_Balance_RankInfo { public static NetworkPacket Make() { return Request.Make(0x08, new { }); } }
    public static class make_C2109_Balance_FightReviews { public static NetworkPacket Make() { return Request.Make(0x09, new { }); } }
    public static class make_C210a_Balance_RefreshOpponent { public static NetworkPacket Make() { return Request.Make(0x0a, new { }); } }
    public static class make_C210c_Balance_ChoosePrize { public static NetworkPacket Make(List<int> indexList) { return Request.Make(0x0c, new { indexList }); } }
    public static class make_C210d_Balance_ReadFightReview { public static NetworkPacket Make(Int64 fightId) { return Request.Make(0x0d, new { fightId }); } }
    public static class make_C210e_Balance_RefreshBuyTimes { public static NetworkPacket Make(int times) { return Request.Make(0x0e, new { times }); } }
    public static class make_C2110_Balance_BuyFightTimes { public static NetworkPacket Make(int times) { return Request.Make(0x10, new { times }); } }
    public static class make_C2111_Balance_BuyRevengeTimes { public static NetworkPacket Make(int times) { return Request.Make(0x11, new { times }); } }
    public static class make_C2112_Balance_RevengeInfo { public static NetworkPacket Make() { return Request.Make(0x12, new { }); } }
    public static class make_C2115_Balance_HotHeroRank { public static NetworkPacket Make() { return Request.Make(0x15, new { }); } }
    public static class make_C2117_Balance_DrawCardInfo { public static NetworkPacket Make() { return Request.Make(0x17, new { }); } }
    public static class make_C2118_Balance_GiveUpChoose { public static NetworkPacket Make() { return Request.Make(0x18, new { }); } }
    public static class make_C2119_Balance_FunctionStatus { public static NetworkPacket Make() { return Request.Make(0x19, new { }); } }
}
