/*
 * Drives the title logo page's press-any-button prompt. Each frame it looks up the submit controls
 * of every unregistered device, registers the first device whose submit control is pressed and
 * pushes the title menu onto the title page container. Initialize and DidPopEnter reset the state,
 * unregister every device and reopen polling, and DidPopEnter also empties the per-device caches
 * so they are rebuilt. While polling, the key guide cycles through the unregistered controller
 * types and shows the first submit control of a device of the shown type.
 */
using System.Collections;
using System.Collections.Generic;

using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityScreenNavigator.Runtime.Core.Page;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
	public class TitleLogoPresenter : BasePagePresenter
	{
		private const float TimeToNextControllerType = 4f;
		/// <summary>
		/// Added only to the first interval, so the first type is shown for 5 seconds and later
		/// ones for 4.
		/// </summary>
		private const float OffsetTimeToNextControllerType = 1f;

		[SerializeField]
		private TitleLogoPageView pageView = default;

		[Inject]
		private ITitleModelSetter model;

		[Inject]
		private IPlayerInputAssigner playerInputAssigner;

		private InputGuideFormatter.ControllerType currentControllerType = default;

		private float displayCurrentControllerTypeTimer = 0f;

		private readonly CompositeDisposable disposables = new();

		private bool pollInput = true;
		private bool hasSwitchedControllerType = false;

		/// <summary>
		/// Keyed by device, not by controller type: the submit controls found for that device,
		/// filled once and reused on later frames.
		/// </summary>
		private Dictionary<InputDevice, List<InputControl>> submitControlsByControllerType;
		/// <summary>
		/// The first device seen for each controller type; TryAdd keeps that first entry, so later
		/// devices of the same type are not stored.
		/// </summary>
		private Dictionary<InputGuideFormatter.ControllerType, InputDevice> deviceByControllerType;

		/// <summary>
		/// Binding paths handed to KeyRebindStorage when it looks up a device's UI/Submit controls.
		/// </summary>
		private string[] defaultBindingPaths = new string[] { "<Keyboard>/z", "*/{Submit}" };

		public override IEnumerator Initialize()
		{
			submitControlsByControllerType = new();
			deviceByControllerType = new();
			
			CreatePressAnyButton();

			playerInputAssigner.UnregisterAllDevices();

			pollInput = true;

			hasSwitchedControllerType = false;

			// Keeps the press button hidden; the prompt text on this page is set through
			// PressButtonPureKeyGuide.
			pageView.PressButton.GameObject.SetActive(false);

			yield break;
		}

		public override void DidPopEnter()
		{
			CreatePressAnyButton();

			playerInputAssigner.UnregisterAllDevices();

			pollInput = true;

			hasSwitchedControllerType = false;

			submitControlsByControllerType.Clear();
			deviceByControllerType.Clear();
		}

		public void CreatePressAnyButton()
		{
			PageContainer.Find(model.MainPageContainerKey);
			PageContainer.Find(model.TitlePageContainerKey);

			disposables?.Clear();
		}

		private void Awake()
		{
			pageView.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			pageView.RemoveLifecycleEvent(this);
			disposables?.Clear();
		}

		private void Update()
		{
			if (!pollInput)
			{
				return;
			}

			IReadOnlyList<InputDevice> unregisteredDevices = playerInputAssigner.GetUnregisteredDevices();
			for (int i = 0; i < unregisteredDevices.Count; ++i)
			{
				InputDevice device = unregisteredDevices[i];

				InputGuideFormatter.ControllerType controllerType = InputGuideFormatter.GetControllerType(device);
				deviceByControllerType.TryAdd(controllerType, device);

				if (!submitControlsByControllerType.TryGetValue(device, out List<InputControl> controls))
				{
					controls = new();

					KeyRebindStorage.FetchControlFromBinding(0, device, "UI", "Submit", defaultBindingPaths, controls);

					submitControlsByControllerType.Add(device, controls);
				}

				bool checkSubmit = false;

				// Any button control in the device's submit list pressed this frame counts;
				// controls that are not buttons are skipped.
				for (int j = 0; j < controls.Count; ++j)
				{
					if (controls[j] is ButtonControl button)
					{
						if (button.wasPressedThisFrame)
						{
							checkSubmit = true;
						}
					}
				}

				if (checkSubmit)
				{
					PageContainer mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
					PageContainer titlePageContainer = PageContainer.Find(model.TitlePageContainerKey);

					// Both containers must be idle and the assigner must accept the device;
					// otherwise polling continues.
					if (!mainPageContainer.IsInTransition &&
						!titlePageContainer.IsInTransition &&
						playerInputAssigner.TryRegisterDevice(device))
					{
						pollInput = false;

						Sound.SE.DecidedA();

						titlePageContainer.Push(model.TitleMenuViewKey, true, true);
					}
				}
			}

			// Runs after the device loop so devices first seen this frame are already in the
			// caches the guide reads.
			UpdateControllerTypeText();
		}

		private void UpdateControllerTypeText()
		{
			List<InputGuideFormatter.ControllerType> controllerTypes = playerInputAssigner.GetUnregisteredControllerTypes();
			int currentControllerTypeIndex = controllerTypes.IndexOf(currentControllerType);

			InputGuideFormatter.ControllerType newControllerType = currentControllerType;
			bool controllerTypeIsTransgression = true;

			if (currentControllerTypeIndex >= 0)
			{
				displayCurrentControllerTypeTimer -= Time.deltaTime;
				if (displayCurrentControllerTypeTimer > 0f)
				{
					controllerTypeIsTransgression = false;
				}
			}

			if (controllerTypeIsTransgression)
			{
				currentControllerTypeIndex = controllerTypes.Count > 0 ? (currentControllerTypeIndex + 1) % controllerTypes.Count : 0;
				newControllerType = (InputGuideFormatter.ControllerType)(controllerTypes.Count > 0 ? controllerTypes[currentControllerTypeIndex] : 0);
				// hasSwitchedControllerType is reset on Initialize and DidPopEnter, so each visit
				// starts with the longer interval.
				displayCurrentControllerTypeTimer = TimeToNextControllerType + (hasSwitchedControllerType ? 0f : OffsetTimeToNextControllerType);

				hasSwitchedControllerType = true;
			}

			if (newControllerType != currentControllerType)
			{
				currentControllerType = newControllerType;

				InputControl firstSubmitControl = null;

				deviceByControllerType.TryGetValue(currentControllerType, out InputDevice device);

				if (device != null)
				{
					List<InputControl> controls = submitControlsByControllerType[device];

					if (controls.Count > 0)
					{
						firstSubmitControl = controls[0];
					}
				}

				// Falls back to the action-based guide when no device of the shown type has been
				// seen or its submit list is empty.
				if (firstSubmitControl != null)
				{
					pageView.PressButtonPureKeyGuide.SetPureString(currentControllerType, firstSubmitControl);
				}
				else
				{
					pageView.PressButtonPureKeyGuide.SetPureString("UI", "Submit");
				}
			}
		}
	}
}
