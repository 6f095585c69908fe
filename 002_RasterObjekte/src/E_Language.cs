/// <summary>
/// The value is also the index of the locale in the localization settings.
/// </summary>
public enum E_Language
{
    English,
    Russian,
}
