/// <summary>
/// Loading contract the configuration classes implement and call from Awake.
/// </summary>
public interface IConfiguration
{
	void LoadDefinitions();
}
