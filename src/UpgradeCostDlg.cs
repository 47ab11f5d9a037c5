/*
 * Drives a cost dialog. Callers set the text of each cost slot, show or hide all cost icons
 * together, and set a message line that hides itself when given no text. Both widgets come from
 * serialized inspector fields.
 */
using UnityEngine;
using SharpBag.Math;

public class UpgradeCostDlg : MonoBehaviour
{
        #region public methods
	
        public void ChangeCost(int iIndex, string strValue)
        {
                // An index past the end of the array is ignored instead of raising an error.
                if (iIndex >= m_alpCostValue.Length)
                {
                        return;
                }
		
                m_alpCostValue[iIndex].ChangeCount(strValue);
        }
	
        public void OnOffCost(bool bOn)
        {
                for (int i=0; i<m_alpCostValue.Length; i++) {
                        // Slots left unassigned in the serialized array are skipped.
                        if (m_alpCostValue[i])
                        {
                                m_alpCostValue[i].gameObject.SetActive(bOn);
                        }
                }
        }
	
        public void ChangeMessage(string strMessage)
        {
                if (m_lpMessage)
                {
                        // Null or empty text hides the label instead of showing a blank line.
                        if (string.IsNullOrEmpty(strMessage)) {
                                m_lpMessage.gameObject.SetActive(false);
                        }
                        else {
                                m_lpMessage.text = strMessage;
                                m_lpMessage.gameObject.SetActive(true);
                        }
                }
        }
	
        #endregion
	
	#region serialize variable
	
	[SerializeField]
	private UILabel m_lpMessage;
	
	[SerializeField]
	private IconCount[] m_alpCostValue	= new IconCount[0];
	
	#endregion
}
