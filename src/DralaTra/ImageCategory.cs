namespace DralaTra
{
    /// <summary>
    /// The kind of picture StyleManager looks up for an id.
    /// </summary>
    public enum ImageCategory
    {
        Thumbnail,
        Board,
        Banner,
        Button,
        Background,
        IAPThumbnail,
        UILocalization
    }
}
