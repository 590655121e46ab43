using UnityEngine;

public static class GameMessage {
    //the in-game notice
    public static void ShowMessage(string _key) {
        Debug.Log(_key);
    }
}
