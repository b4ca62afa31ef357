/// <summary>
/// Carries the death options passed to Die: whether score is counted, whether the GameObject is
/// destroyed, and the death type.
/// </summary>
public class EnemyDieArgs
{
    public bool countScore;
    public bool destroyGameObject;
    public Globals.DeathType deathType;
}
