using System.Collections.Generic;
using core.Balance;

//玩家单挑数据
public class BalanceArenaInfo {
    public long cid;
    public BalanceTeamData defendTeam;  //防守队伍, null until a team arrives

    public void SetData(player _player) {
        cid = _player.cid;
    }

    public void OnSetDefendTeamData(team _team) {
        // This is a fresh object on each call, so a reference to the old team keeps the old cards.
        defendTeam = new BalanceTeamData();
        foreach (int _freeId in _team.cards)
            defendTeam.recordBalanceTeamList.Add(FreeCard(_freeId));
        defendTeam.forbidCard = FreeCard(_team.forbid);
    }

    //free id 0 is an empty slot
    private static CardInfo FreeCard(int _freeId) {
        if (_freeId == 0)
            return null;
        CardInfo info = new CardInfo();
        info.SetFreeCardData(_freeId);
        return info;
    }
}

public class BalanceTeamData {
    public List<CardInfo> recordBalanceTeamList = new List<CardInfo>();  //one entry a slot, in order
    public CardInfo forbidCard;  //禁用卡
}
