// Stand-in for Prime31's StoreKitManager (not its code): the type only (the game keeps an unused field of it).
public class StoreKitManager
{
}
