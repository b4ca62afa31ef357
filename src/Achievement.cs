/// <summary>
/// Pairs an achievement's apiName with whether it has been earned.
/// </summary>
public class Achievement
{
  public string apiName;
  public bool achieved;
}
