/*
 * Holds the application version as a mutable static string, defaulting to 0.0.1.
 */
namespace Launch.UpdateForm.Center
{
    public static class BuildVersion
    {
        public static string AppVer = "0.0.1";
    }
}
