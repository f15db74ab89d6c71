// Stand-in for ES2AutoSaveManager (Easy Save 2 plug-in): the code names only the type, as a key of
// ES2TypeManager.types; the auto-save it stands for is not used.
public class ES2AutoSaveManager
{
}
