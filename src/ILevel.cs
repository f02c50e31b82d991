/// <summary>
/// Contract for a level: ending it, reacting to a clock hit, and firing.
/// </summary>
public interface ILevel
{
    void EndLevel();
    void DoClockHit(ClockController clock);
    bool FireBullet();
}
