/// <summary>
/// A timed game bonus that GameManager finds by its type and starts or stops.
/// </summary>
public interface IGameBonus
{
    bool IsActive { get; }
    GameBonusType GetBType();
    void Use();
    void StopWork();
}
