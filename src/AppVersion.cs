/// <summary>
/// Holds the application version string as a compile-time constant.
/// </summary>
public class AppVersion
{
    public const string APP_VERSION = "0.0.1";
}
