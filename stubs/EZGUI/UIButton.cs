// Stand-in for EZ GUI's UIButton (not its code): a pressable control (see AutoSpriteControlBase.Press).
public class UIButton : AutoSpriteControlBase
{
}
