/*
 * Holds one arena status report: the status and notice codes, the mode, and the open and close
 * times as DateTimes, all set by the constructor in argument order.
 */
using System;
using core.ProtoEnum;

//玩家活动开始结束时间
public class BalanceArenaStatue {
    public int functionStatus;
    public BalanceArenaType model;
    public int notifyType;
    public DateTime openTime;
    public DateTime closeTime;

    public BalanceArenaStatue(int _functionStatus, BalanceArenaType _model, int _notifyType, DateTime _openTime, DateTime _closeTime) {
        functionStatus = _functionStatus;
        model = _model;
        notifyType = _notifyType;
        openTime = _openTime;
        closeTime = _closeTime;
    }
}
