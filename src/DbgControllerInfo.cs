/*
 * Holds an inspector reference to a PcPlayerInputAssigner and a display flag, with no behavior of
 * its own.
 */
using System.Diagnostics.CodeAnalysis;
using Zenject;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

namespace Gardador.SBW
{
    public class DbgControllerInfo : MonoBehaviour
    {
        public PcPlayerInputAssigner inputAssigner;
        public bool display = false;
    }
}
