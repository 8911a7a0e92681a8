// Stand-in for the SRP volume framework: volumes, profiles and components hold their parameters; nothing is rendered or blended.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Rendering
{
    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }

        internal abstract VolumeParameter Copy();
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter(T value = default, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        internal override VolumeParameter Copy()
        {
            return (VolumeParameter)MemberwiseClone();
        }
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class NoInterpIntParameter : VolumeParameter<int>
    {
        public NoInterpIntParameter(int value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class ClampedIntParameter : VolumeParameter<int>
    {
        public readonly int min;
        public readonly int max;

        public ClampedIntParameter(int value, int min, int max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override int value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
        }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class MinFloatParameter : VolumeParameter<float>
    {
        public readonly float min;

        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, min);
        }
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public readonly float min;
        public readonly float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
        }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class Vector2Parameter : VolumeParameter<Vector2>
    {
        public Vector2Parameter(Vector2 value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class TextureParameter : VolumeParameter<Texture>
    {
        public TextureParameter(Texture value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        // Every VolumeParameter field of the component, in declaration order.
        public ReadOnlyCollection<VolumeParameter> parameters => ParameterFields().Select(parameterField => (VolumeParameter)parameterField.GetValue(this)).ToList().AsReadOnly();

        internal IEnumerable<FieldInfo> ParameterFields()
        {
            return GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(field => typeof(VolumeParameter).IsAssignableFrom(field.FieldType));
        }

        public void SetAllOverridesTo(bool state)
        {
            foreach (VolumeParameter parameter in parameters)
            {
                parameter.overrideState = state;
            }
        }

        internal VolumeComponent StandInCopy()
        {
            VolumeComponent copy = (VolumeComponent)CreateInstance(GetType());
            copy.name = name;
            copy.active = active;
            foreach (FieldInfo field in ParameterFields())
            {
                field.SetValue(copy, ((VolumeParameter)field.GetValue(this))?.Copy());
            }
            return copy;
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (Has<T>())
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            T component = CreateInstance<T>();
            component.SetAllOverridesTo(overrides);
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Through "is T" this also matches subclasses of T, whereas URP's Has&lt;T&gt; matches
        /// only components whose exact type is T.
        /// </summary>
        public bool Has<T>() where T : VolumeComponent
        {
            return components.Any(component => component is T);
        }

        /// <summary>
        /// Returns the first component that is a T or a subclass of it, whereas URP's
        /// TryGet&lt;T&gt; matches the exact type only.
        /// </summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        /// <summary>
        /// Removes every matching component, whereas URP removes only the first one whose exact
        /// type is T.
        /// </summary>
        public void Remove<T>() where T : VolumeComponent
        {
            components.RemoveAll(component => component is T);
        }
    }

    public class Volume : MonoBehaviour
    {
        VolumeProfile internalProfile;

        public bool isGlobal = true;
        public float priority;
        public float weight = 1f;
        public float blendDistance;
        public VolumeProfile sharedProfile;

        // The first read makes this volume's own copy of the shared profile.
        public VolumeProfile profile
        {
            get
            {
                if (internalProfile == null)
                {
                    internalProfile = ScriptableObject.CreateInstance<VolumeProfile>();
                    if (sharedProfile != null)
                    {
                        internalProfile.name = sharedProfile.name;
                        // Each entry is copied through StandInCopy, so the copy keeps its name and
                        // active flag and gets its own parameter objects, and null entries are
                        // skipped, whereas URP calls Object.Instantiate on each entry, which adds
                        // a (Clone) suffix to the name and throws on a null entry.
                        internalProfile.components = sharedProfile.components.Where(component => component != null).Select(component => component.StandInCopy()).ToList();
                    }
                }
                return internalProfile;
            }
            set => internalProfile = value;
        }
    }
}
