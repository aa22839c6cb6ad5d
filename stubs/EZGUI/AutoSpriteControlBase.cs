// Stand-in for EZ GUI's AutoSpriteControlBase (not its code): a control that can be disabled and, when
// pressed, calls methodToInvoke by name on scriptWithMethodToInvoke.
using System.Collections;
using System.Reflection;
using UnityEngine;

public class AutoSpriteControlBase : AutoSpriteBase
{
    public bool controlIsEnabled = true;

    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";

    /// <summary>
    /// Host hook: press the control as a tap would. Does nothing (false) while the control is disabled;
    /// otherwise calls methodToInvoke on scriptWithMethodToInvoke at once (a coroutine is started on that script)
    /// and gives true.
    /// </summary>
    public virtual bool Press()
    {
        if (!controlIsEnabled) return false;
        CallMethodToInvoke();
        return true;
    }

    protected void CallMethodToInvoke()
    {
        if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke)) return;
        MethodInfo m = scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
        if (m == null)
        {
            Debug.LogError("Method " + methodToInvoke + " not found on " + scriptWithMethodToInvoke.GetType().Name);
            return;
        }
        object result = Engine.Invoke(scriptWithMethodToInvoke, m, null);   // an exception is logged, the game goes on
        if (result is IEnumerator routine) scriptWithMethodToInvoke.StartCoroutine(routine);
    }
}
