/*
 * Holds the SystemSaveData and GameSaveData objects together behind one access point.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{

    public interface ISaveDataHolder
    {
        SystemSaveData SystemSave { get; }
        GameSaveData GameSave { get; }
    }

}
