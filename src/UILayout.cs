public enum UILayout
{
	PhoneLeft,
	PhoneRight,
	Tablet01,
}
