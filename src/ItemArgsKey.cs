// The keys of the arguments an item is used with.
public enum ItemArgsKey
{
	// Who used the item ("Host" for the player on this device).
	EventSender,
}
