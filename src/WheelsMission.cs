/*
 * Runs a timed mission in which wheels are loaded into the trunk of the controlled car for a
 * reward. OnCarEnter shows a start dialog whose OK button starts the mission. Starting finds the
 * car's trunk and behaviour, lights the wheel indicators and listens for trunk events. Each
 * accepted wheel fills a trunk slot, adds to the count and points navigation at the end trigger.
 * The end dialog's OK button finishes with success, and the reward is the count times wheelCost.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WheelsMission : TimedMission
{
	[Space]
	public Transform carTransform;
	public Transform endTriggerTransform;

	[Space]
	public Text timerText;

	public Text rewardText;
	public int wheelCost = 1500;

	[Space]
	public RectTransform finishUI;
	public RectTransform failUI;

	[Space]
	public WheelMissionDialog startDialog;
	public WheelMissionDialog endDialog;

	[Space]
	public Sprite openTrunkHelp;

	public int CurrentCount { get; protected set; }

	NavigationTransform navigator;

	TrunkController CarTrunk;
	PlayerMoney money;
	BehaviourHolder carBehaviour;

	GameController3 gameController;
	GuiController3 guiController;

	WheelMissionWheel[] wheels = new WheelMissionWheel[0];


	protected override void OnEnable()
	{
		money = FindObjectOfType<PlayerMoney> ();
		gameController = FindObjectOfType<GameController3> ();
		// Collects the wheels under carTransform, so that reset and indicator changes reach each
		// of them.
		wheels = carTransform.GetComponentsInChildren<WheelMissionWheel> ();
		
		navigator = FindObjectOfType <NavigationTransform>();
		guiController = FindObjectOfType<GuiController3> ();

		base.OnEnable ();
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
	}

	public bool OnWheelCaptured()
	{
		// CarTrunk is set only in OnMissionStart, so wheels are rejected before the first start.
		if (!Started || !CarTrunk)
			return false;
		
		// A closed trunk shows the help popup instead of taking the wheel.
		if (!carBehaviour.TrunkOpened)
		{
			guiController.ShowPopup(openTrunkHelp);
			return false;
		}

		bool put = CarTrunk.PutNext () != null;

		// The count and navigation change only when a slot was free.
		if (put) {
			CurrentCount ++;
			navigator.Target = endTriggerTransform;
		}

		return put;
	}

	public void OnCarEnter()
	{
		startDialog.gameObject.SetActive (true);
		// Paired with the RemoveListener in OnCarExit and OnMissionStart, so repeated entries do
		// not stack up handlers.
		startDialog.okButton.onClick.AddListener (StartMission);
	}

	public void OnCarExit()
	{
		startDialog.gameObject.SetActive (false);
		startDialog.okButton.onClick.RemoveListener (StartMission);
	}

	protected override void OnMissionEnd (bool success)
	{
		base.OnMissionEnd (success);
		// Undoes the subscription made in OnMissionStart.
		BehaviourEvents.onBehaviourEvent -= BehaviourEvents_onBehaviourEvent;

		finishUI.gameObject.SetActive(success);
		failUI.gameObject.SetActive(!success);
		
		navigator.ClearTarget ();
		
		timerText.text = string.Empty;
		
		endDialog.okButton.onClick.RemoveListener (MissonSuccess);
	}

	protected override void OnMissionReset ()
	{
		// Clears the count and restores every wheel, so a new run starts from zero.
		CurrentCount = 0;
		EnableWheelIndicators (false);

		foreach (WheelMissionWheel wheel in wheels)
			wheel.Reset ();
	}

	protected override void OnMissionStart()
	{
		base.OnMissionStart ();

		// The trunk and behaviour are looked up per start from the controlled car, so a switched
		// car is picked up.
		CarTrunk = gameController.carController.GetComponentInChildren<TrunkController>();

		carBehaviour = gameController.carController.GetComponent <BehaviourHolder>();
		// The trunk indicator is lit only while the trunk is closed, as a prompt to open it.
		CarTrunk.indicator.enabled = !carBehaviour.TrunkOpened;

		EnableWheelIndicators (true);
		BehaviourEvents.onBehaviourEvent += BehaviourEvents_onBehaviourEvent;

		// Once running, the start OK button no longer restarts the mission, and only the end
		// dialog can finish it.
		startDialog.okButton.onClick.RemoveListener (StartMission);
		endDialog.okButton.onClick.AddListener (MissonSuccess);
	}

	void MissonSuccess()
	{
		FinishMission (true);
	}
	
	protected override void OnTimerUpdate (float time)
	{
		// Formats minutes and zero-padded seconds, so 125.7 seconds shows as 2:05.
		timerText.text = String.Format ("{0}:{1:00}", (int)(time / 60), (int)(time % 60));
	}

	void BehaviourEvents_onBehaviourEvent (BehaviourEvents.Event e, GameObject sender)
	{
		RCC_CarControllerV3 car = sender.GetComponentInParent<RCC_CarControllerV3>();
		
		// Events from any car other than the controlled one are ignored.
		if (car && car == gameController.carController)
		{
			switch (e)
			{
			case BehaviourEvents.Event.TRUNK_OPEN:
				CarTrunk.indicator.enabled = false;
				break;
			case BehaviourEvents.Event.TRUNK_CLOSE:
				CarTrunk.indicator.enabled = true;
				break;
			}
		}
	}

	protected override void OnMissionDisable()
	{
		EnableWheelIndicators(false);
		
		// Hides the loaded items if a trunk was ever found.
		if (CarTrunk)
			CarTrunk.GetAll ();
	}

	protected override void OnReward ()
	{
		// For example, 3 wheels at the default cost give 4500.
		int reward = CurrentCount * wheelCost;
		
		if (money)
			money.AddMoney(reward);

		rewardText.text = reward.ToString ();
	}

	void EnableWheelIndicators(bool enable)
	{
		foreach (WheelMissionWheel wheel in wheels)
			wheel.OnMissionActiveStateChanged (enable);
	}
}
