/*
 * Shows a buff icon and label while the remaining time is positive, and hides both at zero or
 * below. The label shows either a time string, optionally followed by a rate, or a localized name,
 * depending on a static flag. Clicking any buff icon flips that flag for every BuffTimer, but each
 * label changes only on its next ApplyTime call. Init fills an unassigned icon or label from the
 * first matching child.
 */
using UnityEngine;
using System;

public class BuffTimer : MonoBehaviour
{
	// member var
	[SerializeField]
	private UISprite m_lpIcon;
	[SerializeField]
	private UILabel m_lpText;
	[SerializeField]
	private int iNameCode;
	
	private bool m_bInit;
	protected static bool s_bShowText = false;
	public int iTime
	{
		set
		{
			ApplyTime(value);
		}
	}
	
	// member func
	private void Awake()
	{
		Init(0);
	}

	public void Init(int iTimeValue, string strRateValue = null)
	{
		if (m_bInit)
		{
			return;
		}
		
		// The search includes inactive children, so a hidden sprite can still be picked as the
		// icon.
		if (m_lpIcon == false)
		{
			UISprite[] alpSprite = gameObject.GetComponentsInChildren<UISprite>(true);
			if (alpSprite.Length > 0)
			{
				m_lpIcon = alpSprite[0];
			}
		}
		
		if (m_lpText == false)
		{
			UILabel[] alpLabel = gameObject.GetComponentsInChildren<UILabel>(true);
			if (alpLabel.Length > 0)
			{
				m_lpText = alpLabel[0];
			}
		}
		
		ApplyTime(iTimeValue, strRateValue);
	}
	
	private void Start()
	{
		if (m_lpIcon)
		{
			UIEventListener.Get(m_lpIcon.gameObject).onClick = OnIconClick;
		}
	}
	
	public void Value(int iTimeValue, string strRateValue)
	{
		ApplyTime(iTimeValue, strRateValue);
	}

	private void ApplyTime(int iTimeValue, string strRateValue = null)
	{
		if (iTimeValue > 0)
		{
			if (m_lpIcon)
			{
				m_lpIcon.gameObject.SetActive(true);
			}
			if (m_lpText)
			{
				m_lpText.gameObject.SetActive(true);
				if (s_bShowText)
				{
					if (string.IsNullOrEmpty(strRateValue))
					{
						m_lpText.text = TimeString(iTimeValue); // hh:mm:ss
					}
					else
					{
						// Time comes first, then the rate. For example, rate "20" with 3725
						// seconds gives "01:02:05 +20%".
						m_lpText.text = string.Format("{1} +{0}%", strRateValue, TimeString(iTimeValue));
					}
				}
				else
				{
					// With no name code set, the label is hidden while the icon stays visible.
					m_lpText.gameObject.SetActive(iNameCode > 0);
					m_lpText.text = LocaleManager.Instance.Text(iNameCode);
				}
			}
		}
		else
		{
			if (m_lpIcon)
			{
				m_lpIcon.gameObject.SetActive(false);
			}
			if (m_lpText)
			{
				m_lpText.gameObject.SetActive(false);
			}
		}
	}

	private string TimeString(int iTimeValue)
	{
		string strReturn = string.Empty;
		TimeSpan cTimeSpan = TimeSpan.FromSeconds(iTimeValue);

		// 총 일수
		long iDays = (long)Math.Floor(cTimeSpan.TotalDays);
		if (iDays > 0)
			strReturn += string.Format(LocaleManager.Instance.Text(192), iDays.ToString("D2")); // "d"

		strReturn += string.Format("{0:D2}:{1:D2}:{2:D2}", cTimeSpan.Hours, cTimeSpan.Minutes, cTimeSpan.Seconds);

		return strReturn; 
	}

	private void OnIconClick(GameObject go)
	{
		// The flag is static, so one click switches the display mode for all instances.
		s_bShowText = !s_bShowText;
	}
}
