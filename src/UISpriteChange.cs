/*
 * Swaps the sprite name on its UISprite by ID from an inspector list. The sprite is hidden when
 * the ID has no entry or its name is empty. Start and Change apply the ID. A repeat of the last
 * applied ID is skipped, and -1 marks that nothing has been applied yet.
 */
using UnityEngine;
using System;

public class UISpriteChange : MonoBehaviour
{
	[Serializable]
	public class UISpriteName
	{
		public Int32 iID = 0;
        public String strSpriteName = String.Empty;
	}

	[SerializeField]
    private int m_iSpriteID = 0;
	[SerializeField]
	private UISpriteName[] m_aSprite = new UISpriteName[0];

	private Int32 m_iCurrentSprite = -1;

	public void Change( int iSpriteID )
	{
		m_iSpriteID = iSpriteID;
		ApplySprite();
	}

	void Start()
	{
		ApplySprite();
	}

	private void ApplySprite()
	{
        if (m_iSpriteID == m_iCurrentSprite)
            return;

        UISprite lpSprite = gameObject.GetComponent( typeof(UISprite) ) as UISprite;

        if (lpSprite)
        {
            String strSpriteName = FindSprite(m_iSpriteID);
            if (!String.IsNullOrEmpty(strSpriteName))
            {
                lpSprite.spriteName = strSpriteName;
                lpSprite.enabled = true;
            }
            else
            {
                lpSprite.enabled = false;
            }
        }

        // The ID is recorded even without a UISprite, so later calls with the same ID do nothing.
        m_iCurrentSprite = m_iSpriteID;
    }

    private String FindSprite(Int32 iID)
    {
		// The first matching entry wins if IDs repeat.
		for( Int32 i=0; i<m_aSprite.Length; ++i )
		{
			if( m_aSprite[i] == null )
				continue;

            if (iID == m_aSprite[i].iID)
                return m_aSprite[i].strSpriteName;
		}

        return String.Empty;
    }
}
