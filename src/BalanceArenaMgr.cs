/*
 * Keeps the client-side state for the balance arena and connects it to the network. Init registers
 * reply handlers for message group 33 with ProtolHandler, and Clear removes the same set. Each OnC
 * method sends a request over Session.session. Replies are decoded by the S handlers, which
 * rebuild or patch the public fields. ViewShowList and its variants order cards using allCardList
 * (filled by S2101), the free, week and unlock lists (filled by S2102) and statue (filled by
 * S2119), so those replies must be handled first. Per-player timestamps kept in LocalSave drive
 * needShowRecordFlag and needShowRevengeFlag.
 */
using System;
using System.Collections.Generic;
using c2g;
using core.Balance;
using core.ProtoEnum;
using CrystalNetClient;
using UnityEngine;


public class BalanceArenaMgr : PluginSingleton<BalanceArenaMgr> {

    public void Init() {
        // The last two hex digits of each handler name give its sub-id: S210a takes 0x0a = 10 and
        // S2119 takes 0x19 = 25. Any handler added here needs a matching UnregisterHandler call in
        // Clear.
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 1, this.S2101_Balance_OpponentInfo, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 2, this.S2102_Balance_HeroInfo, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 3, this.S2103_Balance_TeamInfo, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 4, this.S2104_Balance_OwnInfo, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 5, this.S2105_Balance_SetTeam, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 8, this.S2108_Balance_RankInfo, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 9, this.S2109_Balance_FightReviews, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 10, this.S210a_Balance_RefreshOpponent, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 12, this.S210c_Balance_ChoosePrize, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 14, this.S210e_Balance_RefreshBuyTimes, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 16, this.S2110_Balance_BuyFightTimes, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 17, this.S2111_Balance_BuyRevengeTimes, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 18, this.S2112_Balance_RevengeInfo, true);
        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 19, this.S2113_Balance_UpdateRevenge, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 20, this.S2114_Balance_UpdateFightReview, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 21, this.S2115_Balance_HotHeroRank, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 23, this.S2117_Balance_DrawCardInfo, true);

        PluginSingleton<ProtolHandler>.Instance.RegisterHandler(33, 25, this.S2119_Balance_FunctionStatus, true);

    }

    public void Clear() {
        // Mirrors Init call for call, passing the same group, sub-id and method, so the handlers
        // registered there are released.
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 1, this.S2101_Balance_OpponentInfo);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 2, this.S2102_Balance_HeroInfo);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 3, this.S2103_Balance_TeamInfo);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 4, this.S2104_Balance_OwnInfo);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 5, this.S2105_Balance_SetTeam);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 8, this.S2108_Balance_RankInfo);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 9, this.S2109_Balance_FightReviews);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 10, this.S210a_Balance_RefreshOpponent);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 12, this.S210c_Balance_ChoosePrize);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 14, this.S210e_Balance_RefreshBuyTimes);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 16, this.S2110_Balance_BuyFightTimes);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 17, this.S2111_Balance_BuyRevengeTimes);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 18, this.S2112_Balance_RevengeInfo);
        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 19, this.S2113_Balance_UpdateRevenge);


        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 20, this.S2114_Balance_UpdateFightReview);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 21, this.S2115_Balance_HotHeroRank);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 23, this.S2117_Balance_DrawCardInfo);

        PluginSingleton<ProtolHandler>.Instance.UnregisterHandler(33, 25, this.S2119_Balance_FunctionStatus);

    }

    /************************************************************************/
    /* 数据                                                                 */
    /************************************************************************/
    //玩家单挑数据
    public BalanceArenaInfo myInfo = new BalanceArenaInfo();  //我的信息
    /// <summary>
    /// Holds the opponent being attacked; AtkViewShowList reads its defendTeam to pull that team's
    /// forbidden card to the front.
    /// </summary>
    public BalanceArenaInfo enemyInfo = new BalanceArenaInfo();   //打敌人时缓存的数据

    /// <summary>
    /// Keyed by opponent cid. S2101 rebuilds it, and S2103 fills in a defend team only for cids
    /// already present here.
    /// </summary>
    public Dictionary<long, BalanceArenaInfo> otherThreeTeamInfoList = new Dictionary<long, BalanceArenaInfo>();  //玩家单挑查看对手的阵型信息

    //玩家单挑排行
    public List<BalanceArenaInfo> otherRankList = new List<BalanceArenaInfo>();             //玩家查看的排行的数据
    /// <summary>
    /// S2108 fills this from the packet's rank field, while otherRankList gets the ownServer field.
    /// </summary>
    public List<BalanceArenaInfo> serverOtherRankList = new List<BalanceArenaInfo>();
    //玩家单挑战报
    public List<ArenaRecordInfo> recordList = new List<ArenaRecordInfo>();
    /// <summary>
    /// Set by S2109 and S2114 when a self-won balance fight is newer than the locally saved record
    /// time.
    /// </summary>
    public bool needShowRecordFlag = false;
    /// <summary>
    /// Set by S2112 and S2113 when a revenge entry is newer than the locally saved revenge time.
    /// </summary>
    public bool needShowRevengeFlag = false;

    //玩家单挑选卡
    public List<CardInfo> freeCardList = new List<CardInfo>();  //免费的卡
    public List<CardInfo> weekFreeCardList = new List<CardInfo>();  //每周免费的卡
    public List<CardInfo> unlockCardList = new List<CardInfo>();    //解锁的卡

    public List<CardInfo> allCardList = new List<CardInfo>();  //所有的卡

    /// <summary>
    /// S2115 fills this with exactly four lists in fixed order: index 0 def, 1 atk, 2 sup, 3 ban.
    /// </summary>
    public List<List<rank>> hotCardList = new List<List<rank>>();   //热门卡列表
    public List<BalanceArenaInfo> RevengeInfoList = new List<BalanceArenaInfo>();    //玩家单挑复仇数据

    /// <summary>
    /// Sorted by index in S2117; S210c then overwrites entries by position, relying on that order.
    /// </summary>
    public List<BalanceWinReward> winRewardList = new List<BalanceWinReward>();    //玩家抽卡信息

    public string newUnLockIdString = string.Empty; //已经解锁的卡片Id信息
    /// <summary>
    /// Key and value are the same parsed id. The dictionary is only used as a set of ids read from
    /// LocalSave in S2102.
    /// </summary>
    public Dictionary<int, int> NewUnLockCardBalanceIDList = new Dictionary<int, int>();    //已经解锁的卡片Id信息

    //玩家单挑次数
    public int FightTimes = 0;//战斗次数

    //玩家活动开始结束时间
    public BalanceArenaStatue statue;

    /// <summary>
    /// Builds the card display order from allCardList. Each card is sorted into one of three lists:
    /// quality 17 goes to hList, otherwise starLevel 7 goes to sList, and the rest go to nList. The
    /// three-team mode then rebuilds hList from the player's week-free and unlocked cards.
    /// </summary>
    public List<CardInfo> ViewShowList()
    {
        List<CardInfo> list = new List<CardInfo>();
        List<CardInfo> hList = new List<CardInfo>();    //提议列表
        List<CardInfo> sList = new List<CardInfo>();    //辅助列表
        List<CardInfo> nList = new List<CardInfo>();    //普通卡列表
        // existList holds one card per BalanceArenaTeamfreeId. tempDic holds one card per
        // cardData.ID.
        Dictionary<int, CardInfo> existList = new Dictionary<int, CardInfo>();
        Dictionary<int, CardInfo> tempDic = new Dictionary<int, CardInfo>();
        ////按类型分类
        for (int i = 0; i < allCardList.Count; i++) {
            if (allCardList[i].quality == 17)  //提议卡
                hList.Add(allCardList[i]);
            else if (allCardList[i].starLevel == 7)  //辅助卡
                sList.Add(allCardList[i]);
            else
                nList.Add(allCardList[i]);  //普通卡
        }

        if (statue.model == BalanceArenaType.BalanceArena_Type_3_Teams)
        {
            // In three-team mode, hList is refilled only from cards the player has through
            // weekFreeCardList or unlockCardList, not from allCardList.
            hList.Clear();

            // Week-free cards are added before unlocked ones, so for a team-free id present in
            // both lists, the week-free card is entered first.
            foreach (CardInfo _card in weekFreeCardList)
            {
                if (!existList.ContainsKey(_card.BalanceArenaTeamfreeId))
                    existList.Add(_card.BalanceArenaTeamfreeId, _card);
            }

            foreach (CardInfo _card in unlockCardList)
            {
                if (!existList.ContainsKey(_card.BalanceArenaTeamfreeId))
                    existList.Add(_card.BalanceArenaTeamfreeId, _card);
                else//如果重复,用覆盖的编号大的那个
                {
                    if (existList[_card.BalanceArenaTeamfreeId].BalanceArenaTeamfreeId < _card.BalanceArenaTeamfreeId)
                    {
                        existList.Remove(_card.BalanceArenaTeamfreeId);
                        existList.Add(_card.BalanceArenaTeamfreeId, _card);
                    }
                }
            }

            //再二次过滤出最终显示的，此时进行排重
            foreach (KeyValuePair<int, CardInfo> pair in existList)
            {
                if (!tempDic.ContainsKey(pair.Value.cardData.ID))
                {
                    tempDic.Add(pair.Value.cardData.ID, pair.Value);
                }
                else {
                    if (tempDic[pair.Value.cardData.ID].BalanceArenaTeamfreeId < pair.Value.BalanceArenaTeamfreeId)
                    {
                        tempDic.Remove(pair.Value.cardData.ID);
                        tempDic.Add(pair.Value.cardData.ID, pair.Value);
                    }
                }
            }

            List<CardInfo> lastList = new List<CardInfo>();

            // Owned quality-17 cards go to hList. Other owned cards go to lastList and are removed
            // from sList, so they are not listed a second time at the end.
            foreach (KeyValuePair<int, CardInfo> pair in tempDic)
            {
                if (pair.Value.quality == 17)
                {
                    hList.Add(pair.Value);
                }
                else
                {
                    lastList.Add(pair.Value);
                    sList.Remove(pair.Value);
                }
            }
            //list 后面部分
            list.AddRange(hList);
            list.AddRange(lastList);
            list.AddRange(nList);

            //添加辅助卡
            foreach (CardInfo info in sList)
            {
                // An sList card is skipped if the player owns its card ID or its team-free id.
                if (!tempDic.ContainsKey(info.cardData.ID) && !existList.ContainsKey(info.BalanceArenaTeamfreeId))
                    list.Add(info);
            }
        }
        else 
        {
            // Outside three-team mode, a quality-17 card is listed only if its team-free id and
            // its card ID are both new. The first occurrence wins.
            for (int i = 0; i < hList.Count; i++)
            {
                if (!existList.ContainsKey(hList[i].BalanceArenaTeamfreeId))
                {
                    existList.Add(hList[i].BalanceArenaTeamfreeId, hList[i]);
                    if (!tempDic.ContainsKey(hList[i].cardData.ID))
                    {
                        tempDic.Add(hList[i].cardData.ID, hList[i]);
                        list.Add(hList[i]);
                    }
                }
            }
            // sList cards are checked against the ids taken by hList. They are not added to
            // existList or tempDic themselves.
            for (int i = 0; i < sList.Count; i++)
            {
                if (!existList.ContainsKey(sList[i].BalanceArenaTeamfreeId))
                {
                    if (!tempDic.ContainsKey(sList[i].cardData.ID))
                        list.Add(sList[i]);
                }
            }
            list.AddRange(nList);
        }
        return list;
    }

    /// <summary>
    /// Starts from ViewShowList and moves the cards of the singleton's saved defend team to the
    /// front, replacing each list entry with the CardInfo object from recordBalanceTeamList.
    /// </summary>
    public List<CardInfo> DefViewShowList() {
        List<CardInfo> list = ViewShowList();
        BalanceTeamData _data = PluginSingleton<BalanceArenaMgr>.Instance.myInfo.defendTeam;
        // Walks the record list backwards and inserts each match at index 0, so the front ends up
        // in record order. For records [A, B], B is inserted first, then A goes in front of it,
        // giving [A, B, ...].
        for (int j = _data.recordBalanceTeamList.Count - 1; j >= 0; j--)
        {   
                for (int i = 0; i < list.Count; i++) {
                    // Null record slots are skipped. After a Remove and Insert(0), the entry at
                    // i+1 is still the next one not yet checked, so the scan continues correctly.
                    if (_data.recordBalanceTeamList[j] != null && _data.recordBalanceTeamList[j].BalanceArenaTeamfreeId == list[i].BalanceArenaTeamfreeId) {
                        list.Remove(list[i]);
                        list.Insert(0, _data.recordBalanceTeamList[j]);
                    }                     
                }            
        }
        return list;
    }

    public List<CardInfo> AtkViewShowList()
    {
        List<CardInfo> list = ViewShowList();
        // When defendTeam is set, its forbidCard and that card's cardData must also be non-null,
        // because they are dereferenced for every entry.
        if (enemyInfo.defendTeam != null)
        {
            // Iterating forwards, a moved item goes to the front, behind i, so no item is skipped
            // or visited twice; matching cards keep their order.
            int front = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].cardData.ID == enemyInfo.defendTeam.forbidCard.cardData.ID)
                {
                    CardInfo _cardInfo = list[i];
                    list.Remove(_cardInfo);
                    list.Insert(front++, _cardInfo);
                }
            }
        }
        return list;
    }


    /// <summary>
    /// Linear scan by team-free id; an empty weekFreeCardList gives false.
    /// </summary>
    public bool isWeekFreeCard(int _balanceID) {
        for (int i = 0; i < weekFreeCardList.Count; i++) {
            if (_balanceID == weekFreeCardList[i].BalanceArenaTeamfreeId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same scan over unlockCardList; an empty list gives false.
    /// </summary>
    public bool isUnlockCard(int _balanceID)
    {
        for (int i = 0; i < unlockCardList.Count; i++)
        {
            if (_balanceID == unlockCardList[i].BalanceArenaTeamfreeId)
                return true;
        }
        return false;
    }
    /************************************************************************/
    /* 协议                                                                 */
    /************************************************************************/

    private void S2101_Balance_OpponentInfo(NetworkPacket _msg) {
        // Replaces all opponent data and rebuilds allCardList from the keys of the static
        // RefBalanceCard.balanceFreeCard table. This makes the reply the source of every card that
        // ViewShowList sorts.
        var p = _msg.GetPacketData<S_Balance_OpponentInfo.data>();
        otherThreeTeamInfoList.Clear();
        allCardList.Clear();
        for (var i = 0; i < p.infos.Count; ++i) {
            BalanceArenaInfo info = new BalanceArenaInfo();
            info.SetData(p.infos[i]);
            // Dictionary.Add throws on a repeated cid, so cids must be unique within one packet.
            otherThreeTeamInfoList.Add(p.infos[i].cid, info);
        }
        foreach (KeyValuePair<int, RefBalanceCard> pair in RefBalanceCard.balanceFreeCard)
        {
            CardInfo _info = new CardInfo();
            _info.SetFreeCardData(pair.Key);
            allCardList.Add(_info);
        }
    }
    //玩家拥有的散件
    private void S2102_Balance_HeroInfo(NetworkPacket _msg) {
        // Replaces the free, week and unlock lists entirely, and resets the unlocked-id cache
        // before rereading it from LocalSave.
        var p = _msg.GetPacketData<S_Balance_HeroInfo.data>();
        freeCardList.Clear();
        weekFreeCardList.Clear();
        unlockCardList.Clear();
        NewUnLockCardBalanceIDList.Clear();
        newUnLockIdString = string.Empty;
        for (int i = 0; i < p.free.Count; i++) {
            CardInfo info = new CardInfo();
            info.SetFreeCardData(p.free[i]);
            freeCardList.Add(info);
        }
        for (int i = 0; i < p.week.Count; i++)
        {
            CardInfo info = new CardInfo();
            info.SetFreeCardData(p.week[i]);
            weekFreeCardList.Add(info);
        }
        for (int i = 0; i < p.unlock.Count; i++)
        {
            CardInfo info = new CardInfo();
            info.SetFreeCardData(p.unlock[i]);
            unlockCardList.Add(info);
        }

        //获取已经解锁卡的信息
        if (LocalSave.HasKey("BalanceUnlockId"+PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id))
        {
            newUnLockIdString = LocalSave.GetString("BalanceUnlockId" + PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id);
            string[] StrSplit = newUnLockIdString.Split(new char[] {','},StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < StrSplit.Length; i++) {
                try
                {
                    // A non-numeric entry makes int.Parse throw. The error is logged and the loop
                    // continues with the next entry, so one bad id does not discard the others.
                    if (!NewUnLockCardBalanceIDList.ContainsKey(int.Parse(StrSplit[i])))
                        NewUnLockCardBalanceIDList.Add(int.Parse(StrSplit[i]), int.Parse(StrSplit[i]));
                }
                catch (Exception _e) {
                    Debug.LogError("BalanceUnlockId"+PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id + "数据错误" + _e);
                }
            }
        }
    }

    //查看某人的防守队伍信息
    private void S2103_Balance_TeamInfo(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_TeamInfo.data>();
        // Routes the defend team to myInfo when the cid is the player's own. Otherwise it goes to
        // a cached opponent, and a reply for an unknown cid is ignored.
        if (p.cid == PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id)
        {
            myInfo.OnSetDefendTeamData(p.def);
        }
        else if (otherThreeTeamInfoList.ContainsKey(p.cid)){
            otherThreeTeamInfoList[p.cid].OnSetDefendTeamData(p.def);
        }
    }
    //查看自己的信息
    private void S2104_Balance_OwnInfo(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_OwnInfo.data>();
        myInfo.SetData(p.own);
    }
    //设置队伍
    private void S2105_Balance_SetTeam(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_SetTeam.data>();
        // Only a successful reply updates the local defend team; any other result leaves myInfo
        // unchanged.
        if (p.result == GeneralErrorResult.GENERAL_SUCCESS) {
            myInfo.OnSetDefendTeamData(p.team);
        }
    }

    //查看排行榜信息
    private void S2108_Balance_RankInfo(NetworkPacket _msg) {
        otherRankList.Clear();
        serverOtherRankList.Clear();
        // The lists are cleared before decoding, so a reply with no entries empties both rankings.
        var p = _msg.GetPacketData<S_Balance_RankInfo.data>();
        for (var i = 0; i < p.rank.Count; ++i) {
            BalanceArenaInfo info = new BalanceArenaInfo();
            info.SetData(p.rank[i]);
            serverOtherRankList.Add(info);
        }
        for (var i = 0; i < p.ownServer.Count; ++i)
        {
            BalanceArenaInfo info = new BalanceArenaInfo();
            info.SetData(p.ownServer[i]);
            otherRankList.Add(info);
        }
    }

    //查看对战信息
    private void S2109_Balance_FightReviews(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_FightReviews.data>();
        recordList.Clear();
        needShowRecordFlag = false;
        // The key is the player id followed by "BalanceArenaRecordFinalTime". A missing key counts
        // as time 0, and a stored value that is not a number makes long.Parse throw.
        string _playerRecordFinalTimeKey = PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id + "BalanceArenaRecordFinalTime";
        long _savedTime = LocalSave.HasKey(_playerRecordFinalTimeKey) ? long.Parse(LocalSave.GetString(_playerRecordFinalTimeKey)) : 0;
        long _playerRecordFinalMaxTime = _savedTime;
        foreach (core.FightReviewInfo.summary _info in p.fightReview) {
            ArenaRecordInfo info = new ArenaRecordInfo();
            info.SetData(_info);
            recordList.Add(info);
            // Only entries that are newer than the saved time, won by the player and of balance
            // fight type raise the flag. Example: saved 100 with entries 90 (win), 120 (loss) and
            // 130 (balance win) sets the flag and stores 130.
            if (_info.saveTime > _savedTime && info.result == (int)FightResult.FIGHT_RESULT_SELF_WIN && info.fightType == (int)FightType.FIGHT_TYPE_BALANCE)
            {
                needShowRecordFlag = true;
            }
            _playerRecordFinalMaxTime = Math.Max(_playerRecordFinalMaxTime, _info.saveTime);
        }
        recordList.Sort(ArenaRecordInfo.CompareRecord);
        // The maximum time is saved only when the flag is set. A batch with nothing new to show
        // leaves the saved time unchanged, so those entries are compared against the old time
        // again next time.
        if (needShowRecordFlag == true)
        {
            LocalSave.SetString(_playerRecordFinalTimeKey, _playerRecordFinalMaxTime.ToString());
        }
    }

    //刷新对手
    private void S210a_Balance_RefreshOpponent(NetworkPacket _msg) {
        // Decodes the reply without changing any state; the opponent list itself comes from S2101.
        var p = _msg.GetPacketData<S_Balance_RefreshOpponent.data>();
    }


    //设置抽卡奖励
    private void S210c_Balance_ChoosePrize(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_ChoosePrize.data>();
        // Writes each chosen item to winRewardList at the item's own index. Nothing is written
        // while the list is empty, so S2117 must have filled it, and every index must lie within
        // the list.
        for (int i = 0; i < p.items.Count; i++) {
            for (int j = 0; j < winRewardList.Count; j++) {
                winRewardList[p.items[i].index] = new BalanceWinReward(p.items[i]);
            }
        }
    }


    //刷新购买次数
    private void S210e_Balance_RefreshBuyTimes(NetworkPacket _msg) {
        // Decodes the reply without changing any state.
        var p = _msg.GetPacketData<S_Balance_RefreshBuyTimes.data>();
    }


    private void S2110_Balance_BuyFightTimes(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_BuyFightTimes.data>();
        // Only reports success to the player; no local counter is changed.
        if (p.result == GeneralErrorResult.GENERAL_SUCCESS) {
            GameMessage.ShowMessage("SSB_SUCCESS");
        }
    }
    private void S2111_Balance_BuyRevengeTimes(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_BuyRevengeTimes.data>();
        if (p.result == GeneralErrorResult.GENERAL_SUCCESS)
        {
            GameMessage.ShowMessage("SSB_SUCCESS");
        }
    }


    //玩家复仇信息
    private void S2112_Balance_RevengeInfo(NetworkPacket _msg) {
        // Rebuilds RevengeInfoList and clears the flag first, so an empty reply leaves the flag
        // false and skips the LocalSave write.
        var p = _msg.GetPacketData<S_Balance_RevengeInfo.data>();
        RevengeInfoList.Clear();
        needShowRevengeFlag = false;
        string _playerRevengeFinalTimeKey = PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id + "BalanceArenaRevengeFinalTime";
        long _savedTime = LocalSave.HasKey(_playerRevengeFinalTimeKey) ? long.Parse(LocalSave.GetString(_playerRevengeFinalTimeKey)) : 0;
        long _playerRevengeFinalMaxTime = _savedTime;
        for (var i = 0; i < p.infos.Count; ++i) {
            BalanceArenaInfo info = new BalanceArenaInfo();
            info.SetData(p.infos[i]);
            RevengeInfoList.Add(info);
            _playerRevengeFinalMaxTime = Math.Max(_playerRevengeFinalMaxTime, p.infos[i].createTime);
        }
        if (p.infos.Count == 0)
        {
            return;
        }
        // Only the last entry's createTime decides the flag, but the value stored is the maximum
        // over all entries. Example: saved 50 with createTimes 80 and 60 leaves the flag unset.
        // With createTimes 60 and 80, it sets the flag and stores 80.
        if (p.infos[p.infos.Count - 1].createTime > _savedTime)
        {
            needShowRevengeFlag = true;
        }
        if (needShowRevengeFlag == true)
        {
            LocalSave.SetString(_playerRevengeFinalTimeKey, _playerRevengeFinalMaxTime.ToString());
        }
    }
    //玩家复仇信息更新
    private void S2113_Balance_UpdateRevenge(NetworkPacket _msg) {
        // The flag is reset even on a removal, which clears any earlier notice.
        needShowRevengeFlag = false;
        string _playerRevengeFinalTimeKey = PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id + "BalanceArenaRevengeFinalTime";
        long _savedTime = LocalSave.HasKey(_playerRevengeFinalTimeKey) ? long.Parse(LocalSave.GetString(_playerRevengeFinalTimeKey)) : 0;
        long _playerRevengeFinalMaxTime = _savedTime;
        var p = _msg.GetPacketData<S_Balance_UpdateRevenge.data>();
        // oppType 1 appends the entry and may raise the flag. Any other value removes only the
        // first entry with the same cid.
        if (p.oppType == 1)
        {
            BalanceArenaInfo info = new BalanceArenaInfo();
            info.SetData(p.info);
            RevengeInfoList.Add(info);
            _playerRevengeFinalMaxTime = Math.Max(_playerRevengeFinalMaxTime, p.info.createTime);
            if (p.info.createTime > _savedTime)
            {
                needShowRevengeFlag = true;
            }
            if (needShowRevengeFlag == true)
            {
                LocalSave.SetString(_playerRevengeFinalTimeKey, _playerRevengeFinalMaxTime.ToString());
            }
        }
        else {
            for (int i = 0; i < RevengeInfoList.Count; i++)
            {
                if (RevengeInfoList[i].cid == p.info.cid)
                {
                    RevengeInfoList.Remove(RevengeInfoList[i]);
                    break;
                }
            }
        }
    }
    //下发新的对抗赛战报数据
    private void S2114_Balance_UpdateFightReview(NetworkPacket _msg) {
        // Appends one review, re-sorts, and applies the same new-win test and timestamp key as
        // S2109. The flag reflects only this review.
        var p = _msg.GetPacketData<S_Balance_UpdateFightReview.data>();
        string _playerRecordFinalTimeKey = PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id + "BalanceArenaRecordFinalTime";
        long _savedTime = LocalSave.HasKey(_playerRecordFinalTimeKey) ? long.Parse(LocalSave.GetString(_playerRecordFinalTimeKey)) : 0;
        long _playerRecordFinalMaxTime = _savedTime;
        needShowRecordFlag = false;
        core.FightReviewInfo.summary _info = p.fightReview;
        ArenaRecordInfo info = new ArenaRecordInfo();
        info.SetData(_info);
        recordList.Add(info);
        if (_info.saveTime > _savedTime && info.result == (int)FightResult.FIGHT_RESULT_SELF_WIN && info.fightType == (int)FightType.FIGHT_TYPE_BALANCE)
        {
            needShowRecordFlag = true;
        }
        _playerRecordFinalMaxTime = Math.Max(_playerRecordFinalMaxTime, _info.saveTime);
        recordList.Sort(ArenaRecordInfo.CompareRecord);
        if (needShowRecordFlag == true)
        {
            LocalSave.SetString(_playerRecordFinalTimeKey, _playerRecordFinalMaxTime.ToString());
        }
    }

    //热门卡排行
    private void S2115_Balance_HotHeroRank(NetworkPacket _msg) {
        // Each list is sorted in descending order before being stored; the order of the four Add
        // calls fixes the indices that readers use.
        hotCardList.Clear();
        var p = _msg.GetPacketData<S_Balance_HotHeroRank.data>();
        p.def.Sort(SortByRate); //按照上阵率排序
        p.atk.Sort(SortByRate);
        p.sup.Sort(SortByRate);
        p.ban.Sort(SortByTimes);  //按照次数排序

        hotCardList.Add(p.def);
        hotCardList.Add(p.atk);
        hotCardList.Add(p.sup);
        hotCardList.Add(p.ban);
    }

    /// <summary>
    /// The rate is stageTimes as a whole-number percentage of stageTimes plus TotalTimes. For
    /// example, 3 and 9 give 300 / 12 = 25. Integer division truncates, and both counts being 0
    /// throws DivideByZeroException. The negation makes higher rates sort first.
    /// </summary>
    private int SortByRate(rank rank1, rank rank2)
    {
        int _rate1 = rank1.stageTimes * 100 / (rank1.stageTimes + rank1.TotalTimes);
        int _rate2 = rank2.stageTimes * 100 / (rank2.stageTimes + rank2.TotalTimes);
        return -_rate1.CompareTo(_rate2);
    }

    private int SortByTimes(rank rank1, rank rank2)
    {
        // Negating the comparison sorts by TotalTimes from highest to lowest.
        return -rank1.TotalTimes.CompareTo(rank2.TotalTimes);
    }

    //抽卡信息
    private void S2117_Balance_DrawCardInfo(NetworkPacket _msg) {
        var p = _msg.GetPacketData<S_Balance_DrawCardInfo.data>();
        // Sorting by index puts each reward at position index when the indices run from 0 with no
        // gaps, which S210c depends on when it writes by index.
        winRewardList.Clear();
        for (int i = 0; i < p.items.Count; i++) {
            winRewardList.Add(new BalanceWinReward(p.items[i]));
        }
        winRewardList.Sort(CompareSort);
    }

    //按index排序
    private int CompareSort(BalanceWinReward _r1, BalanceWinReward _r2)
    {
        // Ascending order by index.
        return _r1.index.CompareTo(_r2.index);   
    }

    private void S2119_Balance_FunctionStatus(NetworkPacket _msg)
    {
        var p = _msg.GetPacketData<S_Balance_FunctionStatus.data>();
        // Multiplying by 1000L keeps the open and close time products in 64 bits before they are
        // passed to TimeUtil.FromUTC.
        statue = new BalanceArenaStatue(p.functionStatus, p.model, p.notifyType, TimeUtil.FromUTC(p.openTime * 1000L), TimeUtil.FromUTC(p.closeTime * 1000L));
    }

    //########################协议
    public void OnC2101_Balance_OpponentInfo() {
        // The reply is handled by S2101, which also rebuilds allCardList.
        Session.session.Send(make_C2101_Balance_OpponentInfo.Make());
    }
    public void OnC2102_Balance_HeroInfo() {
        Session.session.Send(make_C2102_Balance_HeroInfo.Make());
    }
    public void OnC2103_Balance_TeamInfo(Int64 _cid) {
        // The reply comes back through S2103 and is applied only to the player's own data or to a
        // cid already cached by S2101.
        Session.session.Send(make_C2103_Balance_TeamInfo.Make(_cid));
    }
    public void OnC2104_Balance_OwnInfo() {
        Session.session.Send(make_C2104_Balance_OwnInfo.Make());
    }
    public void OnC2105_Balance_SetTeam(int _type, List<int> _teamList) {
        // The reply goes to S2105, which updates myInfo only on success.
        Session.session.Send(make_C2105_Balance_SetTeam.Make(_type, _teamList));
    }
    public void OnC2106_Balance_BeginFight(int _type, Int64 _cid, List<int> _cardIDlist) {
        Session.session.Send(make_C2106_Balance_BeginFight.Make(_type, _cid, _cardIDlist));
    }
    public void OnC2107_Balance_CommitFight(core.ProtoEnum.FightResult _fightResult, List<core.FightCheck.data> _checks, core.FightReviewInfo.data _fightDetail) {
        Session.session.Send(make_C2107_Balance_CommitFight.Make(_fightResult, _checks, _fightDetail));
    }
    public void OnC2108_Balance_RankInfo() {
        Session.session.Send(make_C2108_Balance_RankInfo.Make());
    }
    public void OnC2109_Balance_FightReviews() {
        Session.session.Send(make_C2109_Balance_FightReviews.Make());
    }
    public void OnC210a_Balance_RefreshOpponent() {
        Session.session.Send(make_C210a_Balance_RefreshOpponent.Make());
    }
    public void OnC210c_Balance_ChoosePrize(List<int> _indexList) {
        // The reply goes to S210c, which writes the chosen items back into winRewardList by their
        // index.
        Session.session.Send(make_C210c_Balance_ChoosePrize.Make(_indexList));
    }
    public void OnC210d_Balance_ReadFightReview(Int64 _fightId) {
        Session.session.Send(make_C210d_Balance_ReadFightReview.Make(_fightId));
    }
    public void OnC210e_Balance_RefreshBuyTimes(int _times) {
        Session.session.Send(make_C210e_Balance_RefreshBuyTimes.Make(_times));
    }
    public void OnC2110_Balance_BuyFightTimes(int _times) {
        Session.session.Send(make_C2110_Balance_BuyFightTimes.Make(_times));
    }
    public void OnC2111_Balance_BuyRevengeTimes(int _times) {
        Session.session.Send(make_C2111_Balance_BuyRevengeTimes.Make(_times));
    }
    public void OnC2112_Balance_RevengeInfo() {
        // The reply goes to S2112, which replaces RevengeInfoList.
        Session.session.Send(make_C2112_Balance_RevengeInfo.Make());
    }
    public void OnC2115_Balance_HotHeroRank() {
        Session.session.Send(make_C2115_Balance_HotHeroRank.Make());
    }
    public void OnC2117_Balance_DrawCardInfo() {
        Session.session.Send(make_C2117_Balance_DrawCardInfo.Make());
    }
    public void OnC2118_Balance_GiveUpChoose() {
        Session.session.Send(make_C2118_Balance_GiveUpChoose.Make());
    }
    public void OnC2119_Balance_FunctionStatus()
    {
        // The reply sets statue, which every ViewShowList call needs.
        Session.session.Send(make_C2119_Balance_FunctionStatus.Make());
    }
}
