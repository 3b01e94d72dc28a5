// Stand-in for the GameAnalytics SDK: Initialize only logs.
using UnityEngine;

public static class GameAnalytics
{
    public static void Initialize() { Debug.Log("GameAnalytics initialized"); }
}
