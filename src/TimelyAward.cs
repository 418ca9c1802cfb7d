/*
 * Free-gem button that unlocks once six hours have passed since the last claim, timed against
 * server time rather than the device clock. Start reads the saved claim time, disables the button,
 * hides the countdown and requests the server time. The reply either enables the button or starts
 * a local countdown for the remaining time. The countdown updates every minute from DateTime.Now
 * and asks the server again when it runs out. A claim checks the server once more and gives gems
 * only if the interval has passed, then saves the new time and restarts the six-hour count; each
 * countdown also reschedules a device notification.
 */
using System;
using System.Net;
using UnityEngine;

public class TimelyAward : MonoBehaviour, IEzSaver
{
	public UILabel timeLabel;
	public UIButton button;

	public UITweener clamingTween;

	public UIFundManager GemFundManager;

	private Data data;
	private bool isActive;

	/// <summary>
	/// Hours between claims, converted with TimeSpan.FromHours.
	/// </summary>
	private const float INTERVAL = 6;
	public safeInt gemCount = 2;

	/// <summary>
	/// Holds only the startup request so OnDestroy can cancel it. The claim request is not stored.
	/// </summary>
	private TimeRequest timeRequest;

	private DateTime startingCountTime;
	private TimeSpan remainingTime;
	private bool claiming;

	private void Start()
	{
		data = this.ReadFromFile<Data>("TimelyAward.data");

		Disable();
		StopCounting();
		RefreshServerTime();
	}

	private void OnDestroy()
	{
		if (this.timeRequest != null)
		{
			this.timeRequest.Cancel();
		}
	}

	private void RefreshServerTime()
	{
		this.timeRequest =
		new TimeRequest(
			(HttpStatusCode code, TimeRequest.TimeData serverTime) =>
			{
			// Unity's overloaded null test is true once the component is destroyed, so a late
			// reply does nothing.
			if (this == null) return;

			this.timeRequest = null;
			if (code == HttpStatusCode.OK && serverTime != null)
			{
				Debug.unityLogger.Log("TimelyAward TimeRequest : done");

				// With no saved claim, the first server time becomes the starting point, so a new
				// player waits a full interval before the first claim.
				if (this.data.lastGottenTime == default(DateTime))
				{
					this.data.lastGottenTime = serverTime.time;
					this.SaveData();

					Disable();
					StartCounting(TimeSpan.FromHours(TimelyAward.INTERVAL));
				}
				else
				{
					// With 7 hours elapsed the button is enabled. With 4 hours elapsed the
					// countdown starts at 2 hours.
					TimeSpan dif = (serverTime.time - data.lastGottenTime);
					if (dif.TotalHours > TimelyAward.INTERVAL)
					{
						StopCounting();
						Enable();
					}
					else
					{
						Disable();
						StartCounting(
							TimeSpan.FromHours(TimelyAward.INTERVAL) - dif
						);
					}
				}
			}
			else
			{
				Debug.unityLogger.Log("TimelyAward TimeRequest : failed");
				// Asked again a minute later, so a failed reply does not leave the button off.
				base.Invoke("UpdateTime", 60);
			}
		}).Fire(false, true, HttpWebRequestSender.DefaultTimeOut) as TimeRequest;
	}

	private void Disable()
	{
		isActive = false;
		button.isEnabled = this.isActive;
		this.clamingTween.enabled = false;
		// Resets the tween to its start pose after stopping it.
		this.clamingTween.Sample(0, false);
	}

	private void Enable()
	{
		isActive = true;
		button.isEnabled = this.isActive;
		this.clamingTween.tweenFactor = 0;
		this.clamingTween.PlayForward();
	}

	private void SaveData()
	{
		this.WriteToFile(this.data, "TimelyAward.data", false);
	}

	/// <summary>
	/// Cancels any earlier repeating update first, so only one UpdateTime loop runs. The label is
	/// set at once and then refreshed every 60 seconds. The notification with id 1001 is cancelled
	/// and scheduled again to fire one millisecond after the remaining time.
	/// </summary>
	private void StartCounting(TimeSpan remainingTime)
	{
		StopCounting();

		this.remainingTime = remainingTime;
		this.startingCountTime = DateTime.Now;

		this.timeLabel.enabled = true;
		UpdateTime();
		base.InvokeRepeating("UpdateTime", 60, 60);

		AndroidHelper.Instance.CancelDelayedNotif(Localization.Get("FREE_GEM"), Localization.Get("FREE_GEM_READY"), 1001);
		AndroidHelper.Instance.ShowNotificationWithDelay(Localization.Get("FREE_GEM"), Localization.Get("FREE_GEM_READY"), "FreeGem", 1001, (long)remainingTime.TotalMilliseconds + 1);
	}

	private void StopCounting()
	{
		if (this != null)
		{
			base.CancelInvoke();
			this.timeLabel.enabled = false;
		}
	}

	private void UpdateTime()
	{
		// Elapsed time is measured on the device clock from when counting began. Once it passes
		// the remaining span, the server is asked again.
		TimeSpan passedTime = DateTime.Now - startingCountTime;

		if (passedTime > this.remainingTime)
		{
			timeLabel.text = "00:00";
			RefreshServerTime();
			// Stops the minute loop until the server reply decides the next state.
			base.CancelInvoke();
		}
		else
		{
			var rem = remainingTime - passedTime;
			// Whole hours come from the total, and minutes are passed as at least 1, so 40 seconds
			// left is passed as 0 hours and 1 minute.
			timeLabel.text = Utilities.TimeToString((int)rem.TotalHours, Mathf.Max(rem.Minutes, 1));
		}
	}

	private void GiveAward()
	{
        ItemMaster.GiveGem(this.gemCount);

        if (ShopMenu.Instance != null)
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Gem, this.transform.position);
	}

	public void OnClaimButton()
	{
		// Taps are ignored unless the button is active, and also while a claim request is pending.
		if(!isActive) return;
		if (!claiming)
		{
			this.timeLabel.enabled = true;
			this.timeLabel.text = Localization.Get("CLAIMING");

			claiming = true;
			new TimeRequest(
				(HttpStatusCode code, TimeRequest.TimeData serverTime) =>
				{
					if (this == null) return;
					claiming = false;
					if (code == HttpStatusCode.OK)
					{
						// The interval is checked again against fresh server time rather than the
						// local countdown, and gems are given only when it has passed.
						TimeSpan dif = (serverTime.time - data.lastGottenTime);
						if (dif.TotalHours > TimelyAward.INTERVAL)
						{
							this.GiveAward();

							this.data.lastGottenTime = serverTime.time;
							this.SaveData();

							Disable();
							StartCounting(TimeSpan.FromHours(TimelyAward.INTERVAL));
						}
						else
						{
							Disable();
							StartCounting(
							   TimeSpan.FromHours(TimelyAward.INTERVAL) - dif
						   );
						}
					}
					else
					{
						// On failure the label is hidden and the button stays enabled for another
						// try.
						this.timeLabel.enabled = false;
					}
				}
			).Fire(false, true, HttpWebRequestSender.DefaultTimeOut);
		}
	}

	private class Data
	{
		/// <summary>
		/// default(DateTime) means no claim has been saved yet. The first server reply replaces it.
		/// </summary>
		public DateTime lastGottenTime = default(DateTime);
	}
}
