/// <summary>
/// Game language; its name is the Resources folder "Localization/{0}".
/// </summary>
public enum Language
{
    EN
}
