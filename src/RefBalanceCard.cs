using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// The free-card table: one row a free id, with the card that it lends.
/// </summary>
public class RefBalanceCard {
    public static Dictionary<int, RefBalanceCard> balanceFreeCard = new Dictionary<int, RefBalanceCard>();

    public int ID;  //the card's own id; two free ids may lend the same card
    public int quality;
    public int starLevel;

    public static void Load(string _path) {
        balanceFreeCard = JsonConvert.DeserializeObject<Dictionary<int, RefBalanceCard>>(File.ReadAllText(_path));
    }
}
