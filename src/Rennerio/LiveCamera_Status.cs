namespace Rennerio
{
	/// <summary>
	/// What the camera scenes show behind the figure: the chosen photo or the live camera feed.
	/// </summary>
	public enum LiveCamera_Status
	{
		Image,
		LiveCam
	}
}
