namespace AlriLio.EF
{
    /// <summary>
    /// The LangUID of the site's languages.
    /// </summary>
    public enum LanguagesEnum
    {
        English = 1,
        Arabic = 2
    }
}
