/*
 * Declares the bodies of the arena's server messages as plain classes whose public fields mirror
 * the JSON keys, so NetworkPacket.GetPacketData<T> fills them by Newtonsoft deserialization. Each
 * S_Balance_ type wraps its payload in a nested data class, and that class is the type a packet is
 * read as. Shared pieces such as player, team, prize and rank recur inside several payloads. The
 * ProtoEnum enums travel as their integer values.
 */
using System.Collections.Generic;
using core.ProtoEnum;

// The messages that the game server sends for main type 33; a body is its message's data as JSON.
namespace core {
    public class FightReviewInfo {
        /// <summary>
        /// One saved fight, as listed by the reviews messages; ArenaRecordInfo copies it and sorts
        /// on saveTime.
        /// </summary>
        public class summary {
            public long saveTime;
            public FightResult result;
            public FightType fightType;
        }
        /// <summary>
        /// Has no fields, so it serializes as {} and reads any body as an empty object.
        /// </summary>
        public class data { }
    }

    public class FightCheck {
        public class data { }
    }
}

namespace core.Balance {
    public class player {
        public long cid;
        public long createTime;
    }

    public class team {
        public List<int> cards;  //the slots' free ids in order, 0 for an empty slot
        public int forbid;       //the forbidden card's free id
    }

    public class prize {
        public int index;
        public int id;
        public int count;
    }

    public class rank {
        public int stageTimes;
        public int TotalTimes;
    }

    public class S_Balance_OpponentInfo { public class data { public List<player> infos; } }
    public class S_Balance_HeroInfo { public class data { public List<int> free, week, unlock; } }
    public class S_Balance_TeamInfo { public class data { public long cid; public team def; } }
    public class S_Balance_OwnInfo { public class data { public player own; } }
    /// <summary>
    /// The team sits beside a result code; GENERAL_SUCCESS, value 0, is the only result named here.
    /// </summary>
    public class S_Balance_SetTeam { public class data { public GeneralErrorResult result; public team team; } }
    public class S_Balance_RankInfo { public class data { public List<player> rank, ownServer; } }
    public class S_Balance_FightReviews { public class data { public List<FightReviewInfo.summary> fightReview; } }
    public class S_Balance_RefreshOpponent { public class data { } }
    public class S_Balance_ChoosePrize { public class data { public List<prize> items; } }
    public class S_Balance_RefreshBuyTimes { public class data { } }
    public class S_Balance_BuyFightTimes { public class data { public GeneralErrorResult result; } }
    public class S_Balance_BuyRevengeTimes { public class data { public GeneralErrorResult result; } }
    public class S_Balance_RevengeInfo { public class data { public List<player> infos; } }
    public class S_Balance_UpdateRevenge { public class data { public int oppType; public player info; } }
    public class S_Balance_UpdateFightReview { public class data { public FightReviewInfo.summary fightReview; } }
    /// <summary>
    /// Four rank lists under the keys def, atk, sup and ban; a key missing from the body leaves its
    /// list null.
    /// </summary>
    public class S_Balance_HotHeroRank { public class data { public List<rank> def, atk, sup, ban; } }
    public class S_Balance_DrawCardInfo { public class data { public List<prize> items; } }

    public class S_Balance_FunctionStatus {
        public class data {
            public int functionStatus;
            public int notifyType;
            public BalanceArenaType model;
            public int openTime;   //seconds
            public int closeTime;  //seconds
        }
    }
}
