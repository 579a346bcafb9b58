namespace AlriLio.EF
{
    /// <summary>
    /// The list a ShoppingCartItem belongs to, stored in ShoppingCartTypeId.
    /// </summary>
    public enum ShoppingCartType
    {
        Wishlist = 0,
        ShoppingCart = 1
    }
}
