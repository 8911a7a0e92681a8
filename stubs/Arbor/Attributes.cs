// Stand-in for Arbor's behaviour attributes (menu path, title, slot type); held for reflection, no editor reads them.
using System;

namespace Arbor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddBehaviourMenu : Attribute
    {
        public AddBehaviourMenu(string menuName)
        {
            this.menuName = menuName;
        }

        public string menuName { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BehaviourTitle : Attribute
    {
        public BehaviourTitle(string titleName)
        {
            this.titleName = titleName;
        }

        public string titleName { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SlotTypeAttribute : Attribute
    {
        public SlotTypeAttribute(Type connectableType)
        {
            this.connectableType = connectableType;
        }

        public Type connectableType { get; }
    }
}
