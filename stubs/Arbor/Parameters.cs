// Working replacement for Arbor's parameter container: a named, typed list of parameters that src reads, adds and overwrites.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Arbor
{
    [Serializable]
    public class Parameter
    {
        public enum Type
        {
            Int,
            Float,
            Bool,
            String,
            GameObject,
            Vector3,
            AssetObject
        }

        public string name;
        public Type type;
        public System.Type referenceType;
        [SerializeField] private object boxedValue;

        public object value
        {
            get => boxedValue ?? DefaultValue();
            set => boxedValue = value;
        }

        public System.Type valueType
        {
            get
            {
                switch (type)
                {
                    case Type.Int:
                        return typeof(int);
                    case Type.Float:
                        return typeof(float);
                    case Type.Bool:
                        return typeof(bool);
                    case Type.String:
                        return typeof(string);
                    case Type.GameObject:
                        return typeof(GameObject);
                    case Type.Vector3:
                        return typeof(Vector3);
                    default:
                        return referenceType ?? typeof(UnityEngine.Object);
                }
            }
        }

        public int GetInt() => (int)value;

        public void SetInt(int intValue) => value = intValue;

        public float GetFloat() => (float)value;

        public void SetFloat(float floatValue) => value = floatValue;

        private object DefaultValue()
        {
            System.Type valueSystemType = valueType;
            return valueSystemType.IsValueType ? Activator.CreateInstance(valueSystemType) : null;
        }
    }

    public class ParameterContainerInternal : MonoBehaviour
    {
        [SerializeField] private List<Parameter> parameters = new List<Parameter>();

        public int parameterCount => parameters.Count;

        public Parameter GetParameterFromIndex(int index) => parameters[index];

        public Parameter AddParam(string name, Parameter.Type type)
        {
            Parameter parameter = new Parameter { name = name, type = type };
            parameters.Add(parameter);
            return parameter;
        }
    }

    public class ParameterContainer : ParameterContainerInternal
    {
    }
}
