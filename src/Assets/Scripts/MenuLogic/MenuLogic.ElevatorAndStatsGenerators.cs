using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The other halves of the decompiled generator classes of MenuLogic.Generators.cs beside this file:
// dn/dp (the elevator that moves to the next or previous car) and en/eo (stats display of a car).
public partial class MenuLogic : MonoBehaviour
{
    internal sealed partial class dn : Boo.Lang.GenericGenerator<object>
    {
        internal int sh;

        internal MenuLogic si;

        public dn(int dir, MenuLogic self_)
        {
            sh = dir;
            si = self_;
        }

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new dp(
                        sh, si);
        }

        internal sealed partial class dp : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal int rx;

            internal Vector3 ry;

            internal float rz;

            internal Vector3 rw;

            internal Transform sa;

            internal float sb;

            internal Vector3 sc;

            internal float sd;

            internal Vector3 se;

            internal int sf;

            internal MenuLogic sg;

            public dp(int dir, MenuLogic self_)
            {
                sf = dir;
                sg = self_;
            }
        }
    }

    internal sealed partial class en : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal sealed partial class eo : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal IEnumerator ut;

            public override bool MoveNext()
            {
                if (ut == null) ut = us.UpdateStatsDisplayForCar(uq, ur);
                if (!ut.MoveNext()) return false;
                return Yield(2, ut.Current as WaitForSeconds);
            }
        }
    }
}
