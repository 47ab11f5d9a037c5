/*
 * A hero purchase popup. SetInfo stores the hero and fills the first two cost counters from that
 * hero's purchase cost in DataReader. OK buys and equips the hero once, and both OK and Cancel
 * close the popup. Each button gets its handler in Start only if it is active in the hierarchy
 * then.
 */
using UnityEngine;

public class HeroPurchasePopup : MonoBehaviour
{
	// Singleton ///
	private static HeroPurchasePopup _Instance;
	public static HeroPurchasePopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(HeroPurchasePopup)) as HeroPurchasePopup;
			}
			return _Instance;
		}
	}
	////////////////
	
	private HERO m_eHero;
	public HERO eHero
	{
		get { return m_eHero; }
	}

	[SerializeField] private GameObject OkBtn;
	[SerializeField] private GameObject CancelBtn;

	private bool BtnTouch = false;

	[SerializeField] private IconCount[] m_alpCost = new IconCount[0];

	void Start()
	{
		// An inactive button gets a null handler.
		UIEventListener.Get(OkBtn).onClick = (OkBtn.activeInHierarchy) ? OkClick : null;
		UIEventListener.Get(CancelBtn).onClick = (CancelBtn.activeInHierarchy) ? CancelClick : null;
	}

	void OnClose()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	/// <summary>
	/// Must be called with the hero before the cost is shown or OK is pressed; until then eHero is
	/// the enum's default.
	/// </summary>
	public void SetInfo(HERO eHeroParam)
	{
		m_eHero = eHeroParam;
		SetLabel();
	}

	public void SetLabel()
	{
		ApplyCost();
	}

	private void ApplyCost(HeroData lpData)
	{
		// Only two cost entries are shown, so m_alpCost needs at least two counters and the hero
		// data at least two purchase costs; fStart is truncated to int.
		string[] iconName = { "coin_icon", "jewel_icon", "slate_icon", "fanletter_icon", "upgrade_stone_01", "upgrade_stone_02", "upgrade_stone_03", "raid_key", "Tower_HonorCoin02" };
		for (int i = 0; i < 2; ++i)
			m_alpCost[i].Init(iconName, (int)lpData.raPurchaseCost[i].eType, (int)lpData.raPurchaseCost[i].fStart);
	}

	public void ApplyCost()
	{
		// 정보 읽기
		HeroData lpData = DataReader.Instance.FindHero(eHero);
		// 가격표 설정
		ApplyCost(lpData);
	}

	public void OkClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		// BtnTouch lets only the first OK buy the hero, but every click still closes the popup.
		if (BtnTouch == false)
		{
			BtnTouch = true;

			// NONE skips the purchase; otherwise the hero is bought first and then made the
			// current hero.
			if (eHero != HERO.NONE)
			{
				GameManager.PurchaseHero(eHero);

				GameManager.ChangeHero(eHero);
			}
		}
		PopupControl.Instance.PopupDestroy();
	}

	public void CancelClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		PopupControl.Instance.PopupDestroy();
	}

	void MsgClose()
	{
		OnClose();
	}
}
