/*
 * Waits for the first unregistered gamepad or keyboard to press submit, registers it through the
 * player input assigner and pushes the difficulty page onto the main page container. Entering the
 * page by push unregisters every device and starts polling. Each Update rotates the prompt's
 * controller-type guide, then checks every unregistered device, and a successful registration
 * stops polling.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
	public class FirstDifficultyPresenter : BasePagePresenter
	{
		/// <summary>
		/// Seconds each controller type stays on the prompt before the guide moves on to the next
		/// one.
		/// </summary>
		private const float TimeToNextControllerType = 4f;

		private const string MainPageContainerKey = "MainPageContainer";

		[SerializeField]
		private FirstDifficultyMenuPageView pageView = default;

		[Inject]
		private IPlayerInputAssigner playerInputAssigner;

		private bool pollInput = false;

		private InputGuideFormatter.ControllerType currentControllerType = default;

		private float displayCurrentControllerTypeTimer = 0f;

		private void Awake()
		{
			pageView.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			pageView.RemoveLifecycleEvent(this);
		}

		public override void DidPushEnter()
		{
			pollInput = true;

			playerInputAssigner.UnregisterAllDevices();
		}

		private void Update()
		{
			if (!pollInput)
			{
				return;
			}

			UpdateControllerTypeText();

			IReadOnlyList<InputDevice> unregisteredDevices = playerInputAssigner.GetUnregisteredDevices();

			for (int i = 0; i < unregisteredDevices.Count; ++i)
			{
				InputDevice registerDevice = unregisteredDevices[i];

				bool checkSubmit = false;

				if (registerDevice is Gamepad gamepad)
				{
					if (gamepad.buttonSouth.wasPressedThisFrame)
					{
						checkSubmit = true;
					}
				}
				else if (registerDevice is Keyboard keyboard)
				{
					// Keyboards submit with Z or Enter; devices other than gamepads and keyboards
					// never submit here.
					if (keyboard.zKey.wasPressedThisFrame ||
						keyboard.enterKey.wasPressedThisFrame)
					{
						checkSubmit = true;
					}
				}

				if (checkSubmit)
				{
					PageContainer mainPageContainer = PageContainer.Find(MainPageContainerKey);
					// A press during a page transition, or one the assigner refuses, is ignored
					// and polling continues, so the device can try again on a later frame.
					if (!mainPageContainer.IsInTransition &&
						playerInputAssigner.TryRegisterDevice(registerDevice))
					{
						pollInput = false;

						Sound.SE.DecidedA();

						mainPageContainer.Push(pageView.DifficultyPageViewKey, true, true);
					}
				}
			}
		}


		private void UpdateControllerTypeText()
		{
			List<InputGuideFormatter.ControllerType> controllerTypes = playerInputAssigner.GetUnregisteredControllerTypes();
			int currentControllerTypeIndex = controllerTypes.IndexOf(currentControllerType);

			InputGuideFormatter.ControllerType newControllerType = currentControllerType;
			bool controllerTypeIsTransgression = true;

			// The timer only runs while the shown type is still unregistered; otherwise the guide
			// switches in this frame.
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
				// Example: types [A, B, C] with B shown (index 1) move to C; a type missing from
				// the list gives index -1 and then 0, so A; an empty list uses enum value 0.
				currentControllerTypeIndex = controllerTypes.Count > 0 ? (currentControllerTypeIndex + 1) % controllerTypes.Count : 0;
				newControllerType = (InputGuideFormatter.ControllerType)(controllerTypes.Count > 0 ? controllerTypes[currentControllerTypeIndex] : 0);
				displayCurrentControllerTypeTimer = TimeToNextControllerType;
			}

			if (newControllerType != currentControllerType)
			{
				currentControllerType = newControllerType;

				pageView.PressButtonKeyGuide.keyGuideControllerType = new(currentControllerType, true);
				pageView.PressButtonKeyGuide.RefreshString();
			}
		}
	}
}
