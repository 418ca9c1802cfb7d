/*
 * Shows one achievement as a card with its title, progress, reward and XP amounts, and a claim
 * button, all read from the Achievements singleton for this card's type. Start and OnEnable fetch
 * the reward entry before SetLock and UpdateUI read it. Claiming marks the entry claimed, saves,
 * grants the item and XP, then chains two resource effects, so the level-up check runs only after
 * the XP effect ends.
 */
using UnityEngine;

public class AchievementCard : MonoBehaviour
{
	public Achievements.NotificationType type;

	public UILabel TitleLabel;
	public GameObject LockObj;
	public GameObject ClaimButton;
	public UILabel ClaimLabel;

	public UISprite RewardIcon;
	public UILabel RewardLabel;

	public UISprite XpIcon;
	public UILabel XpLabel;

	public GameObject ProgressBarRoot;
	public UILabel ProgressLabel;
	public UISlider ProgressSlider;

	private ItemMaster.ItemComplex rewardObj;

	private bool locked = true;

	private void Start()
	{
		if (Achievements.Instance != null)
		{
			UpdateTexts();
			rewardObj = Achievements.Instance.RewardDic[type];
			SetLock();
		}
	}

	private void OnEnable()
	{
		if (Achievements.Instance != null)
		{
			rewardObj = Achievements.Instance.RewardDic[type];
			OnLocalize();
		}
	}

	private void OnLocalize()
	{
		UpdateTexts();
		SetLock();
	}

	private void UpdateTexts()
	{
		TitleLabel.text = Achievements.GetTitleFromAchievement(type);
		int target = Achievements.GetProgressTarget(type);
		// A target of 0 means the achievement has no progress bar, so the whole bar is hidden.
		if (target != 0)
		{
			float count = Achievements.GetProgressCount(type);
			// The listed types show the count with default float formatting, such as "12/50". All
			// other types show one decimal, such as "2.5/10".
			switch (type)
			{
			case Achievements.NotificationType.NearMiss_50:
			case Achievements.NotificationType.NearMiss_200:
			case Achievements.NotificationType.NearMiss_1000:
			case Achievements.NotificationType.Truck_Dodge_10:
			case Achievements.NotificationType.Truck_Dodge_100:
			case Achievements.NotificationType.Truck_Dodge_500:
			case Achievements.NotificationType.Watch_25_Video:
			case Achievements.NotificationType.Watch_50_Video:
				ProgressLabel.text = count + "/" + target;
				break;
			default:
				ProgressLabel.text = count.ToString("0.0") + "/" + target;
				break;
			}
			// The slider takes a fraction; 25 of 50 gives 0.5.
			ProgressSlider.value = count / (float)target;
		}
		else
		{
			ProgressBarRoot.SetActive(false);
		}
	}

	public void OnRewardButton()
	{
		// The button stops taking input before the reward is granted.
		SetClaimButton(state: false);
		Award();
	}

	private void Award()
	{
		Achievements.Instance.data[type].Claimed = true;
		Achievements.Instance.CalculateNotClaimed();
		Achievements.Instance.Save();
		ItemMaster.GiveItem(rewardObj.itemType, rewardObj.Count);
		UpdateUI();
		// The old and new levels are kept for the callback that runs after both effects.
		ItemMaster.GiveXp(rewardObj.XpAmount, out int oldLevel, out int newLevel);
		ShopMenu.Instance.UpdateResourceWithEffect(rewardObj.itemType, RewardIcon.transform.position, delegate
		{
			ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Xp, XpIcon.transform.position, delegate
			{
				ItemMaster.CheckForLevelIncreased(oldLevel, newLevel);
			});
		});
	}

	private void SetLock()
	{
		locked = (Achievements.Instance.data[type] == false);
		UpdateUI();
	}

	/// <summary>
	/// Callable from the component's Inspector context menu.
	/// </summary>
	[ContextMenu("Unlock")]
	private void Unlock()
	{
		locked = false;
		UpdateUI();
	}

	private void UpdateUI()
	{
		RewardIcon.spriteName = ItemMaster.GetIcon(rewardObj.itemType);
		RewardLabel.text = rewardObj.Count.ToString();
		XpLabel.text = rewardObj.XpAmount.ToString();
		if (locked)
		{
			LockObj.SetActive(value: true);
			SetClaimButton(state: false);
			ClaimLabel.text = string.Empty;
		}
		else
		{
			LockObj.SetActive(value: false);
			// When unlocked, the button is enabled only while the reward is unclaimed.
			SetClaimButton(!Achievements.Instance.data[type].Claimed);
			// Otherwise the claim label keeps its current text.
			if (Achievements.Instance.data[type].Got && Achievements.Instance.data[type].Claimed)
			{
				ClaimLabel.text = Localization.Get("CLAIMED");
			}
		}
	}

	private void SetClaimButton(bool state)
	{
		// Both the button state and its collider are switched, so a disabled button also stops
		// receiving clicks.
		ClaimButton.GetComponent<UIButton>().isEnabled = state;
		ClaimButton.GetComponent<Collider>().enabled = state;
	}
}
