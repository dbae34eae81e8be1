namespace DralaTra
{
    /// <summary>
    /// What UILocalization localizes on its object: a RawImage's texture, an Image's sprite, a
    /// Button's sprite and pressed sprite, or a Text.
    /// </summary>
    public enum UICategory
    {
        RawImage,
        Image,
        Button,
        Text
    }
}
