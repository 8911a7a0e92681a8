/*
 * Exposes an area's optional intro and outro scenes as Addressables scene references. A scene
 * counts as present only when its reference is assigned and its runtime key is valid.
 */
using UnityEngine;
using Zenject;
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace Gardador.SBW
{
	public class AreaEventSceneReference : MonoBehaviour
	{
		[SerializeField] AssetReferenceScene introScene;
		[SerializeField] AssetReferenceScene outroScene;

		public bool HasIntro => introScene != null && introScene.RuntimeKeyIsValid();
		public bool HasOutro => outroScene != null && outroScene.RuntimeKeyIsValid();

		public AssetReferenceScene IntroScene => introScene;
		public AssetReferenceScene OutroScene => outroScene;
	}
}
