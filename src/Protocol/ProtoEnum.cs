/*
 * Names only the members used here; other integers still cast and parse unchanged.
 */
namespace core.ProtoEnum {
    public enum GeneralErrorResult { GENERAL_SUCCESS = 0 }
    public enum FightResult { FIGHT_RESULT_SELF_WIN }
    public enum FightType { FIGHT_TYPE_BALANCE }
    public enum BalanceArenaType { BalanceArena_Type_3_Teams }
}
