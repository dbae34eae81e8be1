namespace DralaTra
{
    /// <summary>
    /// DressController maps its toolbar slots to these numbers (Animation 7, Expression 6, Hair 1,
    /// Favorite 2 for the style slot, Acc 4), so the values must stay.
    /// </summary>
    public enum AvatarCategory
    {
        None = 0,
        Hair = 1,
        Favorite = 2,
        Suit = 3,
        Acc = 4,
        SkinColor = 5,
        Expression = 6,
        Animation = 7,
        Background = 8,
        FavoriteHair = 9,
        FavoriteSuit = 10
    }
}
