// Stand-in for EZ GUI's UIBistateInteractivePanel (not its code): a panel that is showing or dismissed.
public class UIBistateInteractivePanel : UIPanelBase
{
}
