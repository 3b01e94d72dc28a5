/// <summary>
/// One value per bonus class; EggGift picks a value by index, so they run 0..N-1.
/// </summary>
public enum GameBonusType { Magnet, FreezeBranche, DoubleScore, DoubleEggs }
