// Stand-in for Prime31's iCloudBinding (not its code): iCloud is not available here.
public static class iCloudBinding
{
    public static bool isiCloudAvailable() { return false; }

    public static void synchronize() { }
}
