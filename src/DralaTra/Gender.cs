namespace DralaTra
{
    /// <summary>
    /// The values are the sex numbers of the 3D files and index the body paths, so Female is 0 and
    /// Male is 1. Uni marks items and styles for both.
    /// </summary>
    public enum Gender
    {
        Female = 0,
        Male = 1,
        Uni = 2
    }
}
