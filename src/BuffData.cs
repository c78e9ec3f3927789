/// <summary>
/// One buff an action gives: its name, value, how long it lasts, its chance and its effect.
/// </summary>
public class BuffData
{
	public string	id;
	public string	name;
	public float	value;
	public float	length;
	public float	chance;
	public string	visualEffectName;
	public string	visualEffectAnchor;
}
