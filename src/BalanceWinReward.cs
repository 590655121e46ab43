/*
 * Copies one server prize's slot index, item id and count into a client-side object.
 */
using core.Balance;

//抽卡奖励
public class BalanceWinReward {
    public int index;
    public int id;     //what was won
    public int count;

    public BalanceWinReward(prize _item) {
        index = _item.index;
        id = _item.id;
        count = _item.count;
    }
}
