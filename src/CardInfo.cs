/// <summary>
/// Holds the table row for one free id, with that row's quality and star level copied onto the
/// card.
/// </summary>
public class CardInfo {
    public int BalanceArenaTeamfreeId;
    public int quality;
    public int starLevel;
    public RefBalanceCard cardData;

    public void SetFreeCardData(int _freeId) {
        // A free id that is not in the loaded table throws KeyNotFoundException.
        cardData = RefBalanceCard.balanceFreeCard[_freeId];
        BalanceArenaTeamfreeId = _freeId;
        quality = cardData.quality;
        starLevel = cardData.starLevel;
    }
}
