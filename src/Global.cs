/// <summary>
/// Process-wide static flags for bundled resource use and demo mode.
/// </summary>
public class Global {
    public static bool USE_BUNDLE_RES = true;
    public static bool IS_DEMO = false;
}
