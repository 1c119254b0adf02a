/// <summary>
/// The single call through which an object receives an amount of damage.
/// </summary>
public interface IDamageReceiver
{
	void ReceiveDamage(float damage);
}
