/*
 * ElevatorGenerator stores a move direction and the MenuLogic it runs for, and each GetEnumerator
 * hands both to a new Enumerator, whose fields carry the elevator's positions, progress and
 * swapped transform from one step to the next. StatsDisplayGenerator's Enumerator steps through
 * UpdateStatsDisplayForCar for its car number and delay, passing on each WaitForSeconds that
 * routine yields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The other halves of the decompiled generator classes of MenuLogic.Generators.cs beside this file:
// ElevatorGenerator (the elevator that moves to the next or previous car) and StatsDisplayGenerator (stats display of a car).
public partial class MenuLogic : MonoBehaviour
{
    internal sealed partial class ElevatorGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal int dir;

        internal MenuLogic self_;

        public ElevatorGenerator(int dir, MenuLogic self_)
        {
            this.dir = dir;
            this.self_ = self_;
        }

        /// <summary>
        /// A new Enumerator per call gives each run its own positions and progress.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new Enumerator(
                        dir, self_);
        }

        internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal int i;

            internal Vector3 startPosition;

            internal float progress;

            internal Vector3 destination;

            internal Transform swap;

            internal float nextCarY;

            internal Vector3 nextCarPosition;

            internal float previousCarY;

            internal Vector3 previousCarPosition;

            internal int dir;

            internal MenuLogic self_;

            public Enumerator(int dir, MenuLogic self_)
            {
                this.dir = dir;
                this.self_ = self_;
            }
        }
    }

    internal sealed partial class StatsDisplayGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal IEnumerator statsDisplay;

            public override bool MoveNext()
            {
                // The inner routine is created on the first MoveNext only. When it ends, this one
                // ends, and a yielded item that is not a WaitForSeconds goes on as null.
                if (statsDisplay == null) statsDisplay = self_.UpdateStatsDisplayForCar(carNo, delay);
                if (!statsDisplay.MoveNext()) return false;
                return Yield(2, statsDisplay.Current as WaitForSeconds);
            }
        }
    }
}
