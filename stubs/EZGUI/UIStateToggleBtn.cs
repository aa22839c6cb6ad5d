// Stand-in for EZ GUI's UIStateToggleBtn (not its code): a button that steps through numbered states.
public class UIStateToggleBtn : AutoSpriteControlBase
{
    /// <summary>How many states the button has (ToggleState wraps round after the last).</summary>
    public int stateCount = 2;

    public int StateNum { get { return stateIndex; } }

    /// <summary>Steps to the next state (after the last, back to 0); gives the new state.</summary>
    public int ToggleState()
    {
        stateIndex = stateCount > 0 ? (stateIndex + 1) % stateCount : 0;
        return stateIndex;
    }

    public void SetToggleState(int s) { SetToggleState(s, false); }

    /// <summary>
    /// Ignores suppressTransitions, which EZ GUI uses to skip transitions.
    /// </summary>
    public void SetToggleState(int s, bool suppressTransitions) { stateIndex = s; }

    /// <summary>A tap: steps the state, then calls methodToInvoke (if enabled).</summary>
    public override bool Press()
    {
        if (!controlIsEnabled) return false;
        ToggleState();
        CallMethodToInvoke();
        return true;
    }
}
