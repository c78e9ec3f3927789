public enum TutorialType
{
	Dialog,
	Hints,
}
