/*
 * One row of the costume short-key list: it shows a key number and the name of the costume set
 * assigned to that key, and it reports clicks to its notify target. The owning list sets the
 * target and calls InitData, and ChangeCostumeSet relabels the row after its assignment changes.
 */
using UnityEngine;

public class CostumeShortKeyItem : MonoBehaviour
{
    /// <summary>
    /// Shown when the set ID has no table entry or a null one, which includes ID 0.
    /// </summary>
    static string s_strEmptyslotCostumeName = "지정안됨";
    static string s_strBasicCostumeName = "모험자(기본) 세트";

    [SerializeField]
    private UILabel m_lpKeyCode = null;
    [SerializeField]
    private UILabel m_lpCostumeName = null;

    private int m_iKeyCode = 0;
    private int m_iCostumeSetID = 0;

    protected GameObject m_lpNortifyTarget;

    public GameObject mNortifyTarget
    {
        get { return m_lpNortifyTarget; }
        set { m_lpNortifyTarget = value; }
    }

    /// <summary>
    /// The click handler is registered on the row's own object in Awake, before any InitData call.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickButton;
    }

    private void Start()
    {
        ApplyData();
    }

	public void InitData( int iKeyCode, int iCostumeSet )
    {
        m_iKeyCode = iKeyCode;
        ChangeCostumeSet(iCostumeSet);
	}

    public void ChangeCostumeSet(int iSet)
    {
        m_iCostumeSetID = iSet;
        ApplyData();
    }

    private void ApplyData()
    {
        m_lpKeyCode.text = m_iKeyCode.ToString();

        // Set ID 1 uses the fixed name without a table lookup.
        if (m_iCostumeSetID == 1)
        {
            m_lpCostumeName.text = s_strBasicCostumeName;
        }
        else if (DataReader.Instance.CostumeSetDataDic.ContainsKey(m_iCostumeSetID))
        {
            // 기본이 아닌 정상적인 코스튬 세트.
            CostumeSetData data = DataReader.Instance.CostumeSetDataDic[m_iCostumeSetID];
            if(data != null)
            {
                m_lpCostumeName.text = LocaleManager.Instance.Text(data.iName);
            }
            else
            {
                // m_iCostumeSetID와 동일한 아이디가 없다. 
                m_lpCostumeName.text = s_strEmptyslotCostumeName;
            }
        }
        else
        {
            // m_iCostumeSetID와 동일한 아이디가 없다. 
            m_lpCostumeName.text = s_strEmptyslotCostumeName;
        }
    }

    private void OnClickButton(GameObject pGameObject)
    {
        if(m_lpNortifyTarget)
        {
            // Sends the key number, not the row index; the receiver matches it against its keys.
            m_lpNortifyTarget.SendMessage("MsgClickItem", m_iKeyCode);
        }
    }
}
