/// <summary>
/// Booster kind named by GameManager.BoosterMessageHandler; no value is used yet.
/// </summary>
public enum BoosterType { }
