/*
 * Declares an empty class; StageMapEditor keeps one instance of it.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public class ScreenCapture
    {
        
    }
}
