/// <summary>
/// A device camera whose results reach the components under its object.
/// </summary>
public interface IDeviceCameraController
{
	/// <summary>Starts a capture; true once it has been requested.</summary>
	bool Init();
}
