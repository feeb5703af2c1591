/// <summary>
/// Store the Android build is made for.
/// </summary>
public enum AndroidPlatform
{
    Google,
    Amazon
}
