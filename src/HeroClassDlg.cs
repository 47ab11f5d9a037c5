/*
 * Shows the player's current class and its stats beside the next class's, along with the next
 * class's open level and cost. It enables the upgrade button only when a next class exists and the
 * player's level reaches that class's open level. ApplyClass runs the info pass and then the lock
 * pass, both on enable and after a class upgrade. A level-up refreshes only the level label and
 * the lock, and a language change reruns only the info pass.
 */
using UnityEngine;

public class HeroClassDlg : MonoBehaviour
{
	[SerializeField] private GameObject m_lpUpgradeBtn;				// 버튼
	/// <summary>
	/// Filled by SetLevel with localized text 203, formatted with the current class number.
	/// </summary>
	[SerializeField] private UILabel m_lpLevelLabel;				// 레벨
	[SerializeField] private UILabel m_lpClassNameLabel;			// 클래스 이름
	[SerializeField] private UILabel m_lpAttackValue;				// 증가 능력치
	[SerializeField] private UILabel m_lpCriticalValue;			
	[SerializeField] private UILabel m_lpHpValue;

	[SerializeField] private UILabel m_lpCostValue;					// 강화 후 비용
	[SerializeField] private UpgradeCostDlg m_lpCostDlg;

	[SerializeField] private GameObject m_lpUpgradeLock;
	[SerializeField] private GameObject m_lpUpgradeEnable;

	/// <summary>
	/// Shows the next class's open level through text 197, or "-" at the maximum class.
	/// </summary>
	[SerializeField] private UILabel m_lpOpenLevelLabel;

	// ============================================================
	void OnEnable()
	{
		// 클래스
		ApplyClass();
	}

	// ============================================================
	// 레벨 설정
	// ============================================================
	public void SetLevel()
	{
		// 레벨 설정
		m_lpLevelLabel.text = string.Format(LocaleManager.Instance.Text(203), UserData.GameData.Class);
	}

	// ============================================================
	// 잠금
	// ============================================================
	public void ClassLock()
	{
		// 최대가 아니라면
		if(UserData.GameData.Class < DataReader.Instance.ClassDataDic.Count - 1)
		{
			// Class numbers key the dictionary, so the last class is Count - 1. With 5 entries,
			// class 3 checks class 4's open level, while class 4 takes the maximum branch.
			ClassData classData = DataReader.Instance.ClassDataDic[UserData.GameData.Class + 1];

			// 레벨 조건 충족
			if(UserData.GameData.Level >= classData.OpenLevel)
			{
				// 버튼 활성화
				m_lpUpgradeBtn.GetComponent<UIButtonScale>().enabled = true;
				// Assigning the handler replaces any earlier one, so repeated calls never stack
				// clicks.
				UIEventListener.Get(m_lpUpgradeBtn).onClick = UpgradeBtnClick;
				m_lpUpgradeLock.SetActive(false);
				m_lpUpgradeEnable.SetActive(true);
			}
			else
			{
				// 버튼 비활성화
				m_lpUpgradeBtn.GetComponent<UIButtonScale>().enabled = false;
				UIEventListener.Get(m_lpUpgradeBtn).onClick = null;
				m_lpUpgradeLock.SetActive(true);
				m_lpUpgradeEnable.SetActive(false);
			}
		}
		// 최대라면
		else
		{
			// 버튼 비활성화
			m_lpUpgradeBtn.GetComponent<UIButtonScale>().enabled = false;
			// At the maximum class, both the lock and enable marks are hidden and the click
			// handler is left as it was. UpgradeBtnClick repeats the maximum check itself.
			m_lpUpgradeLock.SetActive(false);
			m_lpUpgradeEnable.SetActive(false);
		}
	}

