// Stand-in for EZ GUI's UITextField (not its code): the type only.
public class UITextField : AutoSpriteControlBase
{
}
