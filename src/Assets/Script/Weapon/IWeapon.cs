/// <summary>
/// A weapon that can be told to play its attack animation.
/// </summary>
public interface IWeapon
{
    void PlayAnimation();
}
