namespace CameraShot
{
    /// <summary>
    /// Holds the current camera shot operation mode
    /// (0: plain capture, 1: load the captured image as a texture).
    /// </summary>
    public class CameraShot
    {
        /// <summary>
        /// Shared by every request, so only the most recently launched request's mode applies when
        /// a result arrives.
        /// </summary>
        public static short mode = 0;
    }
}
