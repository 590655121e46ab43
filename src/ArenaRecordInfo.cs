//战报
public class ArenaRecordInfo {
    /// <summary>
    /// Kept as the server sends it; CompareRecord orders records by this value alone.
    /// </summary>
    public long saveTime;
    public int result;
    public int fightType;

    public void SetData(core.FightReviewInfo.summary _summary) {
        saveTime = _summary.saveTime;
        result = (int)_summary.result;
        fightType = (int)_summary.fightType;
    }

    //newest saveTime first
    public static int CompareRecord(ArenaRecordInfo _r1, ArenaRecordInfo _r2) {
        // Comparing the second to the first reverses the order: saveTimes 100 and 300 give a
        // positive result, so 300 sorts first.
        return _r2.saveTime.CompareTo(_r1.saveTime);
    }
}
