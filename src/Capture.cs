/// <summary>
/// The states of CaptureController: Entry picks the camera of the platform (Editor, iOS, Android),
/// then Tutorial, Alert and Gender lead to Processing (the upload), which ends in Done or Cancel.
/// </summary>
public enum Capture
{
	Entry,
	Editor,
	iOS,
	Android,
	Tutorial,
	Alert,
	Gender,
	Processing,
	Done,
	Cancel
}
