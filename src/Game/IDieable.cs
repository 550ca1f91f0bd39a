/*
 * Die returns an IEnumerator that the caller steps through, for example as a Unity coroutine.
 */
using System.Collections;
using RenriLia.ScoreSystem;

namespace RenriLia.Game
{
    public interface IDieable
    {
        IEnumerator Die(ScoreContainer scoreContainer, bool ControlNeighborType);
    }
}
