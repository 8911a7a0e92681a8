/*
 * Exposes the GameObject that backs a field object.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IFieldObject
    {
        GameObject FieldObject { get; }
    }
}