	// ============================================================
	// 클래스 정보
	// ============================================================
	public void ClassSetInfo()
	{
		// 레벨 정보
		SetLevel();

		// 현재 클래스 정보
		ClassData currClassData = DataReader.Instance.ClassDataDic[UserData.GameData.Class];

		// 능력 + 적용할 클래스 정보
		m_lpClassNameLabel.text = LocaleManager.Instance.Text(currClassData.iName);

		// 최대 클래스가 아니라면
		if(UserData.GameData.Class < DataReader.Instance.ClassDataList.Count - 1)
		{
			ClassData nextClassData = DataReader.Instance.ClassDataDic[UserData.GameData.Class + 1];

			// Each stat shows the current and next values as percentages, after passing both
			// through GameManager.ChangeMoney.
			m_lpAttackValue.text = string.Format("{0}% -> {1}%", GameManager.ChangeMoney(currClassData.Attack.ToString())
													, GameManager.ChangeMoney(nextClassData.Attack.ToString()));
			m_lpCriticalValue.text = string.Format("{0}% -> {1}%", GameManager.ChangeMoney(currClassData.Critical.ToString())
													, GameManager.ChangeMoney(nextClassData.Critical.ToString()));
			m_lpHpValue.text = string.Format("{0}% -> {1}%", GameManager.ChangeMoney(currClassData.Hp.ToString())
													, GameManager.ChangeMoney(nextClassData.Hp.ToString()));

			m_lpOpenLevelLabel.text = string.Format(LocaleManager.Instance.Text(197), nextClassData.OpenLevel.ToString());

			// 비용 라벨이 있다면
			if(m_lpCostValue)
			{
				// The cost label and cost dialog are optional references. Unity's bool test skips
				// them when they are unassigned or destroyed.
				m_lpCostValue.text = nextClassData.BuyPrice.ToString();
			}

			// 측정 비용 라벨이 있다면
			if(m_lpCostDlg)
			{
				m_lpCostDlg.ChangeCost(0, nextClassData.BuyPrice.ToString());
				// Slot 0 gets the next class's price and slot 1 gets the next class number.
				m_lpCostDlg.ChangeCost(1, (UserData.GameData.Class + 1).ToString());
				m_lpCostDlg.OnOffCost(true);
				m_lpCostDlg.ChangeMessage(string.Empty);
			}
		}
		// 최대 클래스라면
		else
		{
			// With no next class, the raw values are shown without the ChangeMoney formatting.
			m_lpAttackValue.text = currClassData.Attack + "%";
			m_lpCriticalValue.text = currClassData.Critical + "%";
			m_lpHpValue.text = currClassData.Hp + "%";

			m_lpOpenLevelLabel.text = "-";

			// 비용 라벨이 있다면
			if(m_lpCostValue)
			{
				m_lpCostValue.text = "MAX";
			}

			// 측정 비용 라벨이 있다면
			if(m_lpCostDlg)
			{
				m_lpCostDlg.OnOffCost(false);
				m_lpCostDlg.ChangeMessage("MAX");
			}
		}
	}

	// ============================================================
	// 클래스
	// ============================================================
	public void ApplyClass()
	{
		// 클래스 초기화
		ClassSetInfo();

		// 클래스 잠금
		ClassLock();
	}

	// ============================================================
	// 클래스 올리기
	// ============================================================
	public void UpgradeBtnClick(GameObject obj)
	{
		// 최대 클래스가 아니라면
		if(UserData.GameData.Class < DataReader.Instance.ClassDataList.Count - 1)
		{
			// The popup is opened before SetInfo sets it to the class-up type; no upgrade is
			// applied in this method.
			PopupControl.Instance.BasePopup();
			BasePopup.Instance.SetInfo(BasePopup.TYPE.USERCLASSUP);
		}
	}

	// ============================================================
	// 레벨업
	// ============================================================
	void MsgUserLevelUp(int iNewLevel)
	{
		// A level-up leaves the class unchanged, so only the label and the unlock check are
		// refreshed, since the next class may now be unlockable.
		SetLevel();

		ClassLock();
	}

	// ============================================================
	// 클래스 업그레이드
	// ============================================================
	void MsgUserClassUpgrade()
	{
		// 클래스 초기화
		ApplyClass();
	}
	
	// -------------------------
	// 언어 변경
	// -------------------------
	void MsgChangeLanguage()
	{
		// 클래스 정보
		ClassSetInfo();
	}
}
