/// <summary>
/// Selection tabs; SlotGroupControl parses the current tab panel's object name into one.
/// </summary>
public enum SelectionTab
{
	Ally,
	Skill,
	Item,
	PVPItem,
}
