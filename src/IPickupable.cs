/// <summary>
/// A pickup the player takes by walking into its trigger.
/// </summary>
public interface IPickupable
{
    void OnPickup(PlayerController pickuper);
}
