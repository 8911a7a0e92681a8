/*
 * Describes an equipment list tab with a scroll view, an equipment type and an accessory part, and
 * a setter view that creates a given number of buttons, toggles activity and sets the type.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEquipmentListTabView
    {
        IScrollViewSetter ScrollView { get; }
        EquipmentType EquipmentType { get; }
        AccessoryParts AccessoryParts { get; }
    }
    
    public interface IEquipmentListTabViewSetter : IEquipmentListTabView
    {
        IReadOnlyList<IUIButtonSetter> CreateButtons(int buttonCount);
        
        void SetActive(bool active);
        /// <summary>
        /// AccessoryParts defaults to Unknown, so callers may pass only the equipment type.
        /// </summary>
        void SetType(EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown);
    }
}
