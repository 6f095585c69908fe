/// <summary>
/// The outcome of taking damage: the amount taken, a death, or lost health.
/// </summary>
public class DamageReport
{
    public float factialDamageRecieved;
    public bool hasDied;
    public bool healthHasBeenLost;
}
