//the logged-in player, set by the start
public class PlayerInforMgr : PluginSingleton<PlayerInforMgr> {
    public PlayerInfo playerInfo = new PlayerInfo();
}

public class PlayerInfo {
    public long id;
}
