/*
 * Checks that revenge packets 0x12 and 0x13 set needShowRevengeFlag only when a createTime is
 * newer than the saved one, and that oppType 2 removes a target.
 */
using System.Linq;
using Xunit;

public class RevengeTests {
    static object Target(long cid, long createTime) {
        return new { cid, createTime };
    }

    [Fact]
    public void TheSavedTimeMovesSoTheSameTargetsFlagOnce() {
        long id = Game.NewPlayer();
        BalanceArenaMgr mgr = Game.Mgr;
        // The newest createTime here is 300, and that is what gets saved, so pushing the same list
        // again finds nothing newer.
        object infos = new { infos = new[] { Target(1, 300), Target(2, 200) } };
        Game.Push(0x12, infos);
        Assert.True(mgr.needShowRevengeFlag);
        Assert.Equal("300", LocalSave.GetString(id + "BalanceArenaRevengeFinalTime"));
        Game.Push(0x12, infos);
        Assert.False(mgr.needShowRevengeFlag);

        Game.Push(0x13, new { oppType = 1, info = Target(3, 400) });
        Assert.True(mgr.needShowRevengeFlag);
        Game.Push(0x13, new { oppType = 1, info = Target(4, 400) });
        Assert.False(mgr.needShowRevengeFlag);

        // oppType 2 drops cid 1 and keeps the rest in order.
        Game.Push(0x13, new { oppType = 2, info = Target(1, 0) });
        Assert.Equal(new long[] { 2, 3, 4 }, mgr.RevengeInfoList.Select(i => i.cid));
    }
}
