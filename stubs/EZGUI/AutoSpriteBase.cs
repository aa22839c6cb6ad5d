// Stand-in for EZ GUI's AutoSpriteBase (not its code): a sprite with numbered states; keeps the state shown.
public class AutoSpriteBase : SpriteRoot
{
    // The state (animation) index shown; toggle buttons use it as their toggle state too.
    protected int stateIndex;

    public virtual void SetState(int index) { stateIndex = index; }
}
