/*
 * Implemented by UI parts that UIManager finds among its children and recolours together.
 */
using UnityEngine;

namespace UI
{
    public interface IRecolorable
    {
        void ApplyColor(Color color);
    }
}
