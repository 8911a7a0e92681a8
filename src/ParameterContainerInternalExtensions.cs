/*
 * Copies Arbor behaviour-tree parameters between parameter containers, matching them by type and
 * name. FindParameterFromTypeAndName is the lookup that both copy methods use. OverwriteParameter
 * writes only to parameters that already exist in the target and logs each one it cannot find.
 * CloneParameter copies only parameters whose names start with an upper-case letter and adds any
 * that are missing.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW {
    public static class ParameterContainerInternalExtensions {
        /// <summary>
        /// パラメータを名前と型で探索する
        /// </summary>
        /// <param name="parameterContainer">探索対象</param>
        /// <param name="type">探すパラメータの型</param>
        /// <param name="name">探すパラメータの名前</param>
        public static Parameter FindParameterFromTypeAndName(this ParameterContainerInternal parameterContainer, Parameter.Type type, string name) {
            // A null container is logged and treated as not found.
            if (parameterContainer == null) {
                Debug.LogError("parameterContainer is Null");
                return null;
            }
            // タイプと名前が一致するパラメータを探す
            int parameterCount = parameterContainer.parameterCount;
            // A linear scan in index order. When several parameters share a type and name, the
            // first one wins.
            for (int i = 0; i < parameterCount; i++) {
                Parameter parameter = parameterContainer.GetParameterFromIndex(i);
                if (parameter.type != type) continue;
                if (parameter.name != name) continue;
                return parameter;
            }

            return null;
        }

        /// <summary>
        /// ビヘイビアツリーの基底パラメータから子ビヘイビアツリーのパラメータを、上書きする
        /// </summary>
        /// <param name="to">子ビヘイビアツリーのパラメータコンテナー</param>
        /// <param name="from">ビヘイビアツリーのパラメータコンテナー</param>
        public static void OverwriteParameter(this ParameterContainerInternal to, ParameterContainerInternal from) {
            int numParameters = from.parameterCount;
            for (int i = 0; i < numParameters; i++) {
                Parameter parameter = from.GetParameterFromIndex(i);

                Parameter findParam = FindParameterFromTypeAndName(to, parameter.type, parameter.name);

                // Parameters missing from the target are reported and skipped, and the rest of the
                // copy continues.
                if (findParam == null) {
                    Debug.LogError($"ビヘイビアツリーに一致するパラメータがありません {parameter.name}");
                    continue;
                }

                // The target's type equals the source's because the lookup matched on type. Int
                // and Float go through their typed setters, and every other type copies the value
                // field directly.
                switch (findParam.type) {
                    case Parameter.Type.Int:
                        findParam.SetInt(parameter.GetInt());
                        break;
                    case Parameter.Type.Float:
                        findParam.SetFloat(parameter.GetFloat());
                        break;
                    default:
                        findParam.value = parameter.value;
                        break;
                }
            }
        }

        /// <summary>
        /// パラメータを上書きするビヘイビアツリーのパラメータを、ビヘイビアツリーから呼ばれるビヘイビアツリーのパラメータにクローン
        /// </summary>
        /// <param name="to">上書きするビヘイビアツリーのパラメータコンテナー</param>
        /// <param name="from">ビヘイビアツリーから呼ばれるビヘイビアツリーのパラメータコンテナー</param>
        public static void CloneParameter(this ParameterContainerInternal to, ParameterContainerInternal from) {
            int numParameters = from.parameterCount;
            for (int i = 0; i < numParameters; i++) {
                Parameter parameter = from.GetParameterFromIndex(i);

                // 頭文字が大文字の場合はツリー上に同名のパラメータがあったら、ツリーのパラメータに代入する
                if (char.IsUpper(parameter.name[0])) {
                    // Reached only for names starting with an upper-case letter: a source
                    // parameter named Speed is copied or added, while speed is left out.
                    var findParameter = FindParameterFromTypeAndName(to, parameter.type, parameter.name);
                    // A missing parameter is created in the target with the same name and type
                    // before its value is copied.
                    findParameter ??= to.AddParam(parameter.name, parameter.type);

                    // Asset object parameters copy the source's value type into the target's
                    // reference type instead of copying the value.
                    if (findParameter.type is Parameter.Type.AssetObject) {
                        findParameter.referenceType = parameter.valueType;
                    }
                    else {
                        findParameter.value = parameter.value;
                    }
                }
            }
        }
    }
}
